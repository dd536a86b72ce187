namespace Weldarix.Analytics.Event
{
    /// <summary>
    /// One endless run: made when the run starts, filled in and sent once the server has scored it.
    /// </summary>
    public class EndlessLevelEvent
    {
        private readonly string regionId;
        private readonly bool isTutorial;
        private int finalScore;
        private int runDistance;
        private float runTimeSeconds;

        public EndlessLevelEvent(string regionId, bool isTutorial)
        {
            this.regionId = regionId;
            this.isTutorial = isTutorial;
        }

        public void SetInfo(int finalScore, int runDistance, float runTimeSeconds)
        {
            this.finalScore = finalScore;
            this.runDistance = runDistance;
            this.runTimeSeconds = runTimeSeconds;
        }

        /// <summary>
        /// newScore is 1 when the run set a new record, else 0.
        /// </summary>
        public void SetResultAndSend(int newScore)
        {
            string details = string.Format("region={0} tutorial={1} score={2} distance={3} time={4:0.0} newScore={5}",
                regionId, isTutorial, finalScore, runDistance, runTimeSeconds, newScore);
            SceneSingleton<WeldarixAnalytics>.Instance.Record("endless_level", details, false);
        }
    }
}

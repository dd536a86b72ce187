/// <summary>
/// The in-level tutorial of the practice run. It starts with the run (IngameTutorialManager);
/// TutorialStep triggers along the level move it from step to step, each with its notification.
/// At the end of the level TutorialDone raises "TE_RunEnded": the sequence is then stored done and
/// the practice run ends.
/// </summary>
public class IngameTutorialSequence : CustomSequence
{
    public enum step
    {
        Jump,
        DoubleJump,
        Finish
    }

    public static IngameTutorialSequence Instance { get; private set; }

    protected step currentStep;

    public override string SequenceRequiredDone
    {
        get { return null; }
    }

    public override string RequiredEventToActivate
    {
        get { return "TE_RunEnded"; }
    }

    public override bool PersistsThroughSceneChanges
    {
        get { return false; }
    }

    protected virtual void Awake()
    {
        Instance = this;
    }

    public override void Activate(string eventName)
    {
        base.Activate(eventName);
        mngr.MarkCustomSequenceDone(Id, Finished);
    }

    public void StartRunning()
    {
        currentStep = step.Jump;
        SceneSingletonRequireExisting<IngameTutorialManager>.Instance.Notification.Show("Tutorial.Ingame." + currentStep);
    }

    public void ChangeStep(step newStep)
    {
        if (newStep == currentStep)
        {
            return;
        }
        currentStep = newStep;
        TutorialNotification notification = SceneSingletonRequireExisting<IngameTutorialManager>.Instance.Notification;
        if (currentStep != step.Finish)
        {
            notification.Show("Tutorial.Ingame." + currentStep);
            return;
        }
        notification.Hide();
    }

    protected void Finished()
    {
        Deactive();
        SceneSingletonRequireExisting<IngameController>.Instance.EndRun();
    }
}

/// <summary>
/// The in-level tutorial. It starts with the run; TutorialStep triggers along the level move it
/// from step to step, each with its notification, and the last step ends it.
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
        get { return "TE_RunStarted"; }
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
        StartRunning();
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
        mngr.MarkCustomSequenceDone(Id, Finished);
    }

    /// <summary>
    /// The practice run ends with its tutorial; a story level runs on.
    /// </summary>
    protected void Finished()
    {
        Deactive();
        if (GameController.CurrentGameMode == GameController.GameMode.Exercise)
        {
            SceneSingletonRequireExisting<IngameController>.Instance.EndRun();
        }
    }
}

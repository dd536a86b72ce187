public interface ITogglableCompanionLogic {
    /// <summary>
    /// This is read-only, and the implementation decides which CompanionAction it performs.
    /// </summary>
    CompanionAction Action { get; }

    /// <summary>
    /// Indicates that logic should resume or continue
    /// </summary>
    void ResumeLogic();

    /// <summary>
    /// Indicates that logic should be paused
    /// </summary>
    void PauseLogic();
}

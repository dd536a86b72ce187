namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The mode of capture we are using for capturing video
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// Unknown is -1, which leaves 0 free for File.
        /// </summary>
        Unknown = -1,

        File = 0,

        Stream = 1
    }

    /// <summary>
    /// The video quality level indicates the quality of the video selected.
    /// Higher quality requires more resources (device storage for video, memory, network bandwith).
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// Unknown is -1, and quality rises from SD at 0 to FullHD at 3.
        /// </summary>
        Unknown = -1,

        SD = 0,

        HD = 1,

        XHD = 2,

        FullHD = 3
    }

    /// <summary>
    /// This indicates the state of the video overlay.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// No member has the value 0, so default(VideoCaptureOverlayState) has no name.
        /// </summary>
        Unknown = -1,

        Shown = 1,

        Started = 2,

        Stopped = 3,

        Dismissed = 4
    }
}

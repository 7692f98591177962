namespace EVROLIN.Views
{
    /// <summary>
    /// What a shortcut key does; saved by value in ShortcutKeyConfig.json. SplitLine is the
    /// settings list's separator row.
    /// </summary>
    public enum ShortcutKeyAction
    {
        HomeKey,
        BackKey,
        MultitaskingView,
        SplitLine,
        ControlCenter,
        NotificationCenter,
        Recorded,
        ScreenCapture,
        MirrorMute,
        MirrorVolumeIncrease,
        MirrorVolumeDecrease,
    }
}

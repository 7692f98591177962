namespace PreviewCli
{
    /// <summary>
    /// Kind of mouse event a preview reports to its registered mouse listener.
    /// </summary>
    public enum MouseEventType
    {
        MouseMove,
        LButtonDown,
        LButtonUp,
        RButtonDown,
        RButtonUp,
        MButtonDown,
        MButtonUp,
        MouseWheel
    }
}

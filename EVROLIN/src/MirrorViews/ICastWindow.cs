namespace EVROLIN.MirrorViews
{
    /// <summary>
    /// A cast window that presses the phone's navigation keys (Android key codes: 3 home, 4 back,
    /// 187 recent apps).
    /// </summary>
    public interface ICastWindow
    {
        void ClickVirtualButton(byte key);
    }
}

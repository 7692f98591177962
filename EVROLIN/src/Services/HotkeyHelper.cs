/*
 * Keeps the WPF window passed to its constructor in a private field, and implements IDisposable.
 */
using System;
using System.Windows;

namespace EVROLIN.Services
{
    class HotkeyHelper : IDisposable
    {
        private Window window = null;

        public HotkeyHelper(Window _window)
        {
            window = _window;
        }

        // 资源释放
        public void Dispose()
        {
        }
    }
}

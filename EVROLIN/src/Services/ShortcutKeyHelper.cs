/*
 * Parameterless helper that implements IDisposable, so it can be used in using blocks.
 */
using System;

namespace EVROLIN.Services
{
    class ShortcutKeyHelper : IDisposable
    {
        public ShortcutKeyHelper()
        {
        }

        // 资源释放
        public void Dispose()
        {
        }
    }
}

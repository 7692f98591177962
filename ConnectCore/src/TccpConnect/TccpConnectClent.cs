/*
 * Declares a disposable class whose Dispose method does nothing.
 */
using System;

namespace ConnectCore.TccpConnect
{
    public class TccpConnectClent :IDisposable
    {

        public void Dispose()
        {
            
        }
    }
}

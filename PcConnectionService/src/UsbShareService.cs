/*
 * Declares a service type whose constructor does nothing and which holds no state.
 */
using SharedClass;
using SharedClass.ProcessCallShared.Models;
using SharedClass.RPC;
using SharedClass.RpcModels;

namespace PcConnectionService
{
    public class UsbShareService
    {
        public UsbShareService()
        {
        }
    }
}

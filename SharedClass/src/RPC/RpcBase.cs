/*
 * Base for the proxies: the compiler fills methodName with the calling member's name, which
 * RpcService.RpcCall receives along with Id, timeout and data.
 */
using System.Runtime.CompilerServices;

namespace SharedClass.RPC
{
    internal class RpcBase:IRPC
    {
        public string Id { get; set; }

        //无返回底层调用
        public object RpcCall(object data = null, [CallerMemberName] string methodName = null, int timeout = 500)
        {
            // Takes the same path as the generic call, with the reply typed as object.
            return RpcService.RpcCall<object>(Id, methodName, timeout, data);
        }

        //主要底层调用
        public T RpcCall<T>(object data = null, [CallerMemberName] string methodName = null, int timeout = 500) where T : class
        {
            return RpcService.RpcCall<T>(Id, methodName, timeout, data);
        }
    }
}

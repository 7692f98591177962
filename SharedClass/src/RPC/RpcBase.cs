using System.Runtime.CompilerServices;

namespace SharedClass.RPC
{
    /// <summary>
    /// Routes calls through RpcService, using Id to pick the target process.
    /// </summary>
    internal class RpcBase:IRPC
    {
        public string Id { get; set; }

        //无返回底层调用
        public object RpcCall(object data = null, [CallerMemberName] string methodName = null, int timeout = 500)
        {
            var result = RpcService.RpcCall<object>(Id, methodName, timeout, data);
            return result;
        }

        //主要底层调用
        public T RpcCall<T>(object data = null, [CallerMemberName] string methodName = null, int timeout = 500) where T : class
        {
            var result = RpcService.RpcCall<T>(Id, methodName, timeout, data);
            return result;
        }
    }
}

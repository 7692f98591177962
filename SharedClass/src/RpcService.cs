using SharedClass.RPC;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace SharedClass
{
    /// <summary>
    /// Named-pipe RPC hub: hands out the caller proxies and serves a callee's IRPC interface on the
    /// pipe "&lt;InterfaceName&gt;-8b1c5b9e".
    /// </summary>
    public class RpcService : IDisposable
    {
        public static RpcService Instance = new RpcService();

        private const string PipeSuffix = "-8b1c5b9e";

        private readonly ConcurrentDictionary<Type, IRPC> proxies = new ConcurrentDictionary<Type, IRPC>();

        private readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public static string GetPipeName(Type rpcInterface)
        {
            return rpcInterface.Name + PipeSuffix;
        }

        /// <summary>
        /// The ready proxy of IServerRpc, IAppRpc or ICastRpc.
        /// </summary>
        public T GetRpcService<T>() where T : IRPC
        {
            return (T)proxies.GetOrAdd(typeof(T), type =>
            {
                RpcBase proxy;
                if (type == typeof(IServerRpc))
                {
                    proxy = new ServerRpc();
                }
                else if (type == typeof(IAppRpc))
                {
                    proxy = new AppRpc();
                }
                else if (type == typeof(ICastRpc))
                {
                    proxy = new CastRpc();
                }
                else
                {
                    throw new NotSupportedException(type.FullName);
                }

                proxy.Id = GetPipeName(type);
                return proxy;
            });
        }

        /// <summary>
        /// Serves the callee's IRPC interface; createPipe builds each listening pipe (e.g. with an ACL).
        /// </summary>
        public void CalleeRegister<T>(T callee, Func<string, NamedPipeServerStream> createPipe = null) where T : IRPC
        {
            var rpcInterface = typeof(T).GetInterfaces().First(i => i != typeof(IRPC) && typeof(IRPC).IsAssignableFrom(i));
            var pipeName = GetPipeName(rpcInterface);
            callee.Id = pipeName;
            createPipe ??= name => new NamedPipeServerStream(name, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            // The first instance is listening before this returns.
            var first = createPipe(pipeName);
            Task.Run(() => Listen(callee, rpcInterface, pipeName, createPipe, first));
        }

        private async Task Listen(object callee, Type rpcInterface, string pipeName, Func<string, NamedPipeServerStream> createPipe,
            NamedPipeServerStream next)
        {
            while (!cancellation.IsCancellationRequested)
            {
                var stream = next;
                next = null;
                try
                {
                    stream ??= createPipe(pipeName);
                    // A second instance keeps the pipe open while this one is connected and served.
                    next = createPipe(pipeName);
                    await stream.WaitForConnectionAsync(cancellation.Token);
                }
                catch (Exception ex)
                {
                    stream?.Dispose();
                    if (cancellation.IsCancellationRequested)
                    {
                        next?.Dispose();
                        return;
                    }

                    Log.Error("RPC listen " + pipeName, ex);
                    await Task.Delay(1000);
                    continue;
                }

                _ = Task.Run(() => Serve(callee, rpcInterface, stream));
            }
        }

        private static void Serve(object callee, Type rpcInterface, NamedPipeServerStream stream)
        {
            using (var server = new ProcessCallShared.NamedPipeServer(stream))
            {
                try
                {
                    var request = Json.ToObject<RpcCallParameter>(server.Read());
                    var method = rpcInterface.GetMethod(request?.MethodName ?? string.Empty);
                    if (method == null)
                    {
                        Log.Error("RPC method not found: " + request?.MethodName);
                        server.Write(Json.ToJson(new RpcCallbackParameter<object> { MethodName = request?.MethodName }));
                        return;
                    }

                    var args = method.GetParameters()
                        .Select(p => request.Args == null ? null : JToken.FromObject(request.Args).ToObject(p.ParameterType))
                        .ToArray();
                    var result = method.Invoke(callee, args);
                    server.Write(Json.ToJson(new RpcCallbackParameter<object> { MethodName = request.MethodName, Data = result }));
                    if (OperatingSystem.IsWindows())
                    {
                        stream.WaitForPipeDrain();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("RPC serve " + rpcInterface.Name, ex is TargetInvocationException ? ex.InnerException : ex);
                }
            }
        }

        /// <summary>
        /// Calls methodName on the process behind the pipe id; timeout (ms) bounds the connect. Null on failure.
        /// </summary>
        public static T RpcCall<T>(string id, string methodName, int timeout, object data) where T : class
        {
            try
            {
                using (var client = new ProcessCallShared.NamedPipeClient(id))
                {
                    client.Connect(timeout);
                    client.Write(Json.ToJson(new RpcCallParameter { MethodName = methodName, Args = data }));
                    var reply = Json.ToObject<RpcCallbackParameter<T>>(client.Read());
                    return reply?.Data;
                }
            }
            catch (Exception ex)
            {
                Log.Error($"RPC call {id}.{methodName}: {ex.Message}");
            }

            return null;
        }

        public void Dispose()
        {
            cancellation.Cancel();
        }
    }
}

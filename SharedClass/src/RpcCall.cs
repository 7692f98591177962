/*
 * Messages that pair a method name with untyped arguments, or with typed callback data of type T.
 */
namespace SharedClass
{
    public class RpcCallParameter
    {
        public string MethodName { get; set; }

        public object Args { get; set; }
    }

    public class RpcCallbackParameter<T>
    {
        public string MethodName { get; set; }

        public T Data { get; set; }
    }
}

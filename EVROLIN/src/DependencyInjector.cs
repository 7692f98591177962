/*
 * Wraps one static Unity container that the whole program shares. Code registers with Register or
 * RegisterSingleton, or injects an existing instance, and resolves with Retrieve.
 * Bootstrapper.Init binds TccpProxy and IMessageListener as singletons, so it must run before they
 * are retrieved. IocXamlExtension lets XAML resolve a type from the same container.
 */
using System;
using System.Windows.Markup;
using Unity;

namespace EVROLIN
{
    class DependencyInjector
    {
        private static readonly UnityContainer UnityContainer = new UnityContainer();

        /// <summary>
        /// Transient mapping: each Retrieve&lt;I&gt; builds a new T.
        /// </summary>
        public static void Register<I, T>() where T : I
        {
            UnityContainer.RegisterType<I, T>();
        }

        public static void RegisterSingleton<type>()
        {
            // Every Retrieve of this type returns the same instance, created on first use.
            UnityContainer.RegisterSingleton<type>();
        }

        public static void RegisterSingleton<I, T>() where T : I
        {
            UnityContainer.RegisterSingleton<I, T>();
        }

        public static void InjectStub<I>(I instance)
        {
            // Registers the given object itself, so every Retrieve<I> returns that object.
            UnityContainer.RegisterInstance(instance);
        }

        public static T Retrieve<T>()
        {
            return UnityContainer.Resolve<T>();
        }
        public static object Retrieve(Type type)
        {
            return UnityContainer.Resolve(type);
        }
    }
    class Bootstrapper
    {
        public static void Init()
        {
            // 启动器把接口与实现类做依赖注入绑定
            DependencyInjector.RegisterSingleton<CppInterface.TccpProxy>();
            // Without this mapping the interface cannot be resolved, so CastClipboard.Run would
            // fail on Retrieve<IMessageListener>.
            DependencyInjector.RegisterSingleton<CppInterface.IMessageListener, CppInterface.MessageListener>();
        }
    }
    class IocXamlExtension : MarkupExtension
    {
        public Type Type { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Resolved each time the markup is evaluated, so a non-singleton type gives a new
            // object per use.
            return DependencyInjector.Retrieve(Type);
        }
    }
}

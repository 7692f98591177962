/*
 * Builds one generic host in the static constructor, the first time DIService is used, and
 * registers the navigation frame and WebP animation services as singletons so every caller shares
 * one instance of each.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using PcConnection.ViewModels;
using System.Windows;

namespace PcConnection.Common
{
    class DIService
    {
        public static IHost Host { get; private set; }

        static DIService()
        {
            Host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
                .ConfigureServices(ConfigureServices).Build();

            // Resolving IWebpAnimation here creates its singleton right away instead of on the
            // first request for it.
            Host.Services.GetService(typeof(IWebpAnimation));
        }

        private static void ConfigureServices(HostBuilderContext hostContext, IServiceCollection services)
        {
            services.AddSingleton<INavigationFrame, NavigationFrame>();
            services.AddSingleton<IWebpAnimation, WebpAnimationClass>();
        }

        public static T GetService<T>()
        {
            return (T)Host.Services.GetService(typeof(T));
        }
    }
}

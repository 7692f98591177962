/*
 * Entry point of the service process. It logs the executing assembly's version and whether the
 * current Windows identity is in the built-in Administrators role. It then hands a single
 * RootService instance to the service control manager through ServiceBase.Run, which blocks until
 * the service stops.
 */
using System;
using System.Reflection;
using System.Security.Principal;
using System.ServiceProcess;
using WelnoTor.Util;

namespace RootService
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            if (IsAdministrator())
            {
                LogUtil.logger.Info($"Is Administrator--Service version is：{version}");
            }
            else
            {
                LogUtil.logger.Info($"Is not Administrator--Service version is：{version}");
            }

            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[]
                {
                    new RootService()
                };
            ServiceBase.Run(ServicesToRun);
        }

        /// <summary>
        /// Builds a principal from the identity of the running process and tests whether it belongs
        /// to the built-in Administrators group; the identity object is disposed once the check
        /// returns.
        /// </summary>
        public static bool IsAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }

}

/*
 * Registers the service with Windows when the .NET installer tooling runs, which finds this class
 * through RunInstaller(true). InitializeComponent adds a LocalSystem process installer and a
 * service installer named WelnoTor. The constructor then adds another LocalSystem
 * ServiceProcessInstaller to Installers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace WelnoTor
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        // 服务进程安装服务。  该服务将以 LocalSystem 的身份运行。
        private ServiceProcessInstaller processInstaller;
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller;
        /// <summary>
        /// Its ServiceName is the name Windows registers the service under; DisplayName is the text
        /// shown in the Services console.
        /// </summary>
        private ServiceInstaller WelnoTor;

        public ProjectInstaller()
        {
            InitializeComponent();

            // 为服务进程安装服务。  该服务将以 LocalSystem 的身份运行。
            processInstaller = new ServiceProcessInstaller();
            processInstaller.Account = ServiceAccount.LocalSystem;

            // 将处理进程安装服务添加到要添加的服务列表中。
            Installers.Add(processInstaller);
        }

        private void serviceInstaller1_AfterInstall(object sender, InstallEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller = new ServiceProcessInstaller();
            this.WelnoTor = new ServiceInstaller();
            // 
            // serviceProcessInstaller
            // 
            this.serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller.Password = null;
            this.serviceProcessInstaller.Username = null;
            // 
            // WelnoTor
            // 
            this.WelnoTor.DisplayName = "TalmeRa RT Service";
            this.WelnoTor.ServiceName = "WelnoTor";
            this.WelnoTor.AfterInstall += new InstallEventHandler(this.serviceInstaller1_AfterInstall);
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new Installer[] {
            this.serviceProcessInstaller,
            this.WelnoTor});
        }
    }
}

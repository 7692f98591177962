/*
 * Hosts the gRPC server inside a Windows service. The constructor builds a server that listens on
 * loopback port 33649 without transport credentials, with RootServicegrpc registered as the
 * SystemService implementation. OnStart starts listening, and OnStop shuts the server down and
 * waits for it. Pause, continue and shutdown only log and then defer to ServiceBase.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using Grpc.Core;
using WelnoTor.IPC.grpc;
using WelnoTor.Util;

namespace RootService
{
    public class RootService : ServiceBase
    {
        /// <summary>
        /// Stays null if GRPCServiceInit throws; OnStart then fails at server.Start with a
        /// NullReferenceException, which its catch logs and rethrows.
        /// </summary>
        private Server server = null;
        private const int serverPort = 33649;
        private IContainer components;

        public RootService()
        {
            InitializeComponent();
            GRPCServiceInit();
        }

        private void GRPCServiceInit()
        {
            LogUtil.logger.Info($"GRPCService_Init");
            try
            {
                server = new Grpc.Core.Server
                {
                    Services = { SystemService.BindService(new RootServicegrpc()) },
                    Ports = { new ServerPort("127.0.0.1", serverPort, ServerCredentials.Insecure) }
                };
            }
            catch (Exception e)
            {
                LogUtil.logger.Error($"GRPCServiceInit--{e}");
            }
        }

        protected override void OnStart(string[] args)
        {
            LogUtil.logger.Info($"WelnoTor OnStart");
            LogUtil.logger.Info($"GRPCService_Start");
            try
            {
                server.Start();
            }
            catch (Exception e)
            {
                LogUtil.logger.Error($"GRPCService_Start--{e}");
                // The null-conditional skips shutdown when the server was never built; otherwise
                // the server is shut down before the exception is rethrown, so the service start
                // fails.
                server?.ShutdownAsync().Wait();
                throw;
            }
        }

        protected override void OnStop()
        {
            LogUtil.logger.Info($"WelnoTor OnStop");
            LogUtil.logger.Info($"GRPCService_Shutdown");
            try
            {
                // Blocks the stop callback until the server's shutdown task completes.
                server.ShutdownAsync().Wait();
            }
            catch (Exception e)
            {
                LogUtil.logger.Error($"GRPCService_Shutdown--{e}");
            }
        }

        protected override void OnContinue()
        {
            LogUtil.logger.Info($"WelnoTor OnContinue");
            base.OnContinue();
        }

        protected override void OnPause()
        {
            LogUtil.logger.Info($"WelnoTor OnPause");
            base.OnPause();
        }

        protected override void OnShutdown()
        {
            LogUtil.logger.Info($"WelnoTor OnShutdown");
            base.OnShutdown();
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
            components = new Container();
            this.ServiceName = "Service1";
        }
    }
}

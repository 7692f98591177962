using Grpc.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace PcConnection.Tests
{
    /// <summary>
    /// Starts the built RootService under mono-service as the README does, with a RunTimeInformation file of
    /// its own, and stops it by the pid in its lock file.
    /// </summary>
    public sealed class RootServiceHost : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "rootservice-" + Guid.NewGuid().ToString("N"));
        public readonly string ExeDir;
        public readonly SystemService.SystemServiceClient Client;
        private readonly Channel channel;
        private string LockFile => Path.Combine(Dir, "RootService.lock");

        public RootServiceHost()
        {
            // tests/bin/<Configuration>/<tfm>/ -> RootService/bin/<Configuration>/net48/
            var testDir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            string root = testDir.Parent.Parent.Parent.Parent.FullName;
            ExeDir = Path.Combine(root, "RootService", "bin", testDir.Parent.Name, "net48");
            Directory.CreateDirectory(Dir);
            // Columns as the assertions read them: a task has name, description, author, image
            // path, arguments, on/off, recommended; a service has name, display name, image,
            // command line, description, status, start-up, on/off, recommended; a reg entry has
            // name, value, on/off, recommended.
            File.WriteAllText(Path.Combine(Dir, "entries.txt"), string.Join("\n",
                "task\tUpdater\tChecks for updates\tACME\t/opt/acme/update\t--quiet\t1\t0",
                "task\tBackup\tNightly backup\tACME\t/opt/acme/backup\t\t0\t1",
                "task\tBackupDaily\tDaily backup\tACME\t/opt/acme/backup\t--daily\t0\t0",
                "service\tSpooler\tPrint Spooler\tspoolsv.exe\tspoolsv.exe -k\tQueues print jobs\t4\t2\t1\t0",
                "service\tWSearch\tWindows Search\tSearchIndexer.exe\tSearchIndexer.exe /Embedding\tIndexes files\t1\t3\t0\t1",
                "reg\tOneDrive\t\"C:\\OneDrive.exe\" /background\t1\t0",
                "reg\t云同步\tsync.exe -silent\t0\t1") + "\n");
            // Deleting the old log makes the later check for "GetRunTask" depend on this run's
            // writes only.
            File.Delete(Path.Combine(ExeDir, "RootService.log"));

            var start = new ProcessStartInfo("mono-service", $"-l:{LockFile} -d:{ExeDir} {Path.Combine(ExeDir, "RootService.exe")}");
            start.Environment["RUNTIMEINFORMATION_FILE"] = Path.Combine(Dir, "entries.txt");
            // Only the launcher is waited for; the service is reached over the channel, whose
            // ConnectAsync allows up to 30 s for it to listen.
            using (var p = Process.Start(start))
            {
                p.WaitForExit();
            }
            channel = new Channel("127.0.0.1", 33649, ChannelCredentials.Insecure);
            channel.ConnectAsync(DateTime.UtcNow.AddSeconds(30)).Wait();
            Client = new SystemService.SystemServiceClient(channel);
        }

        public void Dispose()
        {
            channel.ShutdownAsync().Wait();
            // Without a lock file or a readable pid nothing is killed and only the directory is
            // removed.
            if (File.Exists(LockFile) && int.TryParse(File.ReadAllText(LockFile).Trim(), out int pid))
            {
                // SIGTERM lets mono-service call OnStop, which shuts the gRPC server down.
                Process.Start("kill", pid.ToString()).WaitForExit();
                // Waits up to 100 × 100 ms = 10 s for the lock file to vanish, taken as the
                // service having stopped.
                for (int i = 0; i < 100 && File.Exists(LockFile); i++)
                {
                    Thread.Sleep(100);
                }
            }
            Directory.Delete(Dir, true);
        }
    }

    public class RootServiceTests : IClassFixture<RootServiceHost>
    {
        private readonly RootServiceHost host;
        private readonly SystemService.SystemServiceClient client;

        public RootServiceTests(RootServiceHost host)
        {
            this.host = host;
            client = host.Client;
        }

        [Fact]
        public void ListsComeBackWithTheEntriesOfTheHost()
        {
            var tasks = client.GetRunTask(new Empty()).Tasks;
            Assert.Equal(new[] { "Updater", "Backup", "BackupDaily" }, tasks.Select(t => t.Name));
            // On/off comes from the seventh column, so Updater is 1 and both backup tasks are 0.
            Assert.Equal(new[] { 1, 0, 0 }, tasks.Select(t => t.OnOff));
            Assert.Equal(("Nightly backup", "ACME", "/opt/acme/backup", "", 1),
                (tasks[1].Description, tasks[1].Author, tasks[1].ImagePath, tasks[1].Args, tasks[1].IsReco));

            var services = client.GetRunServices(new Empty()).Services;
            Assert.Equal(new[] { "Spooler", "WSearch" }, services.Select(s => s.Name));
            Assert.Equal(new[] { 1, 0 }, services.Select(s => s.OnOff));
            // Status is unsigned in the reply, hence 1u, while start-up and recommended are plain
            // ints.
            Assert.Equal(("Windows Search", "SearchIndexer.exe", "SearchIndexer.exe /Embedding", "Indexes files", 1u, 3, 1),
                (services[1].DisplayName, services[1].ImageName, services[1].CmdLine, services[1].Description,
                 services[1].Status, services[1].StartUp, services[1].IsReco));

            // GetRunReg is the one list whose native call reports success with 1.
            var regs = client.GetRunReg(new Empty()).Regs;
            // The non-ASCII name checks that names survive the trip through the service unchanged.
            Assert.Equal(new[] { "OneDrive", "云同步" }, regs.Select(r => r.Name));
            Assert.Equal(new[] { 1, 0 }, regs.Select(r => r.OnOff));
            Assert.Equal(("\"C:\\OneDrive.exe\" /background", 0), (regs[0].Value, regs[0].IsReco));

            // log4net writes the calls into the log file beside the exe.
            Assert.Contains("GetRunTask", File.ReadAllText(Path.Combine(host.ExeDir, "RootService.log")));
        }

        [Fact]
        public void SetStatusIsReadBackByTheMatchingGetStatus()
        {
            // Each entry is switched and then switched back, so the lists keep the file's values.
            foreach (int onOff in new[] { 1, 0 })
            {
                Assert.Equal(0, client.SetRunTaskStatus(new SetRunStatusRequest { Name = "Backup", OnOff = onOff }).Result);
                Assert.Equal(onOff, client.GetRunTaskStatus(new RunStatusRequest { Name = "Backup" }).OnOff);
                // The name travels without a terminating zero: the longer name sharing its start is left alone.
                Assert.Equal(0, client.GetRunTaskStatus(new RunStatusRequest { Name = "BackupDaily" }).OnOff);

                Assert.Equal(0, client.SetRunServiceStatus(new SetRunStatusRequest { Name = "Spooler", OnOff = 1 - onOff }).Result);
                Assert.Equal(1 - onOff, client.GetRunServiceStatus(new RunStatusRequest { Name = "Spooler" }).OnOff);

                Assert.Equal(0, client.SetRunRegStatus(new SetRunStatusRequest { Name = "云同步", OnOff = onOff }).Result);
                Assert.Equal(onOff, client.GetRunRegStatus(new RunStatusRequest { Name = "云同步" }).OnOff);
                // The change must show in the full list as well as in the single status call.
                Assert.Equal(onOff, client.GetRunReg(new Empty()).Regs.Single(r => r.Name == "云同步").OnOff);
            }
            // A name not in the file gives a nonzero result; 0 is success for the Set calls.
            Assert.NotEqual(0, client.SetRunTaskStatus(new SetRunStatusRequest { Name = "Missing", OnOff = 1 }).Result);
        }

        [Fact]
        public void TurnOnHotspotWithoutAnIpFails()
        {
            Assert.False(client.TurnOnHotspot(new TurnOnHotspotRequest { Ip = "" }).Success);
        }
    }
}

/*
 * Installs or uninstalls a shell context-menu extension. Install checks Bluetooth support, copies
 * the files beside it into C:\ProgramData\WinEx, writes its registry values and autorun entry,
 * starts the launcher and Config.exe, registers the DLL with RegAsm and writes a marker file.
 * Uninstall kills the running process, unregisters the DLL, deletes the copied files and the
 * marker, and removes the same registry values. Both paths share the RegAsm path, the registry
 * keys and the parent folders computed first. RegAsm output from either path goes to the console
 * through one handler.
 */
using Microsoft.Win32;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ContextMenuInstaller
{
    internal class Program
    {
        /// <summary>
        /// Lives under HKEY_LOCAL_MACHINE, so writing here needs administrator rights.
        /// </summary>
        static readonly string InstantTransferRegPath = @"SOFTWARE\VelvirexPcManager";
        /// <summary>
        /// Entries under this machine-wide Run key start their program when any user signs in.
        /// </summary>
        static readonly string InstantTransferAutoRunPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        static void Main(string[] args)
        {
            try
            {
                //目录
                string frameworkDir = @"C:\Windows\Microsoft.NET\Framework64";
                //文件名
                string fileName = "RegAsm.exe";
                string regAsmFilePath;

                // Takes the newest version subfolder under Framework64 (the highest name, e.g.
                // v4.0.30319); if it has no RegAsm.exe, or there are no subfolders, the copy
                // beside this installer is used.
                DirectoryInfo dir = new DirectoryInfo(frameworkDir).GetDirectories().OrderByDescending(d => d.Name).FirstOrDefault();


                if (dir != null)
                {
                    regAsmFilePath = Path.Combine(dir.FullName, fileName);

                    if (!File.Exists(Path.Combine(dir.FullName, fileName))) {
                        regAsmFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                    }
                    
                }
                else
                {
                    regAsmFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                }


                RegistryKey myKey = Registry.LocalMachine;
                // Opened writable, or created when missing, so the install branch always has a key
                // to write to.
                RegistryKey transferRegKey = myKey.OpenSubKey(InstantTransferRegPath, true) ?? myKey.CreateSubKey(InstantTransferRegPath, true);
                // Opened writable but never created, so it is null when the Run key is absent;
                // uninstall checks for that.
                RegistryKey autoRunKey = myKey.OpenSubKey(InstantTransferAutoRunPath, true);
                // The launcher sits one folder above this installer, and the marker file two
                // folders above it.
                DirectoryInfo parentInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent;

                /// 0安装  1卸载
                if (args.Length > 0 && args[0] == "1")
                {
                    // Ends every running process with this name before the DLL is unregistered and
                    // its files are deleted.
                    CloseProcessByName("InstantTransfer");
                    Process process = new Process();
                    process.StartInfo = new ProcessStartInfo
                    {
                        FileName = regAsmFilePath,
                        Arguments = $"/u \"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstantTransferContextMenu.dll")}\"",
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                    };
                    process.OutputDataReceived += Process_OutputDataReceived;
                    process.ErrorDataReceived += Process_OutputDataReceived;
                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    // Waiting here makes unregistration finish, and its redirected output drain,
                    // before any files are removed.
                    process.WaitForExit();

                    // Mirrors the install copy: only names present beside this installer are
                    // deleted from the shared folder.
                    new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).GetFiles().ToList().ForEach((@file) =>
                    {
                        File.Delete(@"C:\ProgramData\WinEx\" + @file.Name);
                    });

                    File.Delete(Path.Combine(parentInfo.Parent.FullName, "InstantTransferSign"));

                    if (transferRegKey != null)
                    {
                        // These value names must match the ones written on install character for
                        // character, or they are left behind.
                        if (transferRegKey.GetValue("InstantTranfer") != null)
                        {
                            transferRegKey.DeleteValue("InstantTranfer");
                        }
                        if (transferRegKey.GetValue("ShellExDir") != null)
                        {
                            transferRegKey.DeleteValue("ShellExDir");
                        }
                    }
                    if (autoRunKey != null)
                    {
                        if (autoRunKey.GetValue("launchTransfer") != null)
                        {
                            autoRunKey.DeleteValue("launchTransfer");
                        }
                    }
                }
                else
                {
                    // Blocks on the async check; when unsupported it returns before any file or
                    // registry change, leaving the exit code at 0.
                    if (!BluetootlExtendedAdvertisementChecker.IsExtendedAdvertisementSupportedAsync().GetAwaiter().GetResult())
                    {
                        Console.WriteLine("Bluetooth Not Support");
                        return;
                    }

                    if (!Directory.Exists(@"C:\ProgramData\WinEx"))
                    {
                        Directory.CreateDirectory(@"C:\ProgramData\WinEx");
                    }

                    new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).GetFiles().ToList().ForEach((@file) =>
                    {
                        // Overwrite is on, so running install again replaces files copied earlier.
                        @file.CopyTo(@"C:\ProgramData\WinEx\" + @file.Name, true);
                    });


                    transferRegKey.SetValue("InstantTranfer", Path.Combine(parentInfo.FullName, @"launcher.exe"));
                    transferRegKey.SetValue("ShellExDir", AppDomain.CurrentDomain.BaseDirectory);
                    autoRunKey.SetValue("launchTransfer", Path.Combine(parentInfo.FullName, "launcher.exe"));
                    // Both programs are started without waiting, so they run while RegAsm
                    // registers the DLL.
                    Process.Start(Path.Combine(parentInfo.FullName, "launcher.exe"));
                    Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.exe"));

                    Process process = new Process();
                    process.StartInfo = new ProcessStartInfo
                    {
                        FileName = regAsmFilePath,
                        Arguments = $"/codebase \"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstantTransferContextMenu.dll")}\"",
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                    };
                    process.OutputDataReceived += Process_OutputDataReceived;
                    process.ErrorDataReceived += Process_OutputDataReceived;
                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();

                    // Written last, so it exists only when every earlier step ran without
                    // throwing.
                    File.WriteAllText(Path.Combine(parentInfo.Parent.FullName, "InstantTransferSign"), "1");
                }
            }
            catch (Exception e)
            {
                // Any failure is printed and ends the process with exit code 1, so callers can
                // tell a failed setup from a finished one.
                Console.WriteLine(e.ToString());
                Environment.ExitCode = 1;
            }

        }

        /// <summary>
        /// Shared by stdout and stderr; the null Data that marks a closed stream and blank lines
        /// are both dropped.
        /// </summary>
        static void Process_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(e.Data))
            {
                return;
            }
            WriteLog(e.Data);
        }

        static void WriteLog(string message)
        {
            Console.WriteLine(message);
        }


        /// <summary>
        /// Matches process names exactly as given, without extension, and kills every instance; a
        /// Kill that throws ends Main through its catch.
        /// </summary>
        static void CloseProcessByName(params string[] processNames)
        {
            var processList = Process.GetProcesses();
            foreach (var p in processList)
            {
                if (processNames.Contains(p.ProcessName))
                {
                    p.Kill();
                }
            }
        }
    }
}

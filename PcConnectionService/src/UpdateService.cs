/*
 * Asks a remote endpoint whether a newer version of the PcConnection client exists, downloads its
 * installer into the Update folder, and launches it while the client isn't running. RunUpdate is
 * called from the Worker's 5-second timer. It runs CheckUpdate, Download and the launch in order,
 * and blocks until they finish. CheckUpdate caches its answer for 30 minutes, so most ticks reuse
 * the last UpdateModel, or null, without a request. The installer is started through a scheduled
 * task named PcConnectionUpdate when one exists. Otherwise it is run silently and the host stops
 * itself.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Win32.TaskScheduler;
using Newtonsoft.Json;
using SharedClass;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Task = System.Threading.Tasks.Task;

namespace PcConnectionService
{
    public class UpdateService
    {
        /// <summary>
        /// Ends with a backslash so file names can be appended directly. CheckUpdate deletes this
        /// folder when the server reports no update.
        /// </summary>
        public static string NewVersionSavePath;

        /// <summary>
        /// 发现新版本
        /// </summary>
        public event System.Action DetectedNewVersion;


        private readonly IHostApplicationLifetime hostApplicationLifetime;

 
        public HttpClient httpClient { get; private set; }

         public UpdateService(IHostApplicationLifetime _hostApplicationLifetime)
        {
            hostApplicationLifetime = _hostApplicationLifetime;
             httpClient = new HttpClient();
            // Default headers go with every request from this client, so one transId GUID is sent
            // for this service instance's whole lifetime.
            httpClient.DefaultRequestHeaders.Add("transId", Guid.NewGuid().ToString());
            httpClient.DefaultRequestHeaders.Add("appName", "T-PC");
            httpClient.DefaultRequestHeaders.Add("eDevId", "1003");
            NewVersionSavePath = SharedClass.AppPath.AppRootPath + "Update\\";
        }

        

        /// <summary>
        /// Guard for RunUpdate: a tick that arrives during a run returns at once.
        /// </summary>
        private bool isWork;

        /// <summary>
        /// 运行更新
        /// </summary>
        public void RunUpdate()
        {
            if (isWork)
            {
                return;
            }
            isWork = true;
            // Blocks the calling timer thread until check, download and launch are done.
            Run().Wait();
            isWork = false;
        }
        private async Task Run()
        {
            var updateModel = await CheckUpdate();
            if (updateModel == null)
            {
                return;
            }
            var path = await Download(updateModel);
            // Download returns an empty string on any failure.
            if (path == "")
            {
                return;
            }
            if (!File.Exists(path))
            {
                return;
            }
            // No install while the client process runs. The downloaded file stays and is reused on
            // a later tick if its version still matches.
            if (Utils.CheckClientState())//客户端正常运行
            {
                return;
            }
            try
            {
                using (var ts = new TaskService())
                {
                    // An existing scheduled task wins; running it returns without stopping this
                    // host.
                    Microsoft.Win32.TaskScheduler.Task tk = ts.FindTask("PcConnectionUpdate");
                    if (tk != null)
                    {
                        SharedClass.Log.Info("[Update]RUN");
                        tk.Run();
                        return;
                    }
                    SharedClass.Log.Info("[Update]PcConnectionUpdate未找到");
                    // Without the task, the installer is started with /verysilent and this host
                    // shuts down.
                    Process.Start(path, "/verysilent");
                    hostApplicationLifetime.StopApplication();

                }
            }
            catch (Exception ex)
            {
                SharedClass.Log.Error("[Update]",ex);
            }
        }


        /// <summary>
        /// 获取主界面程序的文件版本
        /// </summary>
        /// <returns></returns>
        string GetMainClientFileVersion()
        {
            try
            {
                string pth = SharedClass.AppPath.AppRootPath + "PcConnection.exe";
                var fvi = FileVersionInfo.GetVersionInfo(pth);
                return fvi.FileVersion;
            }
            catch { }

            return "1.0.0.0";
        }

        /// <summary>
        /// Starting at MinValue makes the first CheckUpdate call query the server.
        /// </summary>
        DateTime lastCheckTime = DateTime.MinValue;
        UpdateModel updateModel;

        async Task<UpdateModel> CheckUpdate()
        {
            // Within 30 minutes of the last query the cached value is returned. E.g. a call 12
            // minutes after a query gets the same UpdateModel or null.
            var time=(DateTime.Now-lastCheckTime).TotalMinutes;
            if (time < 30)
            {
                return updateModel;
            }
            // Timestamp and cache are reset before the request, so a failed or no-update query is
            // also cached as null for 30 minutes.
            lastCheckTime = DateTime.Now;
            updateModel = null;
            string web_version = GetMainClientFileVersion();
            string host = "api.updates.example";
            // GetLanResourcesName returns empty for unmapped cultures, which are sent as "en".
            string appSuffix = GetLanResourcesName();
            if (string.IsNullOrWhiteSpace(appSuffix))
            {
                appSuffix = "en";
            }
            string url = $"https://{host}/welife/manage/pc/system/version?version={web_version}&language={appSuffix}";
            var resultContent ="";
            try
            {
                
                HttpResponseMessage result = await httpClient.GetAsync(url);
                // 204 No Content is accepted as well as 200. Its empty body deserializes to null
                // and ends as "no update".
                if (result.StatusCode != HttpStatusCode.OK && result.StatusCode != HttpStatusCode.NoContent)
                {
                    return null;
                }
                resultContent = await result.Content.ReadAsStringAsync();

                UpdateRespond updateRespond = JsonConvert.DeserializeObject<UpdateRespond>(resultContent);
                if (updateRespond != null && updateRespond.ret != null)
                {
                    // Only Type 1 or 2 is kept in the cache and returned; any other type yields
                    // null.
                    if (updateRespond.ret.Type == 1 ||
                        updateRespond.ret.Type == 2)
                    {
                        updateModel = updateRespond.ret;
                        return updateModel;
                    }
                }
                // Reached only when no update was returned. Flag 1 then removes the whole Update
                // folder, including any earlier installer.
                if (updateRespond?.flag == 1)//无更新
                {
                    if (System.IO.Directory.Exists(NewVersionSavePath))
                    {
                        Directory.Delete(NewVersionSavePath, true);
                    }
                }
            }
            catch 
            {
            }
            finally
            {
                // Runs on every path, including early returns and exceptions, so each query logs
                // its URL and raw reply.
                SharedClass.Log.Info("[update]" + url + "   response:" + resultContent);
            }
            return null;
        }

        /// <summary>
        /// Reuses an existing installer whose ProductVersion equals the offered Version. Otherwise
        /// it streams the download into a .download file and renames that to the installer name.
        /// Returns an empty string when anything throws.
        /// </summary>
        public async Task<string> Download(UpdateModel updateModel)
        {
            // The data goes to the .download file first, and only a stream read to the end is
            // renamed. So this method never leaves a partly written file at the installer path.
            var downloadFileName = NewVersionSavePath + updateModel.Version + ".download";
            var installFileName = NewVersionSavePath + "VelterenConnectionSetup.exe";

            if (File.Exists(installFileName))
            {
                try
                {
                    var fvi = FileVersionInfo.GetVersionInfo(installFileName);
                    if (fvi.ProductVersion == updateModel.Version)
                    {
                        return installFileName;
                    }
                }
                catch { }
            }
             
            int BufferSize = 1024 * 128;
            try
            {
                SharedClass.Log.Info("[Update]Start downloading new version :" + updateModel.Version);

                using var responseStream = await httpClient.GetStreamAsync(updateModel.DownloadLink);

                if (!Directory.Exists(NewVersionSavePath))
                {
                    Directory.CreateDirectory(NewVersionSavePath);
                }


                using (var fileStream = new System.IO.FileStream(downloadFileName, FileMode.Create))
                {
                    byte[] buffer = new byte[BufferSize];
                    var readLength = 0;
                    // Copies 128 KB at a time until ReadAsync returns 0 at end of stream.
                    // readLength is the running total printed to the console.
                    while (await responseStream.ReadAsync(buffer, 0, buffer.Length) is int length && length > 0)
                    {
                        readLength += length;
                        fileStream.Write(buffer, 0, length);
                        Console.WriteLine(readLength);
                    }
                }
                var fileInfo = new FileInfo(downloadFileName);
                // Overwrite is true, so an older installer at the target is replaced.
                fileInfo.MoveTo(installFileName, true);
                SharedClass.Log.Info("[Update]download completed :" + updateModel.Version);
                return installFileName;
            }
            catch (Exception ex)
            {
                SharedClass.Log.Info("[Update]download exception:" + ex.Message);
                return "";
            }



            
             
        }

   
        /// <summary>
        /// Turns the current culture's language into the server's language suffix, such as pt-rPT
        /// or b+sr+Latn. An empty string means unmapped.
        /// </summary>
        public static string GetLanResourcesName()
        {
            // The full culture name is consulted only to split es, sr and zh by region or script.
            string cultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
            // TwoLetterISOLanguageName gives a three-letter code when no two-letter one exists,
            // which is why fil, tig and tzm appear as cases.
            switch (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName)
            {
                case "fr":
                    return "fr";
                case "pt":
                    return "pt-rPT";
                case "am":
                    return "am-rET";
                case "om":
                    return "om-rET";
                case "he":
                    // he is sent as iw, and id further down as in.
                    return "iw";
                case "fa":
                    return "fa";
                case "tr":
                    return "tr";
                case "be":
                    return "ru";
                case "lo":
                    return "lo-rLA";
                case "kk":
                    return "kk-rKZ";
                case "uk":
                    return "uk-rUA";
                case "si":
                    return "si-rLK";
                case "th":
                    return "th-rTH";
                case "vi":
                    return "vi-rVN";
                case "ne":
                    return "ne-rNP";
                case "km":
                    return "km-rKH";
                case "ms":
                    return "ms-rMY";
                case "ur":
                    return "ur-rPK";
                case "hi":
                    return "hi";
                case "gu":
                    return "gu-rIN";
                case "kn":
                    return "kn-rIN";
                case "mr":
                    return "mr-rIN";
                case "pa":
                    return "pa-rIN";
                case "ta":
                    return "ta-rIN";
                case "te":
                    return "te-rIN";
                case "ku":
                    return "ckb-rIQ";
                case "zu":
                    return "zu";
                case "xh":
                    return "xh";
                case "af":
                    return "af";
                case "so":
                    return "so";
                case "as":
                    return "as";
                case "ks":
                    return "ks";
                case "or":
                    return "or";
                case "bs":
                    return "b+bs+Latn+BA";
                case "sq":
                    return "sq-rAL";
                case "sw":
                    return "sw";
                case "ti":
                case "tig":
                    return "ti-rET";
                case "id":
                    return "in";
                case "ha":
                    return "ha";
                case "ml":
                    return "ml";
                case "mk":
                    return "mk-rMK";
                case "bn":
                    return "bn-rBD";
                case "ar":
                    return "ar";
                case "tzm":
                    return "ar";
                case "my":
                    return "my-rMM";
                case "es":
                    // Only es-419 maps to es-rUS. Any other Spanish culture, e.g. es-ES, returns
                    // empty and is sent as "en".
                    if (cultureName == "es-419")
                    {
                        return "es-rUS";
                    }
                    return "";

                case "sr":
                    // Only the exact names sr and sr-Latn-ME are mapped; e.g. sr-Cyrl-RS returns
                    // empty.
                    if (cultureName == "sr")
                    {
                        return "b+sr+Latn";
                    }
                    if (cultureName == "sr-Latn-ME")
                    {
                        return "b+sr+Latn+ME";
                    }
                    return "";
                case "fil":
                    return "tl";
                case "zh":
                    // Only zh-Hant, zh-HK and zh-TW give zh-rTW; every other zh name, e.g. zh-SG,
                    // gives zh-rCN.
                    if (cultureName == "zh-Hant" || cultureName == "zh-HK" || cultureName == "zh-TW")
                    {
                        return "zh-rTW";
                    }
                    return "zh-rCN";
                default:
                    return "";
            }
        }
    }

 
}

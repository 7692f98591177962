/*
 * Serves this service's IServerRpc calls and answers connection requests that arrive over GATT.
 * The constructor routes the GattService's connection requests to GattConnectionRequest and
 * registers this object with RpcService, which gets its pipes from CreatNamedPipeServerStream. A
 * GATT request is accepted only when the privacy agreement file exists and the client, reached
 * over IAppRpc, agrees. The Wi-Fi Direct group owner is then opened, and its SSID, password, BSSID
 * and channel are handed back. DoTimedTask (from the Worker timer) and CastingStatusChanged both
 * go through OnCastingStatusChanged, which starts or stops advertising depending on the
 * GattService's current status.
 */
using PcConnectionService.GATT;
using PcConnectionService.P2P;
using SharedClass;
using SharedClass.ProcessCallShared.Models;
using SharedClass.RPC;
using SharedClass.RpcModels;
using System.Diagnostics;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using WiFiDirectStateInfo = SharedClass.RpcModels.WiFiDirectStateInfo;

namespace PcConnectionService
{
    public class ServerRpcProxy : IServerRpc
    {  
        /// <summary>
        /// Every advertising decision in this class reads this service's
        /// CurrentAdvertisementStatus.
        /// </summary>
        private readonly GattService gattService;
        public string Id { get; set; }

        public ServerRpcProxy(GattService _gattService)
        {
            gattService = _gattService;
            // Plain assignment, so this replaces any handler set on the GattService earlier.
            gattService.GattConnectingRequest = GattConnectionRequest;
            // RpcService calls CreatNamedPipeServerStream with a pipe name whenever it needs a
            // server pipe for this callee.
            RpcService.Instance.CalleeRegister(this, CreatNamedPipeServerStream);
        }

        /// <summary>
        /// 连接一个有权限可连接的管道
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        NamedPipeServerStream CreatNamedPipeServerStream(string name)
        {
            // The ACL holds a single allow rule, for the user account running this process. It
            // grants data, attribute and instance-creation rights and read-only access to
            // permissions, and leaves out change-permission and ownership rights.
            var securityIdentifier = WindowsIdentity.GetCurrent().User;
            var ps = new PipeSecurity();
            var pr = new PipeAccessRule(securityIdentifier, PipeAccessRights.ReadData | PipeAccessRights.WriteData |
                              PipeAccessRights.CreateNewInstance | PipeAccessRights.ReadExtendedAttributes |
                              PipeAccessRights.WriteExtendedAttributes | PipeAccessRights.ReadAttributes |
                              PipeAccessRights.WriteAttributes | PipeAccessRights.ReadPermissions, AccessControlType.Allow);
            ps.AddAccessRule(pr);
            // MaxAllowedServerInstances lets several server instances share the name. The two zero
            // buffer sizes leave the sizes to the system default.
            return NamedPipeServerStreamAcl.Create(
                name,
                PipeDirection.InOut,
                NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous,
                0,
                0,
                ps);
        }



        /// <summary>
        /// Only reopens the client with argument "3" and answers null, so the caller gets no
        /// connection result from it.
        /// </summary>
        RequestConnectionResult GattConnectionRequest_New(string requestJson)
        {
            Utils.OpenClient("3");//重新打开客户端获取数据
            return null;
        }
        /// <summary>
        /// An empty RequestConnectionResult is the refusal. A filled one carries the group owner
        /// credentials the phone needs.
        /// </summary>
        RequestConnectionResult GattConnectionRequest(string requestJson)
        {
            string agreementPath = AppPath.AppPrivacyPath + "PrivacyAgreement";
            // Without the agreement file, nothing is forwarded to the client.
            if (!File.Exists(agreementPath))
            {
                return new RequestConnectionResult();
            }
            else
            {
                // Starts the client if it isn't running. OpenClient waits about one second after
                // launching it, before the RequestConnection call below.
                Utils.OpenClient("3");//重新打开客户端获取数据

                // A null result or CanConnection false falls through to the empty result at the
                // end.
                var result = RpcService.Instance.GetRpcService<IAppRpc>().RequestConnection(requestJson);
                if (result != null && result.CanConnection)
                {
                    StartWifiDirect();
                    var info = WiFiDirectService.Instance.GetWiFiDirectStateInfo();
                    // Polls up to 50 times with 100 ms pauses, so for about 5 s. It leaves early
                    // once IsOpened is true, and it blocks this thread while waiting.
                    for (var i = 0; i < 50; i++)
                    {
                        if (info.WiFiDirectStateModel?.IsOpened == true) break;
                        Task.Delay(100).Wait();
                        info = WiFiDirectService.Instance.GetWiFiDirectStateInfo();
                    }
                    // Reads the state once more after the loop. If the group owner still isn't
                    // open, the request is refused.
                    var m = WiFiDirectService.Instance.GetWiFiDirectStateInfo();
                    if (!m.WiFiDirectStateModel.IsOpened)
                    {
                        return new RequestConnectionResult();
                    }
                    result.Ssid = WiFiDirectService.Instance.Ssid;
                    result.Password = WiFiDirectService.Instance.Password;
                    // Dashes become colons, e.g. AA-BB-CC-DD-EE-FF is returned as
                    // AA:BB:CC:DD:EE:FF.
                    result.Bssid = m.WiFiDirectStateModel.Bssid.Replace("-", ":");
                    result.Channel = m.Channel;
                    return result;
                }
            }
            return new RequestConnectionResult();
        }
        /// <summary>
        /// Starts a connection advertisement aimed at the phone in data, with argument 40. If that
        /// fails, it falls back to StartAdvertising(0, true). The reply echoes the requested
        /// TargetMac with the outcome.
        /// </summary>
        public RequestConnectionPhoneResult ConnectToPhoneGatt(RequestConnectionPhoneModel data)
        {
            Log.Info("[PC->velteren] start"); 
            bool result = gattService.StartConnectAdv(data, 40);
            if(!result)
            {
                gattService.StartAdvertising(0, true);
            }
            Log.Info("[PC->velteren] result:"+ result.ToString());
            return new RequestConnectionPhoneResult() 
            { 
                Succeed = result, 
                TargetMac=data.TargetMac
            };
        }

        /// <summary>
        /// 客户端还未打开，广播要一直开着
        /// 手机连接后需要手动关闭广播
        /// </summary>
        public void DoTimedTask()
        {
            // Advertising is reopened only when it is Stopped and no process named SL is running.
            if (gattService.CurrentAdvertisementStatus == GattService.AdvertisementStatus.Stopped && Process.GetProcessesByName("SL").Length < 1)
            {
                Console.WriteLine("投屏不存在，打开广播");
                OnCastingStatusChanged(false);
            }
        }
        /// <summary>
        /// isOpen true stops open advertising; false restarts stopped or aborted advertising.
        /// </summary>
        public void CastingStatusChanged(bool isOpen)
        {
            Log.Info("casting status changed:" + isOpen.ToString());
            if (isOpen)
            {
                OnCastingStatusChanged(true);
            }
            else
            {
                OnCastingStatusChanged(false);
            }
        }
        /// <summary>
        /// Re-entry guard: a call that arrives while one is still running returns without acting.
        /// </summary>
        private bool isWorking;
        private void OnCastingStatusChanged(bool needStopAdv)
        {
            if (isWorking)
            {
                return;
            }
            isWorking = true;
            if (needStopAdv)
            {
                if (gattService.CurrentAdvertisementStatus == GattService.AdvertisementStatus.Opened)
                {
                    gattService.StopAdvertising();
                }
            }
            else
            {
                // An aborted advertisement is stopped first. The next check then starts
                // advertising if the status has become Stopped.
                if (gattService.CurrentAdvertisementStatus == GattService.AdvertisementStatus.Aborted)
                {
                    gattService.StopAdvertising();
                }
                if (gattService.CurrentAdvertisementStatus == GattService.AdvertisementStatus.Stopped)
                {
                    gattService.StartAdvertising(0, true);
                }
            }
            isWorking = false;
        }
        /// <summary>
        /// SSID and password come from the service instance; BSSID, channel and open state come
        /// from its state info.
        /// </summary>
        public WiFiDirectStateInfo GetWiFiDirectState()
        {
            var info = WiFiDirectService.Instance.GetWiFiDirectStateInfo();
            return new WiFiDirectStateInfo()
            {
                Bssid = info.WiFiDirectStateModel.Bssid,
                Channel = info.Channel,
                IsOpened = info.WiFiDirectStateModel.IsOpened,
                Ssid = WiFiDirectService.Instance.Ssid,
                Password = WiFiDirectService.Instance.Password,
            };
        }
        /// <summary>
        /// Returns the address WiFiDirectService holds for the client connected to the group owner.
        /// </summary>
        public WiFiDirectClientModel GetWiFiDirectClient()
        {
            return new WiFiDirectClientModel
            {
                Ip = WiFiDirectService.Instance.ConnectClientIp
            };
        }



        /// <summary>
        /// Utils.RequestStartWithLowPrivileges returns false when it is called again within 3 s of
        /// the last attempt.
        /// </summary>
        public LowPrivilegesStartRequestResult RequestStartWithLowPrivileges()
        {
            return new LowPrivilegesStartRequestResult
            {
                IsSuccess = Utils.RequestStartWithLowPrivileges()
            };
        }




        /// <summary>
        /// Initialization runs before every open, so callers need no separate InitWifiDirect call.
        /// </summary>
        public void StartWifiDirect()
        {
            InitWifiDirect();
            WiFiDirectService.Instance.OpenWiFiDirect();
        }
        public void StopWifiDirect()
        {
           WiFiDirectService.Instance.CloseWifiDirect();
        }
        public void InitWifiDirect()
        {
            Log.Info("Init go.");
            WiFiDirectService.Instance.InitWifiDirect();
        }
    }
}

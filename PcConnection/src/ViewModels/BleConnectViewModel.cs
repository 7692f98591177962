/*
 * Scans for nearby Bluetooth devices, shows them as a list and connects to the one the user picks.
 * Each discovery callback is folded into a dictionary keyed by MAC address and mirrored into the
 * bound DeviceList on the UI thread. A timer then expires entries that have not been seen for 5
 * seconds. Connecting runs off the UI thread: it asks the service over RPC to open Wi-Fi Direct,
 * polls until it is up, asks for a GATT connection to the phone and then waits for the phone's
 * socket. On success the device is saved as the most recent one and the view moves to casting; on
 * failure the device's status shows why.
 */
using ConnectCore;
using ConnectCore.Bluetooth;
using ConnectCore.TccpConnect;
using Grpc.Core;
using PcConnection.Common;
using PcConnection.Converters;
using PcConnection.Views;
using SharedClass;
using SharedClass.ProcessCallShared.Models;
using SharedClass.RPC;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SharedClass.RpcModels;

namespace PcConnection.ViewModels
{
    /// <summary>
    /// 蓝牙连接设备视图模型
    /// </summary>
    class BleConnectViewModel : NavigationViewModel, INavigationParameter
    {
        /// <summary>
        /// Drives OnTimer; created in StartSearch and disposed and cleared in StopSearch, so each
        /// search run has its own timer.
        /// </summary>
        Timer? timer;
        /// <summary>
        /// 设备列表
        /// </summary>
        public ObservableCollection<DeviceModel> DeviceList { get; private set; } = new ObservableCollection<DeviceModel>();
        /// <summary>
        /// Lookup side of the device list, keyed by MAC, used by the discovery callback and the
        /// timer; DeviceList is the bound copy and both are cleared together.
        /// </summary>
        ConcurrentDictionary<UInt64, DeviceModel> DeviceDictionary = new ConcurrentDictionary<ulong, DeviceModel>();
        /// <summary>
        /// Starting the view model starts the service and a scan at once, with no command needed.
        /// </summary>
        public BleConnectViewModel()
        {
            StartupManager.OpenPcConnectionService();
            StartSearch();
        }

        public void SetParameter(object? parameter)
        {
            if (parameter == null)
                return;
            // Any parameter whose text parses as a bool sets HasDevice to true, so "False" has the
            // same effect as "True"; the parsed value is discarded.
            if (bool.TryParse(parameter.ToString(), out _))
            {
                HasDevice = true;
            }
        }

        /// <summary>
        /// Discovery callback for each advertisement; list changes go through Dispatcher.Invoke
        /// because DeviceList is bound to the UI.
        /// </summary>
        void OnDiscovered(BleDevice device)
        {
            if (!HasDevice)
            {
                HasDevice = true;
            }
            // A known device only gets a fresh timestamp, which makes UpdateValid mark it valid
            // again, and its current name.
            if (DeviceDictionary.TryGetValue(device.MacAddress, out var known))
            {
                known.UpdateTime = DateTime.Now;
                known.UpdateValid();
                known.Name = device.Name;
                return;
            }
            //创建一个model
            DeviceModel model = new DeviceModel(device);
            // If a parallel callback added the same MAC first, TryAdd fails and returning here
            // keeps the device from appearing twice in DeviceList.
            if (!DeviceDictionary.TryAdd(device.MacAddress, model))
                return;
            //扫描到加入列表
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The last connected device is pinned to the top; all others are appended in
                // discovery order.
                if (model.IsRecentConnect)
                {
                    DeviceList.Insert(0, model);
                    return;
                }
                DeviceList.Add(model);
            });
        }

        /// <summary>
        /// Runs every second after a 5 second delay. A device that is not Connecting turns invalid
        /// 5 s after its last advertisement; Connecting devices get their timestamp refreshed so
        /// they never expire mid-connect.
        /// </summary>
        void OnTimer(object? o)
        {
            if (!DeviceDictionary.Any())
                return;
            // ToList takes a snapshot so concurrent adds from discovery do not disturb the loop.
            foreach (var item in DeviceDictionary.Values.ToList())
            {
                if (item.CurrectStatus == DeviceConnectionStatus.Connecting)
                {
                    item.UpdateTime = DateTime.Now;
                }
                item.UpdateValid();
            }
        }

        void StartSearch()
        {
            SearchState = SearchStatus.Started;
            // Both collections are emptied before discovery restarts so entries from an earlier
            // run cannot survive a restart.
            DeviceList.Clear();
            DeviceDictionary.Clear();
            BleDiscovery.GetInstance().Start(OnDiscovered);
            // Due time 5000 ms and period 1000 ms give the first expiry check 5 s after the search
            // starts.
            timer = new Timer(OnTimer, null, 5000, 1000);
        }
        void StopSearch()
        {
            // Discovery is stopped before the collections are cleared so no late callback refills
            // them.
            BleDiscovery.GetInstance().Stop();
            SearchState = SearchStatus.Stopped;
            DeviceList.Clear();
            DeviceDictionary.Clear();
            HasDevice = false;
            timer?.Dispose();
            timer = null;
        }

        /// <summary>
        /// 是否找到要投屏的设备
        /// </summary>
        public bool HasDevice
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }
        /// <summary>
        /// 搜索/停止搜索按钮命令
        /// </summary>
        public ICommand SearchButtonCommand => new RelayCommand(() =>
        {
            // One button toggles between stopping and starting, depending on SearchState.
            if (SearchState == SearchStatus.Started)
            {
                StopSearch();
            }
            else
            {
                StartSearch();
            }
        });
        public ICommand RestartButtonCommand => new RelayCommand(() =>
        {
            // Stop then start gives an empty list and a fresh timer.
            StopSearch();
            StartSearch();
        });
        public ICommand SearchTimeoutCommand => new RelayCommand(() =>
        {
            StopSearch();
            // The search always stops on timeout, but the dialog opens only when the main window
            // is in its normal state.
            if (MainWindowStateManager.Instance.IsNormalState())
            {
                SearchTimeoutView.Open();
            }
        });
        public bool IsConnecting
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }
        public SearchStatus SearchState
        {
            get { return GetValue<SearchStatus>(); }
            set { SetValue<SearchStatus>(value); }
        }
        /// <summary>
        /// 跳转到扫码连接
        /// </summary>
        public ICommand NavigateToScanCodeConnectCommand => new RelayCommand(() =>
        {
            DIService.GetService<INavigationFrame>().Navigation<QRCodeConnectView>();
        });
        /// <summary>
        /// 跳转到nfc连接
        /// </summary>
        public ICommand NavigateToNFCConnectCommand => new RelayCommand(() =>
        {
            DIService.GetService<INavigationFrame>().Navigation<NfcConnectView>();
        });

        /// <summary>
        /// Blocking connect sequence meant for a worker thread. Wi-Fi Direct is polled up to 20
        /// more times at 200 ms, about 4 s after the first 200 ms wait. Every failure path returns
        /// a new TccpSocketClient, and the caller treats any status other than Succeed as failure.
        /// </summary>
        TccpSocketClient StartConnect(DeviceModel model)
        {
            //打开wifiservice的热点
            RpcService.Instance.GetRpcService<IServerRpc>()!.StartWifiDirect();
            Thread.Sleep(200);
            //热点是否打开成功
            var wifiState = RpcService.Instance.GetRpcService<IServerRpc>()!.GetWiFiDirectState();
            int totalCount = 20;
            for (int i = 0; i < totalCount; i++)
            {
                if (wifiState?.IsOpened == true)
                    break;
                Thread.Sleep(200);
                wifiState = RpcService.Instance.GetRpcService<IServerRpc>()!.GetWiFiDirectState();
            }
            //打开wifishare失败
            if (wifiState?.IsOpened != true)
            {
                return new TccpSocketClient();
            }
            Thread.Sleep(100);
            // Asks the service to open a GATT connection to the phone with the chosen device's
            // MAC.
            var result = RpcService.Instance.GetRpcService<IServerRpc>()!.ConnectToPhoneGatt(new RequestConnectionPhoneModel() { TargetMac = model.MacAddress });
            // A missing RPC reply is turned into an unsuccessful result so the branch below
            // handles it like a refusal from the service.
            if (result == null)
            {
                Log.Error("No response from connect service");
                result = new RequestConnectionPhoneResult() { Succeed = false };
            }
            if (result.Succeed)
            {
                Log.Info("Connect to phone gatt success.");
                //等待手机连接socket
                var client = TccpSocket.CreateConnectedClient(ConnectCore.ConnectTypes.Gatt, "", 9000);
                if (client is not null)
                {
                    client.ConnectionRequest(null, ConnectTypes.Gatt);
                    return client;
                }
                else
                {
                    Log.Warning("Connect timeout");
                    return new TccpSocketClient();
                }
            }
            else
            {
                Log.Warning("Connect failed");
                return new TccpSocketClient();
            }
        }
        /// <summary>
        /// 连接命令
        /// </summary>
        public ICommand ConnectCommand => new RelayCommand<DeviceModel>(async (model) =>
        {
            //开始连接
            if (IsConnecting) return;
            IsConnecting = true;
            model.CurrectStatus = DeviceConnectionStatus.Connecting;
            // StartConnect sleeps and blocks, so it runs on a task and is awaited to keep the UI
            // responsive.
            var connectResult = await Task.Factory.StartNew(() =>
            {
                // A failure inside is treated like any other failed connect.
                try
                {
                    return StartConnect(model);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    return new TccpSocketClient();
                }
            });
            // Cleared before the result is handled so the command is enabled again even if the
            // code below throws.
            IsConnecting = false;
            // Succeed records the device as recent, opens the wireless link and goes to the cast
            // view.
            if (connectResult.ConnectResult.ConnectStatus == ConnectResultStatus.Succeed)
            {
                //记录这个设备
                ConnectedDeviceHelper.Instance.UpdateRecentConnect(model.MacAddress);
                ScreenLinkManager.Instance.Open(connectResult, ScreenLinkManager.LinkTypes.Wireless);
                DIService.GetService<INavigationFrame>().Navigation<CastScreenView>(connectResult.ConnectResult);
                // After navigating away, the item's status goes back to Initial so it no longer
                // shows as connecting.
                model.CurrectStatus = DeviceConnectionStatus.Initial;
            }
            else
            {
                Log.Info("蓝牙请求连接失败，关闭投屏窗口");
                // On any other result, the service is told casting has stopped.
                RpcService.Instance.GetRpcService<IServerRpc>()!.CastingStatusChanged(false);
                // Refused marks the device Failed and shows the dialog with type 1, which swaps in
                // the connection timeout title; BeginInvoke queues it so the modal ShowDialog does
                // not block this handler. Any other failure marks the device Decline.
                if (connectResult.ConnectResult.ConnectStatus == ConnectResultStatus.Refused)
                {
                    model.CurrectStatus = DeviceConnectionStatus.Failed;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        SearchTimeoutView.Open(1);
                    }));
                    Log.Info("蓝牙请求连接手机失败");
                }
                else
                {
                    model.CurrectStatus = DeviceConnectionStatus.Decline;
                }
            }
        }, (x) => !IsConnecting);
        protected override void OnDispose()
        {
            // Disposing stops discovery and the timer so no callbacks reach a disposed view model.
            StopSearch();
        }
    }

    /// <summary>
    /// One row of the device list; whether it is valid depends only on how long ago UpdateTime was
    /// set.
    /// </summary>
    public class DeviceModel : PropertyNotifyObject
    {
        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged();
                }
            }
        }
        string name = string.Empty;

        public ulong MacAddress { get; set; }
        public short RSSI { get; set; }
        /// <summary>
        /// Rssi无效的次数
        /// </summary>
        public int RssiInvalidCount { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
        /// <summary>
        /// 是否是最近连接过的设备
        /// </summary>
        public bool IsRecentConnect { get; set; }
        /// <summary>
        /// 是否有效
        /// </summary>
        public bool IsValid
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }
        /// <summary>
        /// A device is valid when updated less than 5 s ago: 3 s ago gives true, 6 s gives false.
        /// The property is written only when the result changes.
        /// </summary>
        public void UpdateValid()
        {
            var newIsValid = (DateTime.Now - UpdateTime).TotalSeconds < 5;
            if (IsValid != newIsValid)
                IsValid = newIsValid;
        }

        public DeviceConnectionStatus CurrectStatus
        {
            get { return GetValue<DeviceConnectionStatus>(); }
            set { SetValue<DeviceConnectionStatus>(value); }
        }
        /// <summary>
        /// 品牌名字
        /// </summary>
        public string BrandName { get; set; }
        public DeviceModel(BleDevice bleDevice)
        {
            // Recent-device status is read once at creation, so a later UpdateRecentConnect does
            // not move rows that already exist.
            IsRecentConnect = ConnectedDeviceHelper.Instance.IsRecentConnect(bleDevice.MacAddress);
            UpdateTime = DateTime.Now;
            RSSI = bleDevice.RSSI;
            Name = bleDevice.Name;
            MacAddress = bleDevice.MacAddress;
            BrandName = bleDevice.BrandName;
            IsValid = true;
        }
    }
}

/*
 * Backs the casting page: it shows the connected device's names and the phone's storage usage, and
 * it returns to a connect page when the screen link closes. The constructor subscribes to
 * ScreenLinkManager's open/close event and installs a storage callback on ClientRpcProxy. Dispose
 * removes both, and NavigationFrame calls it on the next navigation. SetParameter takes the
 * ConnectResult passed in by the navigation that opened this page.
 */
using ConnectCore;
using PcConnection.Common;
using PcConnection.Views;
using SharedClass.RpcModels;
using System;
using System.Windows;

namespace PcConnection.ViewModels
{
    class CastScreenViewModel : System.ComponentModel.INotifyPropertyChanged, INavigationParameter, IDisposable
    {
        /// <summary>
        /// The state is picked from the used/total ratio: up to 0.8 is None, up to 0.9 is
        /// StorageWarning, and above that is StorageEmergency.
        /// </summary>
        public enum StorageStates
        {
            None, StorageWarning, StorageEmergency
        }

        public CastScreenViewModel()
        {
            ScreenLinkManager.Instance.IsOpenStatusChanges += Instance_IsOpenStatusChanges;
            // This is assigned, not added, so the proxy holds only this page's callback until
            // Dispose sets it to null.
            ClientRpcProxy.Instance.StorageSizeUpdated = UpdateStorageSize;
        }

        public void Dispose()
        {
            ScreenLinkManager.Instance.IsOpenStatusChanges -= Instance_IsOpenStatusChanges;
            ClientRpcProxy.Instance.StorageSizeUpdated = null;
        }

        public string DeviceName { get; set; }
        public string BrandName { get; set; }

        public void SetParameter(object parameter)
        {
            if (parameter is ConnectResult connectResult)
            {
                DeviceName = connectResult.DeviceName;
                BrandName = connectResult.BrandName;
                ClientRpcProxy.Instance.ConnectionDeviceModel.Name = DeviceName;
                // The page is bound before the parameter arrives, so the names are announced here.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
            }
        }

        public double StorageUsedRatio { get; set; }
        public string UsedStorage { get; set; }
        public string TotalStorage { get; set; }
        public StorageStates StorageState { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void UpdateStorageSize(StorageSizeModel sizeModel)
        {
            // The byte counts are divided by 1000³ and rounded to two places. For example,
            // UsedSize 123456789012 gives 123.456789012, which rounds to 123.46 and is shown as
            // "123.46G".
            var usedStorage = Math.Round((sizeModel.UsedSize / 1000.0 / 1000.0 / 1000.0), 2);
            var totalStorage = Math.Round((sizeModel.TotalSize / 1000.0 / 1000.0 / 1000.0), 2);
            // With a TotalSize of zero or less, the ratio and state keep their previous values and
            // only the two text sizes change.
            if (sizeModel.TotalSize > 0)
            {
                StorageUsedRatio = (double)sizeModel.UsedSize / sizeModel.TotalSize;
                // For example, used 85 of total 100 gives 0.85, which is StorageWarning. Exactly
                // 0.8 stays None, and 0.95 is StorageEmergency.
                if (StorageUsedRatio <= 0.8)
                    StorageState = StorageStates.None;
                else if (StorageUsedRatio <= 0.9)
                    StorageState = StorageStates.StorageWarning;
                else StorageState = StorageStates.StorageEmergency;

                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(StorageUsedRatio)));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(StorageState)));
            }
            UsedStorage = usedStorage.ToString() + "G";
            TotalStorage = totalStorage.ToString() + "G";
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UsedStorage)));
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(TotalStorage)));
        }

        private void Instance_IsOpenStatusChanges(bool isOpen)
        {
            if (!isOpen)
            {
                App.MainWindowActivatedChanged = null;
                try
                {
                    // Navigation runs synchronously on the UI thread. If there is no
                    // Application.Current, nothing happens, and any exception is swallowed.
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        // The app goes back to the page that matches how the last link was made: a
                        // Scan link returns to the QR page, and any other type returns to BLE.
                        if (ScreenLinkManager.Instance.LastLinkType == ScreenLinkManager.LinkTypes.Scan)
                        {
                            Common.DIService.GetService<INavigationFrame>().Navigation<QRCodeConnectView>();
                        }
                        else
                        {
                            Common.DIService.GetService<INavigationFrame>().Navigation<BleConnectView>();
                        }
                    });
                }
                catch { }
            }
        }
    }
}

/*
 * Drives the device-check page. A socket connect triggers a device query, a disconnect resets the
 * prompt, and the upload client's events report firmware upgrade progress and outcome. Socket
 * handlers reach bound properties through DispatcherHelper. The page sets the shared main view
 * model's Back and Next flags, MacAddress and CheckPageSuccess. Upgrade_Execute locks navigation
 * and starts the upload, and the completion handler unlocks it again.
 */
using QuadaVel.ProPlusUpdater.Class;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Quobject.SocketIoClientDotNet.Client;
using System.Windows;

namespace QuadaVel.ProPlusUpdater.ViewModel
{
    public class CheckPageViewModel : ViewModelBase
    {
        private int _progressValue = 0;
        /// <summary>
        /// Starts on the connect-to-Wi-Fi prompt, the same text the disconnect handler restores.
        /// </summary>
        private string _tips = LanguageManage.GetDefines("Content_Tips_ConnectWifi");
        private string _errorTips = "";
        private Visibility _upgradeVisibility = Visibility.Collapsed;

        public CheckPageViewModel()
        {
            // 找到设备之前不能前进
            ViewModelLocator.Main.NextStepEnabled = false;

            DeviceManage.SocketClient.On(Socket.EVENT_CONNECT, () =>
            {
                // Runs CheckDevice at once if already on the UI thread, otherwise queues it on the
                // UI dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(CheckDevice);
            });
            DeviceManage.SocketClient.On(Socket.EVENT_DISCONNECT, () =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Tips = LanguageManage.GetDefines("Content_Tips_ConnectWifi");
                    ViewModelLocator.Main.NextStepEnabled = false;
                });
            });
            // These handlers attach to the shared UpgradeClient, so each new instance of this
            // class adds another pair.
            DeviceManage.UpgradeClient.UploadProgressChanged += (sender, e) =>
            {
                ProgressValue = e.ProgressPercentage;
            };
            DeviceManage.UpgradeClient.UploadDataCompleted += (sender, e) =>
            {
                // On failure only Back is re-enabled and the upgrade button stays visible for a
                // retry, while Next stays disabled from Upgrade_Execute.
                if (e.Error != null)
                {
                    ErrorTips = LanguageManage.GetDefines("Content_Upgrade_Failed");
                    ViewModelLocator.Main.BackStepEnabled = true;
                    return;
                }

                // 设备重启后 Socket 重新连接, 再检查一次
                Tips = LanguageManage.GetDefines("Content_Upgrade_Success");
                ViewModelLocator.Main.BackStepEnabled = true;
                ViewModelLocator.Main.NextStepEnabled = true;
                // Collapsing the button also clears ErrorTips through the UpgradeVisibility
                // setter.
                UpgradeVisibility = Visibility.Collapsed;
            };
        }

        /// <summary>
        /// Queries the device, then picks one of three states from Version and CompareVersion, and
        /// only the up-to-date branch sets CheckPageSuccess.
        /// </summary>
        private void CheckDevice()
        {
            DeviceManage.GetInfo();
            DeviceManage.GetMac();
            DeviceManage.GetSSID();
            ViewModelLocator.Main.MacAddress = DeviceManage.MacAddress;

            // An empty Version is handled like the disconnected state.
            if (DeviceManage.Version == "")
            {
                Tips = LanguageManage.GetDefines("Content_Tips_ConnectWifi");
                ViewModelLocator.Main.NextStepEnabled = false;
            }
            else if (DeviceManage.CompareVersion())
            {
                // An upgrade is offered, but Next is still enabled, so the user may skip it.
                Tips = LanguageManage.GetDefines("Content_Tips_NeedUpgrade");
                UpgradeVisibility = Visibility.Visible;
                ViewModelLocator.Main.NextStepEnabled = true;
            }
            else
            {
                Tips = LanguageManage.GetDefines("Content_Tips_DeviceReady");
                UpgradeVisibility = Visibility.Collapsed;
                ViewModelLocator.Main.CheckPageSuccess = true;
                ViewModelLocator.Main.NextStepEnabled = true;
            }
        }

        public string Tips
        {
            get { return _tips; }
            set
            {
                if (_tips != value)
                {
                    _tips = value;
                    RaisePropertyChanged("Tips");
                }
            }
        }

        public string ErrorTips
        {
            get { return _errorTips; }
            set
            {
                if (_errorTips != value)
                {
                    _errorTips = value;
                    RaisePropertyChanged("ErrorTips");
                }
            }
        }

        public Visibility UpgradeVisibility
        {
            get { return _upgradeVisibility; }
            set
            {
                if (_upgradeVisibility != value)
                {
                    // Any change in visibility, shown or hidden, wipes the previous error message.
                    ErrorTips = "";
                    _upgradeVisibility = value;
                    RaisePropertyChanged("UpgradeVisibility");
                }
            }
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                if (_progressValue != value)
                {
                    _progressValue = value;
                    RaisePropertyChanged("ProgressValue");
                }
            }
        }

        /// <summary>
        /// Locks both navigation buttons until UploadDataCompleted re-enables them, and clears old
        /// failure text so a retry starts clean.
        /// </summary>
        public void Upgrade_Execute()
        {
            ViewModelLocator.Main.BackStepEnabled = false;
            ViewModelLocator.Main.NextStepEnabled = false;
            ErrorTips = "";

            DeviceManage.UpgradeFirmware();
        }
    }
}

/*
 * Runs the device upgrade and reports it on the upgrade page. Upgrade_Execute locks navigation in
 * MainViewModel, checks and then sets the registry page's code through DeviceManage, and starts
 * the server upgrade. The constructor's handlers on DeviceManage.VHUpgradeClient feed upload
 * progress into ProgressValue. On completion they set the result tip and unlock navigation, and on
 * success they also hide the upgrade button so Next moves on.
 */
using QuadaVel.ProPlusUpdater.Class;
using GalaSoft.MvvmLight;
using System.Windows;

namespace QuadaVel.ProPlusUpdater.ViewModel
{
    public class UpgradePageViewModel : ViewModelBase
    {
        private int _progressValue = 0;
        private string _tips = LanguageManage.GetDefines("Content_Tips_ConnectWifi");
        private string _errorTips = "";
        private Visibility _upgradeVisibility = Visibility.Visible;

        

        public UpgradePageViewModel()
        {
            DeviceManage.VHUpgradeClient.UploadProgressChanged += (sender, e) =>
            {
                ProgressValue = e.ProgressPercentage;
            };
            DeviceManage.VHUpgradeClient.UploadDataCompleted += (sender, e) =>
            {
                ViewModelLocator.Main.NextStepEnabled = true;

                // A failed upload re-enables Back but keeps Next off and the upgrade button
                // visible, so the user must go Back, and returning here with Next runs the upgrade
                // again.
                if (e.Error != null)
                {
                    Tips = LanguageManage.GetDefines("Content_Upgrade_Failed");
                    ViewModelLocator.Main.BackStepEnabled = true;
                    ViewModelLocator.Main.NextStepEnabled = false;
                    return;
                }
                else
                {
                    DeviceManage.DisposeSocketIO();
                    Tips = LanguageManage.GetDefines("Content_Upgrade_Success");
                    ViewModelLocator.Main.BackStepEnabled = true;
                    ViewModelLocator.Main.NextStepEnabled = true;
                }

                // Hiding the upgrade button is what lets MainViewModel's Next advance past this
                // step; only the success path reaches this line.
                UpgradeVisibility = Visibility.Collapsed;
            }; 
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
                    // Any change of the button's visibility also clears the error tip.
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

        public void Upgrade_Execute()
        {
            // Both navigation buttons stay off until a failure return below or the upload
            // completion handler turns them back on.
            ViewModelLocator.Main.BackStepEnabled = false;
            ViewModelLocator.Main.NextStepEnabled = false;
            ErrorTips = "";

            // A code that fails the check frees only Back, so the user goes back to correct it; a
            // code that fails to be set frees Back and Next, so Next can try again.
            if (!DeviceManage.CheckVHRegistryCode(ViewModelLocator.RegistryPage.RegistryCode))
            {
                ErrorTips = LanguageManage.GetDefines("Content_CheckRegistryCode_Failed");
                ViewModelLocator.Main.BackStepEnabled = true;
                return;
            }
            if (!DeviceManage.SetVHRegistryCode(ViewModelLocator.RegistryPage.RegistryCode))
            {
                ErrorTips = LanguageManage.GetDefines("Content_SetRegistryCode_Failed");
                ViewModelLocator.Main.BackStepEnabled = true;
                ViewModelLocator.Main.NextStepEnabled = true;
                return;
            }

            DeviceManage.UpgradeVHServer();
        }
    }
}

/*
 * Drives the updater's wizard: UpgradeStep is the current page, and setting it picks the page path
 * in FramePage and whether Back is enabled. Back and Next don't always change the step; on some
 * steps they first hand control to that page's view model, reached through ViewModelLocator. They
 * step through the registry subpages, or start the check or upgrade action while that page's
 * upgrade button is visible. The page view models in turn set NextStepEnabled and BackStepEnabled
 * here to lock or free navigation while their work runs.
 */
using QuadaVel.ProPlusUpdater.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Windows;
using QuadaVel.ProPlusUpdater.Class;
using RestSharp;
using System.Windows.Input;
using Newtonsoft.Json;

namespace QuadaVel.ProPlusUpdater.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        public bool CheckPageSuccess 
        {
            get { return _checkPageSuccess; }
            set { _checkPageSuccess = value; }
        }
        public bool RegistryPageSuccess
        {
            get { return _registryPageSuccess; }
            set { _registryPageSuccess = value; }
        }

        public string MacAddress
        {
            get { return _macAddress; }
            set { _macAddress = value; }
        }

        public string RegistryCode
        {
            get { return _registryCode; }
            set { _registryCode = value; }
        }

        private bool _checkPageSuccess = false;
        private bool _registryPageSuccess = false;
        private string _macAddress = "";
        private string _registryCode = "";

        public MainViewModel()
        {
            BackStepCmd = new RelayCommand(BackStep_Execute);
            NextStepCmd = new RelayCommand(NextStep_Execute);
            RegistryNextStepCmd = new RelayCommand(RegistryNext_Execute);
        }

        private UpgradeStep _upgradeStep = UpgradeStep.Intro;
        public UpgradeStep UpgradeStep
        {
            get { return _upgradeStep; }
            set
            {
                if (_upgradeStep != value)
                {
                    // A step one past Summary or one before Intro is clamped to that end, so Next
                    // on Summary and Back on Intro leave the step where it is; larger jumps are
                    // stored as given.
                    if (value == UpgradeStep.Summary + 1)
                    {
                        _upgradeStep = UpgradeStep.Summary;
                    }
                    else if (value == UpgradeStep.Intro - 1)
                    {
                        _upgradeStep = UpgradeStep.Intro;
                    }
                    else
                    {
                        _upgradeStep = value;
                    }
                    // Back is enabled on every step except Intro; NextStep_Execute overrides this
                    // on Summary after the step is set.
                    BackStepEnabled = _upgradeStep != UpgradeStep.Intro;
                    // The step's integer value indexes the page array, so it has to stay within
                    // its five entries or this line throws.
                    FramePage = page[(int)_upgradeStep];
                    RaisePropertyChanged("UpgradeStep");
                }
            }
        }

        /// <summary>
        /// Page paths in step order: index n is the page shown for the step whose integer value is
        /// n.
        /// </summary>
        private string[] page = new string[]{
                    "View/IntroPage.xaml",
                    "View/CheckPage.xaml",
                    "View/RegistryPage.xaml",
                    "View/UpgradePage.xaml",
                    "View/SummaryPage.xaml",
                };

        private string _framePage = "View/IntroPage.xaml";
        public string FramePage
        {
            get { return _framePage; }
            set
            {
                if (_framePage != value)
                {
                    _framePage = value;
                    RaisePropertyChanged("FramePage");
                }
            }
        }

        private bool _backStepEnabled;
        public bool BackStepEnabled
        {
            get { return _backStepEnabled; }
            set
            {
                if (_backStepEnabled != value)
                {
                    _backStepEnabled = value;
                    RaisePropertyChanged("BackStepEnabled");
                }
            }
        }

        private bool _nextStepEnabled = true;
        public bool NextStepEnabled
        {
            get { return _nextStepEnabled; }
            set
            {
                if (_nextStepEnabled != value)
                {
                    _nextStepEnabled = value;
                    RaisePropertyChanged("NextStepEnabled");
                }
            }
        }

        private ButtonType _buttonVisibilityType = ButtonType.Next;
        public ButtonType ButtonVisibilityType
        {
            get { return _buttonVisibilityType; }
            set
            {
                if (_buttonVisibilityType != value)
                {
                    _buttonVisibilityType = value;
                    RaisePropertyChanged("ButtonVisibilityType");
                }
            }
        }

        public ICommand BackStepCmd { get; set; }
        private void BackStep_Execute()
        {
            // On the registry step, Back first walks the subpages back to MacCode and only then
            // leaves the step.
            if (UpgradeStep == UpgradeStep.Registry &&
                ViewModelLocator.RegistryPage.SubpageType != RegistrySubpageType.MacCode)
            {
                ViewModelLocator.RegistryPage.SubpageType--;
            }
            else
            {
                // Leaving a step re-enables Next, which the upgrade page turns off while it works
                // and after a failed upload.
                UpgradeStep--;
                NextStepEnabled = true;
            }
        }

        public ICommand NextStepCmd { get; set; }
        private void NextStep_Execute()
        {
            // 点击了前进按钮（检查升级页面）
            if (UpgradeStep == UpgradeStep.Check &&
                ViewModelLocator.CheckPage.UpgradeVisibility == Visibility.Visible)
            {
                // While the check page still shows its upgrade button, Next runs the check page's
                // action instead of moving on; the step only advances once that button is hidden.
                ViewModelLocator.CheckPage.Upgrade_Execute();
            }
            else if (UpgradeStep == UpgradeStep.Registry &&
                ViewModelLocator.RegistryPage.SubpageType != RegistrySubpageType.RegistryCode)
            {
                // Next walks the registry subpages forward until RegistryCode; the subpage setter
                // stops there.
                ViewModelLocator.RegistryPage.SubpageType++;
            }
            else if (UpgradeStep == UpgradeStep.Registry &&
                ViewModelLocator.RegistryPage.SubpageType == RegistrySubpageType.RegistryCode)
            {
                // On the last subpage the step only advances with a code present; a null or empty
                // code shows a localized error tip and the step stays put.
                if (String.IsNullOrEmpty(ViewModelLocator.RegistryPage.RegistryCode))
                {

                    ViewModelLocator.RegistryPage.ErrorTips =
                        LanguageManage.GetDefines("Content_RegistryCode_NotEmpty");
                }
                else
                {
                    UpgradeStep++;
                }
            }
            else if (UpgradeStep == UpgradeStep.Upgrade &&
                ViewModelLocator.UpgradePage.UpgradeVisibility == Visibility.Visible)
            {
                // Starts the upgrade; Next stays on this step until a successful upload hides the
                // upgrade page's button.
                ViewModelLocator.UpgradePage.Upgrade_Execute();
            }
            else
            {
                UpgradeStep++;
            }

            // 升级结束, 只有程序退出按钮
            if (UpgradeStep == UpgradeStep.Summary)
            {
                // Summary is the end: the buttons switch to Exit and Back is turned off,
                // overriding what the step setter just assigned.
                ButtonVisibilityType = ButtonType.Exit;
                BackStepEnabled = false;
            }
            
        }

        public ICommand RegistryNextStepCmd { get; set; }
        private void RegistryNext_Execute()
        {
            // Advances the registry subpage directly, without the code check Next applies; the
            // subpage setter clamps one step past RegistryCode.
            ViewModelLocator.RegistryPage.SubpageType++;
        }
    }
}

/*
 * Holds the registry page state: which subpage is shown, the error tip and the code the user
 * entered. MainViewModel moves SubpageType forward and back with ++ and --, and checks
 * RegistryCode before leaving the step. The upgrade page sends that code to the device.
 */
using QuadaVel.ProPlusUpdater.Model;
using GalaSoft.MvvmLight;

namespace QuadaVel.ProPlusUpdater.ViewModel
{
    public class RegistryPageViewModel : ViewModelBase
    {
        private RegistrySubpageType _subpageType = RegistrySubpageType.MacCode;
        public RegistrySubpageType SubpageType
        {
            get { return _subpageType; }
            set
            {
                if (_subpageType != value)
                {
                    // A value one past RegistryCode or one before MacCode is clamped to that end,
                    // so ++ and -- at the ends keep the subpage in range; the change is still
                    // raised even when the clamped value equals the current one.
                    if (value == RegistrySubpageType.RegistryCode + 1)
                    {
                        _subpageType = RegistrySubpageType.RegistryCode;
                    }
                    else if (value == RegistrySubpageType.MacCode - 1)
                    {
                        _subpageType = RegistrySubpageType.MacCode;
                    }
                    else
                    {
                        _subpageType = value;
                    }
                    RaisePropertyChanged("SubpageType");
                }
            }
        }

        private string _errorTips = "";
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

        private string _registryCode = "";
        public string RegistryCode
        {
            get { return _registryCode; }
            set
            {
                if (_registryCode != value)
                {
                    _registryCode = value;
                    RaisePropertyChanged("RegistryCode");
                }
            }
        }
    }
}

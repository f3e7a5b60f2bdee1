using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace QuadaVel.ProPlusUpdater.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // The static getters resolve through this provider, so they work only after one
            // instance of this class has been constructed.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Each registration gives one shared instance, so MainViewModel and the pages reach
            // the same objects through the static properties.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<CheckPageViewModel>();
            SimpleIoc.Default.Register<RegistryPageViewModel>();
            SimpleIoc.Default.Register<UpgradePageViewModel>();
        }

        /// <summary>
        /// Gets the Main property.
        /// </summary>
        public static MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        /// <summary>
        /// Gets the CheckPage property.
        /// </summary>
        public static CheckPageViewModel CheckPage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CheckPageViewModel>();
            }
        }

        /// <summary>
        /// Gets the RegistryPage property.
        /// </summary>
        public static RegistryPageViewModel RegistryPage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RegistryPageViewModel>();
            }
        }


        /// <summary>
        /// Gets the UpgradePage property.
        /// </summary>
        public static UpgradePageViewModel UpgradePage
        {
            get
            {
                return ServiceLocator.Current.GetInstance<UpgradePageViewModel>();
            }
        }



        public static void Cleanup()
        {
        }
    }
}

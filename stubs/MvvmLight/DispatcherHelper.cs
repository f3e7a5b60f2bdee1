// Stand-in for MVVM Light's GalaSoft.MvvmLight.Threading.DispatcherHelper (not served by NuGet here):
// runs an action on the UI thread that called Initialize.
using System;
using System.Windows.Threading;

namespace GalaSoft.MvvmLight.Threading
{
    public static class DispatcherHelper
    {
        private static Dispatcher _uiDispatcher;

        public static void Initialize()
        {
            _uiDispatcher = Dispatcher.CurrentDispatcher;
        }

        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (_uiDispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                _uiDispatcher.BeginInvoke(action);
            }
        }
    }
}

// Stand-in for MVVM Light's GalaSoft.MvvmLight.ViewModelBase (not served by NuGet here): only what the program calls.
using System.ComponentModel;

namespace GalaSoft.MvvmLight
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

using System;
using System.ComponentModel;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Base of every view model and of the example models: raises PropertyChanged.
    /// The event is not serialized, so models stay serializable.
    /// </summary>
    [Serializable]
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property. Public, so that containers can raise it
        /// for their items.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

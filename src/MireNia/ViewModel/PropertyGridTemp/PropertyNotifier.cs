using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Change notification shared by the property-grid row and its parts, so the grid's bindings
    /// follow what the code sets (values, enabled states, colours, labels).
    /// </summary>
    public abstract class PropertyNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores value and raises PropertyChanged, only when it differs from the stored one (for
        /// object fields the boxed values are compared with Equals). Handlers that set the same
        /// value again therefore end without raising a new change.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

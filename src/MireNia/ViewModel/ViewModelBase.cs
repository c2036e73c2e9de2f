using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MireNia.ViewModel
{
    /// <summary>
    /// Base of the add-in's view models: supplies the PropertyChanged event that bindings listen
    /// to and the helper that raises it.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property. Called from a property setter without an
        /// argument, CallerMemberName supplies the setter's property name.
        /// </summary>
        /// <param name="propertyName">name of the changed property</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

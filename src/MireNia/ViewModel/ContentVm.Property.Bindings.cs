/*
 * Bindable state for the device search view. Each setter stores a new value and raises
 * OnPropertyChanged only when the value differs. ShareAdressIndex also switches
 * IsDaliDeviceSearchEnabled, and IsSearchedDeviceChecked can turn on ButtonAddDaliDeviceEnabled,
 * which the add and selection commands otherwise set from hasOneDeviceCheck.
 */
namespace MireNia.ViewModel
{
    public partial class ContentVm
    {
        public bool NewInitChecked
        {
            get { return _newInitChecked; }
            set
            {
                if (_newInitChecked != value)
                {
                    _newInitChecked = value;
                    OnPropertyChanged(o => o.NewInitChecked);
                }
            }
        }

        public int ShareAdressIndex
        {
            get { return _shareAdressIndex; }
            set
            {
                if (_shareAdressIndex != value)
                {
                    _shareAdressIndex = value;
                    // Search is disabled only while the share-address control is visible and the
                    // index is negative, for example -1. Visibility is read only at this moment,
                    // so changing IsShareAddressVisibile later does not re-evaluate it.
                    if(IsShareAddressVisibile == System.Windows.Visibility.Visible && ShareAdressIndex < 0)
                    {
                        IsDaliDeviceSearchEnabled = false;
                    }
                    else
                    {
                        IsDaliDeviceSearchEnabled = true;
                    }
                    OnPropertyChanged(o => o.ShareAdressIndex);
                }
            }
        }

        public System.Windows.Visibility IsShareAddressVisibile
        {
            get { return _isShareAddressVisibile; }
            set
            {
                if (_isShareAddressVisibile != value)
                {
                    _isShareAddressVisibile = value;
                    OnPropertyChanged(o => o.IsShareAddressVisibile);
                }
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. DaliDeviceAddCommand reads it to choose
        /// between adding all checked devices and adding only the selected one.
        /// </summary>
        public bool IsSearchedDeviceMultiChecked { get; set; }

            public bool IsSearchedDeviceChecked
        {
            get { return _isSearchedDeviceChecked; }
            set
            {
                if (_isSearchedDeviceChecked != value)
                {
                    _isSearchedDeviceChecked = value;
                    // Checking enables Add, while unchecking leaves it as it is.
                    if (value) ButtonAddDaliDeviceEnabled = true;
                    OnPropertyChanged(o => o.IsSearchedDeviceChecked);
                }
            }
        }

        public bool ButtonAddDaliDeviceEnabled
        {
            get { return _buttonAddDaliDeviceEnabled; }
            set
            {
                if (_buttonAddDaliDeviceEnabled != value)
                {
                    _buttonAddDaliDeviceEnabled = value;
                    OnPropertyChanged(o => o.ButtonAddDaliDeviceEnabled);
                }
            }
        }
    }
}

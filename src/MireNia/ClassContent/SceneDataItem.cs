using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace MireNia.ClassContent
{
    /// <summary>
    /// A DALI scene, in two roles: a node of the scene tree (Num, Header and the devices in the
    /// scene, DaliDeviceItems), and one entry of a device's SceneItems holding that device's
    /// settings for the scene.
    /// </summary>
    public class SceneDataItem : INotifyPropertyChanged
    {
        #region Fields
        private string _header;
        private bool _isActive;
        private int _sceneValue;
        private bool _isTcEnabled;
        private int _sceneTcValue;
        private Color _sceneRgbValue;
        private int _sceneWValue;
        private int _sceneBlindValue;
        private int _sceneSlatValue;
        private string _userName;
        #endregion

        #region Tree node
        /// <summary>
        /// Scene number, 0-15.
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// Text of the node, containing the localised scene label.
        /// </summary>
        public string Header
        {
            get { return _header; }
            set { _header = value; OnPropertyChanged("Header"); }
        }

        /// <summary>
        /// Devices in the scene.
        /// </summary>
        public ObservableCollection<DaliDevice> DaliDeviceItems { get; } = new ObservableCollection<DaliDevice>();
        #endregion

        #region Device scene settings
        /// <summary>
        /// The device takes part in the scene.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; OnPropertyChanged("IsActive"); }
        }

        /// <summary>
        /// Level of the scene in percent (101 or 255: not set).
        /// </summary>
        public int SceneValue
        {
            get { return _sceneValue; }
            set { _sceneValue = value; OnPropertyChanged("SceneValue"); }
        }

        /// <summary>
        /// The scene sets a colour temperature.
        /// </summary>
        public bool IsTcEnabled
        {
            get { return _isTcEnabled; }
            set { _isTcEnabled = value; OnPropertyChanged("IsTcEnabled"); }
        }

        /// <summary>
        /// Colour temperature of the scene in kelvin.
        /// </summary>
        public int SceneTcValue
        {
            get { return _sceneTcValue; }
            set { _sceneTcValue = value; OnPropertyChanged("SceneTcValue"); }
        }

        /// <summary>
        /// RGB colour of the scene.
        /// </summary>
        public Color SceneRgbValue
        {
            get { return _sceneRgbValue; }
            set { _sceneRgbValue = value; OnPropertyChanged("SceneRgbValue"); }
        }

        /// <summary>
        /// White channel level of the scene (RGBW gear).
        /// </summary>
        public int SceneWValue
        {
            get { return _sceneWValue; }
            set { _sceneWValue = value; OnPropertyChanged("SceneWValue"); }
        }

        /// <summary>
        /// Blind position of the scene (sun-blind actuator channels).
        /// </summary>
        public int SceneBlindValue
        {
            get { return _sceneBlindValue; }
            set { _sceneBlindValue = value; OnPropertyChanged("SceneBlindValue"); }
        }

        /// <summary>
        /// Slat position of the scene (sun-blind actuator channels).
        /// </summary>
        public int SceneSlatValue
        {
            get { return _sceneSlatValue; }
            set { _sceneSlatValue = value; OnPropertyChanged("SceneSlatValue"); }
        }

        /// <summary>
        /// Name the user gave the scene.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged("UserName"); }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

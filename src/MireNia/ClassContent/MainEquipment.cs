using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Newtonsoft.Json;

namespace MireNia.ClassContent
{
    /// <summary>
    /// A main equipment of a project: a timer (MainEquipType 1) with its timer channels,
    /// holidays and special days, or a DALI gateway (2, 3 and 4 for the gateway generations, 5
    /// for the USB interface) with its DALI channels.
    /// </summary>
    public class MainEquipment : INotifyPropertyChanged
    {
        #region Fields
        private string _name = "";
        private string _description = "";
        private string _ip = "";
        private bool _isOnline;
        private bool _isVirtual;
        #endregion

        #region Properties
        [Browsable(false)]
        public int Id { get; set; }

        /// <summary>
        /// Id of the project the equipment belongs to.
        /// </summary>
        [Browsable(false)]
        public int ProjId { get; set; }

        /// <summary>
        /// 1 timer; 2, 3, 4 gateways; 5 USB interface.
        /// </summary>
        [Browsable(false)]
        public int MainEquipType { get; set; }

        /// <summary>
        /// Hardware version of a gateway ("1.1", "1.2", "2.0", "2.1", "2.2"); it decides how many
        /// devices a channel takes. Empty for the timer and the USB interface.
        /// </summary>
        [Browsable(false)]
        public string HwVersion { get; set; } = "";

        /// <summary>
        /// Firmware version text.
        /// </summary>
        [Browsable(false)]
        public string version { get; set; } = "";

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        /// <summary>
        /// Address of the gateway; saving a gateway file sets it to the ETS device's individual
        /// address.
        /// </summary>
        [Browsable(false)]
        public string Ip
        {
            get { return _ip; }
            set { _ip = value; OnPropertyChanged("Ip"); }
        }

        /// <summary>
        /// Hardware (MAC) id of the gateway.
        /// </summary>
        [Browsable(false)]
        public string Mac { get; set; } = "";

        /// <summary>
        /// Connected at present.
        /// </summary>
        [Browsable(false)]
        public bool IsOnline
        {
            get { return _isOnline; }
            set { _isOnline = value; OnPropertyChanged("IsOnline"); }
        }

        /// <summary>
        /// Planned only, with no real equipment behind it.
        /// </summary>
        [Browsable(false)]
        public bool IsVirtual
        {
            get { return _isVirtual; }
            set { _isVirtual = value; OnPropertyChanged("IsVirtual"); }
        }

        /// <summary>
        /// The gateway's data came from the Bluetooth app.
        /// </summary>
        [Browsable(false)]
        public bool IsFromBle { get; set; }

        /// <summary>
        /// A DALI gateway or the USB interface (types 2-5), which hold DALI channels.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public bool IsDaliEquip
        {
            get { return MainEquipType >= 2 && MainEquipType <= 5; }
        }

        /// <summary>
        /// Names the user gave the scenes of the gateway.
        /// </summary>
        [Browsable(false)]
        public string[] SavedSceneName { get; set; } = new string[0];

        /// <summary>
        /// DALI channels of a gateway.
        /// </summary>
        public ObservableCollection<DaliChannel> ItemDaliChannel { get; } = new ObservableCollection<DaliChannel>();

        /// <summary>
        /// Timer channels of a timer.
        /// </summary>
        public ObservableCollection<TimerChannel> ItemTimerChannel { get; } = new ObservableCollection<TimerChannel>();

        /// <summary>
        /// Holidays of a timer.
        /// </summary>
        public ObservableCollection<TimerHoliday> ItemTimerHoliday { get; } = new ObservableCollection<TimerHoliday>();

        /// <summary>
        /// Special days of a timer.
        /// </summary>
        public ObservableCollection<TimerSpecialDay> ItemTimerSpecialDay { get; } = new ObservableCollection<TimerSpecialDay>();

        /// <summary>
        /// The channels the project tree lists under the equipment: a gateway's DALI channels or
        /// a timer's timer channels.
        /// </summary>
        [JsonIgnore]
        public IEnumerable ItemChannels
        {
            get { return IsDaliEquip ? (IEnumerable)ItemDaliChannel : ItemTimerChannel; }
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

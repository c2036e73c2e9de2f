using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Newtonsoft.Json;

namespace MireNia.ClassContent
{
    /// <summary>
    /// One DALI line (bus) of a gateway. Its control gear sit in ItemCgDevice[0], which every
    /// channel has; its control devices in ItemCdDevice[0], which only channels of gateways
    /// that take control devices have.
    /// </summary>
    public class DaliChannel
    {
        #region Constructor
        /// <summary>
        /// A channel with its control-gear list and no control-device list. The JSON reader
        /// builds channels through this constructor too (parameters matched by name).
        /// </summary>
        public DaliChannel(byte id, int belongToMain, int belongToProject)
        {
            Id = id;
            BelongToMain = belongToMain;
            BelongToProject = belongToProject;
            ItemCgDevice = new ObservableCollection<CgDevice> { new CgDevice() };
            ItemCdDevice = new ObservableCollection<CdDevice>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Channel number, 0-based; the bus number of every command sent to the channel.
        /// </summary>
        [Browsable(false)]
        public byte Id { get; }

        /// <summary>
        /// Id of the gateway (MainEquipment) the channel belongs to.
        /// </summary>
        [Browsable(false)]
        public int BelongToMain { get; }

        /// <summary>
        /// Id of the project the channel belongs to.
        /// </summary>
        [Browsable(false)]
        public int BelongToProject { get; }

        /// <summary>
        /// Name of the channel, numbered from 1: "DALI 1", "DALI 2".
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            get { return string.Format("DALI {0}", Id + 1); }
        }

        /// <summary>
        /// Control-gear list; the constructor creates the one entry. The JSON reader replaces the
        /// list rather than adding to it, so a read channel has its saved entry at index 0.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public ObservableCollection<CgDevice> ItemCgDevice { get; private set; }

        /// <summary>
        /// Control-device lists; the gateway's setup adds them.
        /// </summary>
        public ObservableCollection<CdDevice> ItemCdDevice { get; }
        #endregion
    }

    /// <summary>
    /// Device list of a channel. A device added to ItemDaliDevice remembers the list, so that
    /// DaliDevice.Remove can take it out again.
    /// </summary>
    public abstract class DaliDeviceGroup
    {
        #region Constructor
        protected DaliDeviceGroup()
        {
            ItemDaliDevice = new ObservableCollection<DaliDevice>();
            ItemDaliDevice.CollectionChanged += ItemDaliDevice_CollectionChanged;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The devices of the list.
        /// </summary>
        public ObservableCollection<DaliDevice> ItemDaliDevice { get; }
        #endregion

        #region Methods
        private void ItemDaliDevice_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (DaliDevice device in e.OldItems)
                {
                    if (device.OwnerList == ItemDaliDevice)
                    {
                        device.OwnerList = null;
                    }
                }
            }
            if (e.NewItems != null)
            {
                foreach (DaliDevice device in e.NewItems)
                {
                    device.OwnerList = ItemDaliDevice;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// The control gear (CG) of a channel.
    /// </summary>
    public class CgDevice : DaliDeviceGroup
    {
    }

    /// <summary>
    /// The control devices (CD) of a channel.
    /// </summary>
    public class CdDevice : DaliDeviceGroup
    {
    }
}

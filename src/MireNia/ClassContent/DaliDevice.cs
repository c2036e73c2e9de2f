using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO.DaliInfo;
using MireNia.ClassContent;
using Newtonsoft.Json;

/// <summary>
/// One DALI device of a gateway channel: a control gear (CG, device types below 100) or a
/// control device (CD, 100 and up), or one channel of a multi-channel device (500 push-button
/// channel, 501 sun-blind channel). Setting device_type loads the device's parameters from the
/// parameter table at their defaults.
/// <para>
/// The gateway file holds the device as JSON (ContentVm.GatewayToJson/JsonToGateway): the
/// identity, address, ownership, version and serial fields, the parameter values as the
/// "parameters" text and the emergency-light state. What is built from those again on loading
/// (the parameter dictionaries, scenes, channels, kind flags and view state) is not written.
/// </para>
/// </summary>
public class DaliDevice : INotifyPropertyChanged
{
    #region Constants
    /// <summary>
    /// Number of DALI scenes, and so of SceneItems.
    /// </summary>
    private const int SceneCount = 16;

    /// <summary>
    /// Device type of a channel of a sun-blind actuator.
    /// </summary>
    private const int SbaChannelType = 501;

    /// <summary>
    /// Sun-blind actuator (four channels, see DEV_BEG_SBA_INFO).
    /// </summary>
    private const int SbaType = 25;

    /// <summary>
    /// Push-button and input devices with the number of their inputs: PBM-DALILINK-4W-BLE 24,
    /// PBM-DALI-LINK-4W 102, IM4 132, PB2/4/6/8 133-136, PB2/4/6/8 BMS 123-126, PBM-4W BMS 140.
    /// </summary>
    private static readonly Dictionary<int, int> PbChannels = new Dictionary<int, int>
    {
        { 24, 4 }, { 102, 4 }, { 132, 4 },
        { 133, 2 }, { 134, 4 }, { 135, 6 }, { 136, 8 },
        { 123, 2 }, { 124, 4 }, { 125, 6 }, { 126, 8 },
        { 140, 4 },
    };

    /// <summary>
    /// Short address of a device that has none (not yet addressed, or address deleted).
    /// </summary>
    private const int NoAddress = 255;
    #endregion

    #region Fields
    private int _id;
    private string _name;
    private string _displayName;
    private int _shortAddress = NoAddress;
    private int _deviceType;
    private string _version = "0.0";
    private string _location = "";
    private int _deviceNumber;
    private byte _belongtoCh;
    private bool _isVirtual;
    private bool _isExisting;
    private bool _isChecked;
    private bool _deviceNumEnabled;
    private ObservableCollection<string> _deviceNumItems = new ObservableCollection<string>();
    private string _groupStr = "";
    private string _sceneStr = "";

    /// <summary>
    /// The channel list (CgDevice/CdDevice.ItemDaliDevice) the device was last added to; Remove
    /// takes it out of that list.
    /// </summary>
    internal ObservableCollection<DaliDevice> OwnerList;
    #endregion

    #region Constructor
    /// <summary>
    /// A new device has no short address (255), version "0.0", one SceneItems entry per DALI
    /// scene and an empty emergency-light state.
    /// </summary>
    public DaliDevice()
    {
        for (int i = 0; i < SceneCount; i++)
        {
            SceneItems.Add(new SceneDataItem { Num = i });
        }
    }
    #endregion

    #region Identity and address
    /// <summary>
    /// Number of the device in the gateway (ContentVm.DeviceList key). Channels of a
    /// multi-channel device share the id of their device.
    /// </summary>
    public int id
    {
        get { return _id; }
        set { _id = value; OnPropertyChanged("id"); }
    }

    /// <summary>
    /// Product name. Until one is set, the name of the device type: the localised type name for
    /// the control gear types the add menu creates, otherwise the DALI device-type name.
    /// </summary>
    public string Name
    {
        get { return _name ?? TypeName(_deviceType); }
        set
        {
            _name = value;
            OnPropertyChanged("Name");
            OnDisplayChanged();
        }
    }

    /// <summary>
    /// Name shown for the device: "Name (A5)" with its short address, "(?)" without one. A set
    /// text (as the channels of a multi-channel device get) replaces it.
    /// </summary>
    [JsonIgnore]
    public string DisplayName
    {
        get
        {
            return _displayName ?? string.Format("{0} ({1})", Name,
                       _shortAddress >= 0 && _shortAddress < 64 ? "A" + _shortAddress : "?");
        }
        set
        {
            _displayName = value;
            OnDisplayChanged();
        }
    }

    /// <summary>
    /// Text of the device in the device, group, scene and device-number trees: the display name,
    /// followed by the location when one is set.
    /// </summary>
    [JsonIgnore]
    public string description
    {
        get { return string.IsNullOrEmpty(_location) ? DisplayName : DisplayName + " - " + _location; }
    }

    /// <summary>
    /// DALI short address 0-63; 255 when the device has none.
    /// </summary>
    public int short_address
    {
        get { return _shortAddress; }
        set
        {
            _shortAddress = value;
            OnPropertyChanged("short_address");
            OnDisplayChanged();
        }
    }

    /// <summary>
    /// Device type code (see System.IO.DaliInfo.daliDev). Setting it loads the parameters of
    /// that type from the parameter table again, at their defaults, into Paras and ParasBackUp.
    /// </summary>
    public int device_type
    {
        get { return _deviceType; }
        set
        {
            _deviceType = value;
            LoadParameters();
            OnPropertyChanged("device_type");
            if (_name == null)
            {
                OnPropertyChanged("Name");
            }
            OnDisplayChanged();
        }
    }

    public int part_number { get; set; }

    public int DevMajorVersion { get; set; }

    public int DevMinorVersion { get; set; }

    /// <summary>
    /// Firmware version text; "0.0" while unknown.
    /// </summary>
    public string version
    {
        get { return _version; }
        set { _version = value; OnPropertyChanged("version"); }
    }

    public uint DevSerialNum0 { get; set; }

    public uint DevSerialNum1 { get; set; }

    /// <summary>
    /// Random address (high, middle, low byte) the device answered with when it was found.
    /// </summary>
    public byte randomH { get; set; }

    public byte randomM { get; set; }

    public byte randomL { get; set; }

    /// <summary>
    /// Feature bits of the device (emergency features, colour type bits 1 and 5-7, ...).
    /// </summary>
    public byte feature { get; set; }

    /// <summary>
    /// Where the device is installed, as the user typed it.
    /// </summary>
    public string location
    {
        get { return _location; }
        set
        {
            _location = value;
            OnPropertyChanged("location");
            OnPropertyChanged("description");
        }
    }

    /// <summary>
    /// Device number, one-based; 0 when none is assigned.
    /// </summary>
    public int device_number
    {
        get { return _deviceNumber; }
        set { _deviceNumber = value; OnPropertyChanged("device_number"); }
    }

    /// <summary>
    /// Instance type text of a control device; empty when unknown.
    /// </summary>
    public string instanceType { get; set; } = "";
    #endregion

    #region Ownership
    /// <summary>
    /// Bus (gateway channel) the device is on.
    /// </summary>
    public byte belongto_ch
    {
        get { return _belongtoCh; }
        set { _belongtoCh = value; OnPropertyChanged("belongto_ch"); }
    }

    public int belongto_mainEquip { get; set; }

    public int belongto_project { get; set; }

    public int belongto_room { get; set; }

    public string belongto_blue { get; set; } = "";
    #endregion

    #region State
    /// <summary>
    /// Planned in the project but not found on the bus.
    /// </summary>
    public bool isVirtual
    {
        get { return _isVirtual; }
        set { _isVirtual = value; OnPropertyChanged("isVirtual"); }
    }

    /// <summary>
    /// Found on the bus and taken into the project.
    /// </summary>
    public bool isExisting
    {
        get { return _isExisting; }
        set { _isExisting = value; OnPropertyChanged("isExisting"); }
    }

    /// <summary>
    /// The device answers vendor (BEG) commands as control gear; passed as isCgBeg to
    /// ModDaliCommand.Read and Write.
    /// </summary>
    public bool isNewCg { get; set; }

    /// <summary>
    /// The device answers vendor (BEG) commands as control device.
    /// </summary>
    public bool isNewCd { get; set; }

    /// <summary>
    /// Parameter values as text, the form the gateway and project files hold them in.
    /// </summary>
    public string parameters { get; set; }

    /// <summary>
    /// Emergency-light state read from the device (mode, status, failure, times).
    /// </summary>
    public DEV_CG_EMLIGHT_INFO CgEmLightInfo { get; set; } = new DEV_CG_EMLIGHT_INFO();

    /// <summary>
    /// Summary of the groups the device is in, built by ContentVm.GenerateGroupStr.
    /// </summary>
    public string group_str
    {
        get { return _groupStr; }
        set { _groupStr = value; OnPropertyChanged("group_str"); }
    }

    /// <summary>
    /// Summary of the scenes the device takes part in, built by ContentVm.GenerateSceneStr.
    /// </summary>
    public string scene_str
    {
        get { return _sceneStr; }
        set { _sceneStr = value; OnPropertyChanged("scene_str"); }
    }

    /// <summary>
    /// A parameter was edited since the parameters were last loaded or written.
    /// </summary>
    [JsonIgnore]
    public bool hasParaChanged { get; set; }

    /// <summary>
    /// Minimum level the light's parameters allow; kept by the availability rules.
    /// </summary>
    [JsonIgnore]
    public int MinLev { get; set; }

    /// <summary>
    /// Maximum level the light's parameters allow; kept by the availability rules.
    /// </summary>
    [JsonIgnore]
    public int MaxLev { get; set; } = 100;

    /// <summary>
    /// Coolest colour temperature (K) the light's parameters allow.
    /// </summary>
    [JsonIgnore]
    public int TcMax { get; set; } = 6535;

    /// <summary>
    /// Warmest colour temperature (K) the light's parameters allow.
    /// </summary>
    [JsonIgnore]
    public int TcMin { get; set; } = 2700;
    #endregion

    #region Parameters and scenes
    /// <summary>
    /// Current parameters, keyed by SectionName followed by Name.
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, Parameter> Paras { get; set; } = new Dictionary<string, Parameter>();

    /// <summary>
    /// The parameters as last written to the device, same keys as Paras; a value that differs
    /// from its backup has not been written yet.
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, Parameter> ParasBackUp { get; set; } = new Dictionary<string, Parameter>();

    /// <summary>
    /// The device's settings of the 16 scenes, indexed by scene number.
    /// </summary>
    [JsonIgnore]
    public List<SceneDataItem> SceneItems { get; set; } = new List<SceneDataItem>();

    /// <summary>
    /// One device per input (push button) or channel (sun-blind actuator), built by
    /// ContentVm.AddMultiChannelDevice.
    /// </summary>
    [JsonIgnore]
    public ObservableCollection<DaliDevice> ItemMultiChannelDevice { get; set; } = new ObservableCollection<DaliDevice>();
    #endregion

    #region Device kind
    /// <summary>
    /// Control gear: types below 100 and the sun-blind actuator channels; addressed with the CG
    /// command set.
    /// </summary>
    [JsonIgnore]
    public bool IsCgDevice
    {
        get { return _deviceType < 100 || _deviceType == SbaChannelType; }
    }

    /// <summary>
    /// Lamp control gear: the IEC 62386 device types 0-10 (fluorescent, emergency, ..., LED,
    /// switch, colour).
    /// </summary>
    [JsonIgnore]
    public bool IsLight
    {
        get { return _deviceType >= 0 && _deviceType <= 10; }
    }

    /// <summary>
    /// Colour control gear (device type 8).
    /// </summary>
    [JsonIgnore]
    public bool IsColorControl
    {
        get { return _deviceType == (int)daliDev.ColorfulControl; }
    }

    /// <summary>
    /// Push-button or input device with one channel device per input.
    /// </summary>
    [JsonIgnore]
    public bool IsPb
    {
        get { return PbChannels.ContainsKey(_deviceType); }
    }

    /// <summary>
    /// Sun-blind actuator with one channel device per channel.
    /// </summary>
    [JsonIgnore]
    public bool IsSba
    {
        get { return _deviceType == SbaType; }
    }

    /// <summary>
    /// Number of channel devices of a push-button device or sun-blind actuator; 0 for others.
    /// </summary>
    [JsonIgnore]
    public int channelNum
    {
        get
        {
            int channels;
            if (PbChannels.TryGetValue(_deviceType, out channels))
            {
                return channels;
            }
            return IsSba ? 4 : 0;
        }
    }
    #endregion

    #region View state
    /// <summary>
    /// Ticked in a device list.
    /// </summary>
    [JsonIgnore]
    public bool IsChecked
    {
        get { return _isChecked; }
        set { _isChecked = value; OnPropertyChanged("IsChecked"); }
    }

    /// <summary>
    /// The device number can be chosen for this device.
    /// </summary>
    [JsonIgnore]
    public bool DeviceNumEnabled
    {
        get { return _deviceNumEnabled; }
        set { _deviceNumEnabled = value; OnPropertyChanged("DeviceNumEnabled"); }
    }

    /// <summary>
    /// Device numbers the device can take ("?", "D0", ...), offered in the device-number box.
    /// </summary>
    [JsonIgnore]
    public ObservableCollection<string> DeviceNumItems
    {
        get { return _deviceNumItems; }
        set { _deviceNumItems = value; OnPropertyChanged("DeviceNumItems"); }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Takes the device out of the channel list it was added to (after its short address was
    /// deleted on the bus). A device in no channel list is left as it is.
    /// </summary>
    public void Remove()
    {
        ObservableCollection<DaliDevice> owner = OwnerList;
        if (owner != null)
        {
            owner.Remove(this);
            OwnerList = null;
        }
    }

    /// <summary>
    /// Fills Paras and ParasBackUp with the parameter-table rows of this device type
    /// (device_category_id = device_type), ordered by id, each at its default value. A later row
    /// with the same section and name replaces the earlier one. Without a loaded table both stay
    /// empty.
    /// </summary>
    private void LoadParameters()
    {
        Dictionary<string, Parameter> paras = new Dictionary<string, Parameter>();
        Dictionary<string, Parameter> backUp = new Dictionary<string, Parameter>();
        DataTable table = MireNia.ViewModel.ContentVm.DataTableParameter;
        if (table != null && table.Columns.Contains("device_category_id"))
        {
            string sort = table.Columns.Contains("id") ? "id" : "";
            DataRow[] rows = table.Select(string.Format("device_category_id = '{0}'", _deviceType), sort);
            foreach (DataRow row in rows)
            {
                Parameter parameter = new Parameter(row);
                parameter.Value = (uint)parameter.DefaultValue;
                paras[parameter.SectionName + parameter.Name] = parameter;

                Parameter written = new Parameter(row);
                written.Value = (uint)written.DefaultValue;
                backUp[written.SectionName + written.Name] = written;
            }
        }
        Paras = paras;
        ParasBackUp = backUp;
    }

    /// <summary>
    /// Name of a device type: the localised name for the control gear types the add menu
    /// creates, the daliDev name for other known types.
    /// </summary>
    private static string TypeName(int deviceType)
    {
        switch (deviceType)
        {
            case 0:
                return LanguageSwitch.XmlLangDictionary.Get("LNG_FLUORESCENT_LAMP", "Fluorescent Lamp");
            case 1:
                return LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_EMLIGHT_BRANELIX", "Emergency Light");
            case 6:
                return LanguageSwitch.XmlLangDictionary.Get("LNG_LED_MODULE", "LED Module");
            case 7:
                return LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_SWITCH(BRANELIX)", "Switch");
            case 8:
                return LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_COLOR_CONTROL", "Colour Control");
        }
        if (Enum.IsDefined(typeof(daliDev), deviceType))
        {
            return ((daliDev)deviceType).ToString();
        }
        return "DALI " + deviceType;
    }

    private void OnDisplayChanged()
    {
        OnPropertyChanged("DisplayName");
        OnPropertyChanged("description");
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

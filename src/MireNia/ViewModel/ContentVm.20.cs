using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.DaliClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AcceptanceTest;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Dialogs;
using Knx.Ets.Sdk.Network;
using MireNia.ClassContent;
using MireNia.Properties;
using MireNia.View;

namespace MireNia.ViewModel
{
    /// <summary>
    /// The connection to the gateway, device search, identify, replace and group identify.
    /// </summary>
    public partial class ContentVm
    {
        #region Fields

        /// <summary>
        /// How long a search waits for the gateway to report the end of its addressing.
        /// </summary>
        private static readonly TimeSpan SearchTimeout = TimeSpan.FromMinutes(2);

        /// <summary>
        /// How long a device or group keeps identifying unless it is stopped before.
        /// </summary>
        private static readonly TimeSpan IdentifyTimeout = TimeSpan.FromMinutes(3);

        private ICommand _startDaliDeviceSearchCommand;
        private ICommand _replaceSelectedDeviceCommand;
        private ICommand _groupIdentifyCommand;
        private ICommand _stopGroupIdentifyCommand;

        /// <summary>
        /// The channel the search window shows and takes the devices into, and the channel of the
        /// running or last search.
        /// </summary>
        private DaliChannel _searchViewChannel;
        private DaliChannel _searchChannel;

        /// <summary>
        /// Completed with true when the gateway reports the end of the addressing, with false when
        /// the search is stopped.
        /// </summary>
        private TaskCompletionSource<bool> _searchEnd;
        private DaliAddressingFinishInfo _addressingEnd;

        /// <summary>
        /// Every device the running or last search reported, found in the project or not.
        /// </summary>
        private readonly List<DaliDevice> _reportedDevices = new List<DaliDevice>();

        /// <summary>
        /// Numbers the found devices, so the found list tells them apart until they are added.
        /// </summary>
        private int _foundDeviceCount;

        /// <summary>
        /// The device identifying, null when none is.
        /// </summary>
        private DaliDevice _identifyDevice;
        private CancellationTokenSource _deviceIdentifyCancellationTokenSource;
        private CancellationTokenSource _deviceIdentifyTimeoutTimer;

        private bool _isReplaceViewShown;
        private CancellationTokenSource _replaceCancellationTokenSource;
        private DaliDevice _selectedLostDevice;
        private DaliDevice _selectedNewDevice;

        #endregion

        #region Connection

        /// <summary>
        /// Connects to the gateway through ETS when there is no usable connection, and answers
        /// whether there is one. A connection made elsewhere (the short-address menu) is taken
        /// over: the frame handler is subscribed once, and Connect and Disconnect follow.
        /// </summary>
        private async Task<bool> CheckAndCreatConnection()
        {
            if (AcceptanceBase.GetDaliCommStatus(Comm.ConnectedComm) != "Ok")
            {
                DaliClient daliClient = await Task.Run(() => CreateEtsConnection());
                if (daliClient == null)
                {
                    MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_DEVICE_DISCONNECT"));
                    return false;
                }
                if (Comm.ConnectedComm != null)
                {
                    Comm.ConnectedComm.Transport.MessageReceived -= HandleFrameReceived;
                    AcceptanceBase.DestroyDaliComm(Comm.ConnectedComm);
                }
                Comm.ConnectedComm = daliClient;
            }
            Comm.ConnectedComm.Transport.MessageReceived -= HandleFrameReceived;
            Comm.ConnectedComm.Transport.MessageReceived += HandleFrameReceived;
            ConnectEnabled = false;
            DisconnectEnabled = true;
            return true;
        }

        /// <summary>
        /// Opens a device management to the gateway's individual address, asks for the device key
        /// when the device needs one, and builds the DALI connection over it. Runs off the UI
        /// thread; returns null when there is no full access (and when not hosted by ETS).
        /// </summary>
        private DaliClient CreateEtsConnection()
        {
            if (!Settings.Default.IsDca || etsProject == null || etsDevice == null || !etsDevice.IndividualAddress.HasValue)
                return null;
            DeviceManagement deviceManagement = null;
            try
            {
                deviceManagement = (etsProject as DomObject).Root.CreateDeviceManagement(etsDevice.IndividualAddress.Value, uint.MaxValue, false);
                deviceManagement.Connect();
                if (deviceManagement.AccessLevel != 0)
                {
                    // The key dialog opens on the UI thread; this worker waits for it. A cancelled
                    // dialog tries key 0, and the access level decides.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        BcuKeyDialog dialog = new BcuKeyDialog();
                        bool? result = dialog.ShowDialog();
                        uint key = 0;
                        if (result.HasValue && result.Value)
                        {
                            key = dialog.BcuKey;
                        }
                        deviceManagement.TryChangeAuthorization(key, 0xff);
                    }));
                }
                DaliClient daliClient = deviceManagement.AccessLevel == 0 ? AcceptanceBase.CreateDaliEtsComm(deviceManagement) : null;
                if (daliClient == null)
                {
                    deviceManagement.Dispose();
                }
                return daliClient;
            }
            catch (Exception ex)
            {
                deviceManagement?.Dispose();
                WriteLog.WritingLog("CreateEtsConnection", ex.Message);
                return null;
            }
        }

        #endregion

        #region Search

        /// <summary>
        /// Starts the gateway's addressing on the selected channel (with new initialisation when
        /// NewInitChecked, never from the replace window) and lists the devices it reports that
        /// are not in the project yet.
        /// </summary>
        public ICommand StartDaliDeviceSearchCommand
        {
            get
            {
                return _startDaliDeviceSearchCommand ?? (_startDaliDeviceSearchCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        await SearchDaliDevices();
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog("StartDaliDeviceSearchCommand", ex.Message);
                    }
                }));
            }
        }

        private async Task SearchDaliDevices()
        {
            if (IsSearching || selectDaliChannel == null)
                return;
            IsDaliDeviceSearchEnabled = false;
            ProgressIndeterminate = true;
            try
            {
                if (!await CheckAndCreatConnection())
                    return;
                await SearchViewStopIdentify();
                _searchChannel = selectDaliChannel;
                byte busNo = _searchChannel.Id;
                bool newInit = NewInitChecked && !_isReplaceViewShown;
                if (newInit)
                {
                    // New initialisation deletes every short address on the bus, so the project's
                    // devices of the channel (and those added in the search window) are planned
                    // entries again, to be bound anew.
                    foreach (DaliDevice device in ChannelDevices(_searchChannel).Concat(ItemTreeDaliDevices).Distinct().Where(d => !d.isVirtual).ToList())
                    {
                        device.isExisting = false;
                        device.isVirtual = true;
                        device.short_address = 255;
                        device.version = "0.0";
                        device.DevSerialNum0 = 0;
                        device.DevSerialNum1 = 0;
                        bindedDeviceList.Remove(device.id);
                    }
                }
                ItemSearchedDaliDevices.Clear();
                _reportedDevices.Clear();
                daliDeviceDiscover = null;
                ButtonAddDaliDeviceEnabled = false;
                ButtonBindingEnabled = false;

                _searchEnd = new TaskCompletionSource<bool>();
                Task<bool> end = _searchEnd.Task;
                IsSearching = true;
                DaliClient daliClient = Comm.ConnectedComm;
                await Task.Run(() => daliClient.WriteToControl(busNo,
                    newInit ? ControlCmd.Start_Address_New_Init : ControlCmd.Start_Address_Without_New_Init));
                if (await Task.WhenAny(end, Task.Delay(SearchTimeout)) != end)
                {
                    StopDaliDeviceSearch();
                    MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_ERROR", "Error") + ": " + DaliAddressingFinishInfo.Addressing_Finish_Unknown);
                }
                else if (end.Result && _addressingEnd != DaliAddressingFinishInfo.Addressing_Finish_Normal)
                {
                    MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_ERROR", "Error") + ": " + _addressingEnd);
                }
                if (_isReplaceViewShown)
                {
                    FillReplaceLists();
                }
            }
            finally
            {
                IsSearching = false;
                IsDaliDeviceSearchEnabled = true;
                ProgressIndeterminate = false;
            }
        }

        /// <summary>
        /// Ends a running search: the gateway is told to stop addressing.
        /// </summary>
        private void StopDaliDeviceSearch()
        {
            if (!IsSearching)
                return;
            IsSearching = false;
            _searchEnd?.TrySetResult(false);
            DaliClient daliClient = Comm.ConnectedComm;
            byte busNo = _searchChannel.Id;
            Task.Run(() => daliClient?.WriteToControl(busNo, ControlCmd.Address_Stop));
        }

        /// <summary>
        /// The gateway's result for one device it found (HandleFrameReceived, data type 2):
        /// b0 its short address, bit 7 set for a control device; b1 its device type (a control
        /// device's vendor type, 100 less than the add-in's); b2-b4 its random address; b5, b6
        /// its firmware version; b7 its features. A device not in the project goes to the found
        /// list.
        /// </summary>
        private void DaliAddressingBaseInfoReceived(byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6, byte b7)
        {
            UIAction.DoBeginInvoke(() =>
            {
                if (!IsSearching)
                    return;
                bool isCd = (b0 & 0x80) != 0;
                DaliDevice device = new DaliDevice
                {
                    id = ++_foundDeviceCount,
                    device_type = isCd ? 100 + b1 : b1,
                    short_address = b0 & 0x3F,
                    randomH = b2,
                    randomM = b3,
                    randomL = b4,
                    DevMajorVersion = b5,
                    DevMinorVersion = b6,
                    version = string.Format("{0}.{1}", b5, b6),
                    feature = b7,
                    belongto_ch = _searchChannel.Id,
                    belongto_mainEquip = selectMainEquipItem?.Id ?? 0,
                    belongto_project = selectProjItem?.Id ?? 0,
                    isExisting = true,
                    isVirtual = false
                };
                _reportedDevices.Add(device);
                if (!ChannelDevices(_searchChannel).Concat(ItemTreeDaliDevices).Any(d => IsSameDevice(d, device)))
                {
                    ItemSearchedDaliDevices.Add(device);
                }
            });
        }

        /// <summary>
        /// The gateway's additional result for a device (data type 11): b0 its address as in the
        /// result; b1-b6 its GTIN, whose last three bytes give the article number as
        /// DaliInfoReadArticleNum reads it; b7 unused.
        /// </summary>
        private void DaliAddressingAdditionalInfoReceived(byte b0, byte b1, byte b2, byte b3, byte b4, byte b5, byte b6, byte b7)
        {
            UIAction.DoBeginInvoke(() =>
            {
                if (!IsSearching)
                    return;
                bool isCd = (b0 & 0x80) != 0;
                DaliDevice device = _reportedDevices.LastOrDefault(d => d.IsCgDevice != isCd && d.short_address == (b0 & 0x3F));
                if (device == null)
                    return;
                int articleNum = b6 | (b5 << 8) | (b4 << 16);
                device.part_number = articleNum > 99999 ? (articleNum - 5745728) / 10 : articleNum;
            });
        }

        /// <summary>
        /// The gateway's end of the addressing (data type 15): b0 how it ended
        /// (DaliAddressingFinishInfo); b1, b2 the gear and devices found; b3, b4 those of them it
        /// gave a short address.
        /// </summary>
        private void DaliAddressingAdditionalInfo2Received(byte b0, byte b1, byte b2, byte b3, byte b4)
        {
            UIAction.DoBeginInvoke(() =>
            {
                if (!IsSearching)
                    return;
                _addressingEnd = (DaliAddressingFinishInfo)b0;
                IsSearching = false;
                _searchEnd?.TrySetResult(true);
            });
        }

        /// <summary>
        /// The identification number of a device the search reported. The gateway sends a control
        /// device's address plus 64, which HandleFrameReceived brings down by 63, so it arrives
        /// here one above the short address; the serial follows the device's result, so the last
        /// reported device with the address is the one.
        /// </summary>
        private void DaliAddressingSerialNumReceived(byte address, byte[] serialNo)
        {
            UIAction.DoBeginInvoke(() =>
            {
                if (!IsSearching)
                    return;
                DaliDevice device = _reportedDevices.LastOrDefault(d => d.IsCgDevice ? d.short_address == address : d.short_address + 1 == address);
                if (device == null)
                    return;
                device.DevSerialNum0 = (uint)((serialNo[0] << 24) | (serialNo[1] << 16) | (serialNo[2] << 8) | serialNo[3]);
                device.DevSerialNum1 = (uint)((serialNo[4] << 24) | (serialNo[5] << 16) | (serialNo[6] << 8) | serialNo[7]);
            });
        }

        /// <summary>
        /// The search window opened: it shows the selected channel's devices beside an empty
        /// found list.
        /// </summary>
        public void SearchViewLoaded()
        {
            _searchViewChannel = selectDaliChannel;
            ItemSearchedDaliDevices.Clear();
            ItemTreeDaliDevices.Clear();
            bindedDeviceList.Clear();
            daliDeviceIsBind = null;
            daliDeviceDiscover = null;
            isDeviceDiscoverSelected = true;
            ButtonAddDaliDeviceEnabled = false;
            ButtonBindingEnabled = false;
            ButtonUnBindingEnabled = false;
            HasDeviceNumChanged = false;
            if (_searchViewChannel != null)
            {
                foreach (DaliDevice device in ChannelDevices(_searchViewChannel))
                {
                    ItemTreeDaliDevices.Add(device);
                }
            }
        }

        /// <summary>
        /// The search window closed: the search and identify stop, and the devices added and bound
        /// there become the channel's. A bound device takes its planned entry's place; an added one
        /// joins the channel's gear or device list, with a new id when its id is taken.
        /// </summary>
        public void SearchViewClosed()
        {
            StopDaliDeviceSearch();
            // Not waited for: the stop messages go out while the devices are taken over.
            _ = SearchViewStopIdentify();
            WaitVisibility = Visibility.Collapsed;
            DaliChannel channel = _searchViewChannel;
            if (channel == null)
                return;
            bool changed = false;
            foreach (DaliDevice device in ItemTreeDaliDevices.ToList())
            {
                DaliDevice known;
                DeviceList.TryGetValue(device.id, out known);
                if (known == device)
                    continue;
                if (known != null && bindedDeviceList.Contains(device.id) && known.OwnerList != null)
                {
                    ObservableCollection<DaliDevice> owner = known.OwnerList;
                    owner[owner.IndexOf(known)] = device;
                }
                else
                {
                    ObservableCollection<DaliDevice> list = device.IsCgDevice ? channel.ItemCgDevice[0].ItemDaliDevice
                        : channel.ItemCdDevice.Count > 0 ? channel.ItemCdDevice[0].ItemDaliDevice : null;
                    // A gateway whose channels take no control devices gets none.
                    if (list == null)
                        continue;
                    if (known != null)
                    {
                        device.id = GetId();
                    }
                    list.Add(device);
                }
                device.belongto_ch = channel.Id;
                AddMultiChannelDevice(device);
                DeviceList[device.id] = device;
                changed = true;
            }
            // The device tree shows the channel again, with what the search added and bound.
            SortDaliDevice(Settings.Default.SortIndex);
            ItemSearchedDaliDevices.Clear();
            if (HasDeviceNumChanged)
            {
                // Bound and unbound devices changed hands of their device numbers: the next
                // search or replace offers to write them.
                isDeviceNumChanged = true;
                HasDeviceNumChanged = false;
                changed = true;
            }
            if (changed)
            {
                IsDcaProjectChanged = true;
                try
                {
                    SaveBackUpFile();
                }
                catch (Exception ex)
                {
                    WriteLog.WritingLog("SearchViewClosed", ex.Message);
                }
            }
        }

        /// <summary>
        /// The channel's gear and devices.
        /// </summary>
        private static IEnumerable<DaliDevice> ChannelDevices(DaliChannel channel)
        {
            return channel.ItemCgDevice.SelectMany(g => g.ItemDaliDevice).Concat(channel.ItemCdDevice.SelectMany(g => g.ItemDaliDevice));
        }

        /// <summary>
        /// Whether a project device is the reported one: bound (not virtual), of the same kind, at
        /// the same short address, with the same random address.
        /// </summary>
        private static bool IsSameDevice(DaliDevice projectDevice, DaliDevice reported)
        {
            return !projectDevice.isVirtual && projectDevice.IsCgDevice == reported.IsCgDevice
                && projectDevice.short_address == reported.short_address && projectDevice.randomH == reported.randomH
                && projectDevice.randomM == reported.randomM && projectDevice.randomL == reported.randomL;
        }

        #endregion

        #region Identify

        /// <summary>
        /// Makes the device identify, instead of the one identifying: once a second, a gear goes
        /// off and to its maximum level in turn (an emergency gear also starts its identification
        /// every five seconds), a control device is told to identify every seven seconds. It stops
        /// after three minutes.
        /// </summary>
        private void SwitchDeviceIdentify(DaliDevice device)
        {
            lock (_lockObject)
            {
                _deviceIdentifyTimeoutTimer?.Cancel();
            }
            _deviceIdentifyCancellationTokenSource?.Cancel();
            DaliDevice previous = _identifyDevice;
            if (previous != null && previous != device)
            {
                Task.Run(() => SendDeviceIdentifyStopMessages(previous));
            }
            _identifyDevice = device;
            isDeviceIdentifyStart = true;
            var cancellationTokenSource = new CancellationTokenSource();
            _deviceIdentifyCancellationTokenSource = cancellationTokenSource;
            var token = cancellationTokenSource.Token;
            Task.Run(async () =>
            {
                try
                {
                    for (int tick = 0; !token.IsCancellationRequested; tick++)
                    {
                        SendDeviceIdentifyMessages(device, tick);
                        await Task.Delay(1000, token);
                    }
                }
                catch (TaskCanceledException)
                {
                }
                catch (Exception ex)
                {
                    WriteLog.WritingLog("SwitchDeviceIdentify", ex.Message);
                }
            }, token);
            lock (_lockObject)
            {
                _deviceIdentifyTimeoutTimer = new CancellationTokenSource();
                var timeoutToken = _deviceIdentifyTimeoutTimer.Token;
                Task.Delay(IdentifyTimeout, timeoutToken).ContinueWith(t =>
                {
                    if (!timeoutToken.IsCancellationRequested)
                    {
                        StopAllDevicesIdentify();
                    }
                });
            }
        }

        /// <summary>
        /// Stops the device identifying. It blocks nowhere on the UI thread, so callers may wait
        /// for it there.
        /// </summary>
        private Task StopAllDevicesIdentify()
        {
            lock (_lockObject)
            {
                _deviceIdentifyTimeoutTimer?.Cancel();
            }
            _deviceIdentifyCancellationTokenSource?.Cancel();
            isDeviceIdentifyStart = false;
            DaliDevice device = _identifyDevice;
            _identifyDevice = null;
            if (device == null)
                return Task.FromResult(0);
            return Task.Run(() => SendDeviceIdentifyStopMessages(device));
        }

        private static void SendDeviceIdentifyMessages(DaliDevice device, int tick)
        {
            DaliClient daliClient = Comm.ConnectedComm;
            if (daliClient == null || device.short_address > 63)
                return;
            byte busNo = device.belongto_ch;
            if (device.IsCgDevice)
            {
                CGAddr addr = (CGAddr)(byte)device.short_address;
                daliClient.WriteToCGStandard(busNo, addr, tick % 2 == 0 ? CGStdCmd.Off : CGStdCmd.RecallMaxLevel);
                if (device.device_type == 1 && tick % 5 == 0)
                {
                    daliClient.WriteToCGEmLight(busNo, addr, cg_em_cmd.Start_Identification);
                }
            }
            else if (tick % 7 == 0)
            {
                daliClient.WriteToCDDevice(busNo, (CDAddr)(byte)device.short_address, CDDevCmd.Identify_Device);
            }
        }

        /// <summary>
        /// A gear ends dark at its minimum level, as the test panel's identify ends; a control
        /// device ends its identification by itself.
        /// </summary>
        private static void SendDeviceIdentifyStopMessages(DaliDevice device)
        {
            DaliClient daliClient = Comm.ConnectedComm;
            if (daliClient == null || device.short_address > 63 || !device.IsCgDevice)
                return;
            try
            {
                daliClient.WriteToCGStandard(device.belongto_ch, (CGAddr)(byte)device.short_address, CGStdCmd.RecallMinLevel);
                daliClient.WriteToCGStandard(device.belongto_ch, (CGAddr)(byte)device.short_address, CGStdCmd.Off);
            }
            catch (Exception ex)
            {
                WriteLog.WritingLog("SendDeviceIdentifyStopMessages", ex.Message);
            }
        }

        #endregion

        #region Windows open

        /// <summary>
        /// Returns true when a replace window is open, and restores and focuses it.
        /// </summary>
        private bool IsReplaceViewOpen()
        {
            return IsWindowOpen<DeviceReplaceView>();
        }

        /// <summary>
        /// Returns true when a DALI command window is open, and restores and focuses it.
        /// </summary>
        private bool IsDaliCommandSelectOpen()
        {
            return IsWindowOpen<DaliCommandSelect>();
        }

        private static bool IsWindowOpen<T>() where T : Window
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window is T)
                {
                    window.WindowState = WindowState.Normal;
                    window.Focus();
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Replace

        /// <summary>
        /// Whether a found device can take the place of a project device: the project device is a
        /// planned entry, and both are motion sensors, both BMS motion sensors, or of the same
        /// device type.
        /// </summary>
        private bool AreDevicesCanReplace(DaliDevice deviceIsBind, DaliDevice deviceDiscover)
        {
            return !deviceIsBind.isExisting && AreDevicesAlike(deviceIsBind, deviceDiscover);
        }

        private static bool AreDevicesAlike(DaliDevice device, DaliDevice other)
        {
            Func<int, bool> isMs = t => ClassConstant.DaliMs.Contains(t) || ClassConstant.DaliMs2Lux.Contains(t) || ClassConstant.DaliMs4Pir.Contains(t);
            return (isMs(device.device_type) && isMs(other.device_type))
                || (ClassConstant.DaliMsBms.Contains(device.device_type) && ClassConstant.DaliMsBms.Contains(other.device_type))
                || device.device_type == other.device_type;
        }

        /// <summary>
        /// Project devices of the channel that the last search did not find on the bus.
        /// </summary>
        public ObservableCollection<DaliDevice> ItemLostDevices
        {
            get { return _itemLostDevices; }
        }

        /// <summary>
        /// Devices the last search found on the bus that are not in the project.
        /// </summary>
        public ObservableCollection<DaliDevice> ItemNewDevices
        {
            get { return _itemNewDevices; }
        }

        public bool IsReplaceEnable
        {
            get { return _isReplaceEnable; }
            set
            {
                _isReplaceEnable = value;
                OnPropertyChanged(o => o.IsReplaceEnable);
            }
        }

        public DaliDevice SelectedLostDevice
        {
            get { return _selectedLostDevice; }
            set
            {
                _selectedLostDevice = value;
                OnPropertyChanged(o => o.SelectedLostDevice);
                IsReplaceEnable = CanReplaceSelected();
            }
        }

        public DaliDevice SelectedNewDevice
        {
            get { return _selectedNewDevice; }
            set
            {
                _selectedNewDevice = value;
                OnPropertyChanged(o => o.SelectedNewDevice);
                IsReplaceEnable = CanReplaceSelected();
            }
        }

        private bool CanReplaceSelected()
        {
            return _selectedLostDevice != null && _selectedNewDevice != null && AreDevicesAlike(_selectedLostDevice, _selectedNewDevice);
        }

        /// <summary>
        /// The replace method DaliDeviceReplaceMethodView's OK chose.
        /// </summary>
        public void SetReplaceAddrMethod(uint method)
        {
            ReplaceAddrMethod = method;
        }

        /// <summary>
        /// The replace window opened: its lists are empty until a search.
        /// </summary>
        public void ReplaceViewLoaded()
        {
            _isReplaceViewShown = true;
            _replaceCancellationTokenSource = new CancellationTokenSource();
            ItemLostDevices.Clear();
            ItemNewDevices.Clear();
            SelectedLostDevice = null;
            SelectedNewDevice = null;
            ProgressIndeterminate = false;
        }

        /// <summary>
        /// The replace window closed: a search stops, a write to a replacing device is cancelled.
        /// </summary>
        public void ReplaceViewClosed()
        {
            _isReplaceViewShown = false;
            _replaceCancellationTokenSource?.Cancel();
            StopDaliDeviceSearch();
            WaitVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// After a search in the replace window: the devices found and not in the project are the
        /// new ones, the bound project devices of the channel not found are the lost ones.
        /// </summary>
        private void FillReplaceLists()
        {
            ItemNewDevices.Clear();
            foreach (DaliDevice device in ItemSearchedDaliDevices)
            {
                ItemNewDevices.Add(device);
            }
            ItemLostDevices.Clear();
            foreach (DaliDevice device in ChannelDevices(_searchChannel).Where(d => !d.isVirtual))
            {
                if (!_reportedDevices.Any(r => IsSameDevice(device, r)))
                {
                    ItemLostDevices.Add(device);
                }
            }
            SelectedLostDevice = null;
            SelectedNewDevice = null;
        }

        /// <summary>
        /// The selected new device takes the selected lost device's place: it gets the lost one's
        /// short address (or, with the keep-address method, the project device takes the new
        /// one's), the project device takes the new device's identity, and the project's settings
        /// of the device are written to it.
        /// </summary>
        public ICommand ReplaceSelectedDeviceCommand
        {
            get
            {
                return _replaceSelectedDeviceCommand ?? (_replaceSelectedDeviceCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        await ReplaceSelectedDevice();
                    }
                    catch (Exception ex)
                    {
                        ProgressIndeterminate = false;
                        WriteLog.WritingLog("ReplaceSelectedDeviceCommand", ex.Message);
                    }
                }));
            }
        }

        private async Task ReplaceSelectedDevice()
        {
            DaliDevice lost = _selectedLostDevice;
            DaliDevice found = _selectedNewDevice;
            if (lost == null || found == null || !AreDevicesAlike(lost, found))
                return;
            if (!await CheckAndCreatConnection())
                return;
            IsReplaceEnable = false;
            ProgressIndeterminate = true;
            await StopAllDevicesIdentify();
            byte busNo = lost.belongto_ch;
            if (ReplaceAddrMethod == (uint)DialogResult.DEVICE_REPLACE_KEEP_ADDRESS)
            {
                lost.short_address = found.short_address;
            }
            else if (found.short_address != lost.short_address)
            {
                DaliClient daliClient = Comm.ConnectedComm;
                int shortAddress = lost.short_address;
                await Task.Run(() =>
                {
                    if (found.IsCgDevice)
                    {
                        daliClient.WriteToCGStandard(busNo, (CGAddr)(byte)found.short_address, CGStdCmd.StoreDtrAsShortAddr, (byte)((shortAddress << 1) | 1));
                    }
                    else
                    {
                        daliClient.WriteToCDDevice(busNo, (CDAddr)(byte)found.short_address, CDDevCmd.StoreDtrAsShortAddr, (byte)shortAddress, 0);
                    }
                });
            }
            lost.randomH = found.randomH;
            lost.randomM = found.randomM;
            lost.randomL = found.randomL;
            lost.DevSerialNum0 = found.DevSerialNum0;
            lost.DevSerialNum1 = found.DevSerialNum1;
            lost.DevMajorVersion = found.DevMajorVersion;
            lost.DevMinorVersion = found.DevMinorVersion;
            lost.version = found.version;
            lost.part_number = found.part_number;
            lost.feature = found.feature;
            ItemLostDevices.Remove(lost);
            ItemNewDevices.Remove(found);
            ItemSearchedDaliDevices.Remove(found);
            SelectedLostDevice = null;
            SelectedNewDevice = null;

            // Closing the replace window cancels the write through _replaceCancellationToken, which
            // other writes leave uncancelled.
            _replaceCancellationToken = _replaceCancellationTokenSource.Token;
            IsWritingReading = true;
            try
            {
                await Task.Run(() =>
                {
                    StartQuiescent(busNo);
                    _commandsToWrite.Clear();
                    WriteToSingleDevice(lost, true);
                    StopQuiescent(busNo);
                });
            }
            finally
            {
                IsWritingReading = false;
                _replaceCancellationToken = CancellationToken.None;
            }
            lost.parameters = DaliDeviceParasToJson(lost);
            GenerateDeviceSceneList(lost);
            await DownLoadDeviceNumSingle(lost);
            IsDcaProjectChanged = true;
            SaveBackUpFile();
            ProgressIndeterminate = false;
        }

        #endregion

        #region Group identify

        /// <summary>
        /// Makes the group identify: the group of the parameter (a GroupDataItem), else the one
        /// whose menu is open (ToDeleteNum).
        /// </summary>
        public ICommand GroupIdentifyCommand
        {
            get
            {
                return _groupIdentifyCommand ?? (_groupIdentifyCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        GroupDataItem item = o as GroupDataItem;
                        int groupNum = item != null ? item.Num : ToDeleteNum;
                        if (selectMainEquipItem == null || groupNum < 0 || groupNum >= TreeViewGroupItems.Count)
                            return;
                        if (!await CheckAndCreatConnection())
                            return;
                        await SwitchGroupIdentify(groupNum);
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog("GroupIdentifyCommand", ex.Message);
                    }
                }));
            }
        }

        public ICommand StopGroupIdentifyCommand
        {
            get
            {
                return _stopGroupIdentifyCommand ?? (_stopGroupIdentifyCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        await StopAllGroupsIdentify();
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog("StopGroupIdentifyCommand", ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// One group identify message to the gateway: its DaliGroup property takes
        /// [busNo, index, group (three bytes, high first), check, onOff].
        /// </summary>
        private void GroupMs(byte busNo, int index, int group, byte check, byte onOff)
        {
            byte[] value = { busNo, (byte)index, (byte)(group >> 16), (byte)(group >> 8), (byte)group, check, onOff };
            SetDaliProperties(new[] { PropertyInstances.DaliGroup },
                new List<PropertyToSet> { new PropertyToSet(PropertyInstances.DaliGroup, value) }, currentGroupNum);
        }

        /// <summary>
        /// Writes the values given for the properties of the list to the connected gateway through
        /// ETS. A failure is logged with the group identified.
        /// </summary>
        private void SetDaliProperties(IReadOnlyList<IPropertyInstance> properties, List<PropertyToSet> propertiesToSet, int? groupNum)
        {
            List<PropertyToSet> toSet = propertiesToSet.Where(p => properties.Contains(p.Instance)).ToList();
            if (toSet.Count == 0)
                return;
            try
            {
                EtsService.ConnectFeatureService.ConnectFeatureService.ConnectedDevice.PropertiesService.Set(toSet);
            }
            catch (Exception ex)
            {
                WriteLog.WritingLog(string.Format("SetDaliProperties, group {0}", groupNum), ex.Message);
            }
        }

        #endregion
    }
}

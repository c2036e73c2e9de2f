using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AcceptanceTest;
using LanguageSwitch;
using MireNia.ClassContent;
using MireNia.Properties;
using MireNia.View;
using MireNia.ViewModel.PropertyGridTemp;

namespace MireNia.ViewModel
{
    /// <summary>
    /// The parameter rules and labels the content view shows, and what the content view's project
    /// tree, device tree, property grid, group, scene and device-number trees and device menu ask
    /// of the view model.
    /// </summary>
    public partial class ContentVm
    {
        #region Fields

        private ICommand _removeFromGroupCommand;
        private ICommand _removeFromSceneCommand;
        private ICommand _removeDeviceNumCommand;

        #endregion

        #region Parameter rules and labels

        /// <summary>
        /// Builds device.group_str, the groups the device is in or sends to, e.g. "G0, G3": the
        /// group flags of a light, the group mask of each SBA channel, the target address of each
        /// push-button channel and the target group of other control devices (16 is broadcast,
        /// "BC"). The channels of an SBA or push-button device get their own text.
        /// </summary>
        private void GenerateGroupStr(DaliDevice device)
        {
            if (device == null) return;
            string prefix = XmlLangDictionary.Get("Group", "G");
            Func<uint, IEnumerable<string>> mask = value => Enumerable.Range(0, 16).Where(i => (value & (1u << i)) != 0).Select(i => prefix + i);
            Func<uint, IEnumerable<string>> target = value => new[] { value == 16 ? "BC" : prefix + value };
            Parameter parameter;
            List<string> groups = new List<string>();
            if (device.IsSba || device.IsPb)
            {
                for (int j = 0; j < device.ItemMultiChannelDevice.Count; j++)
                {
                    string key = string.Format(device.IsSba ? "LNG_PARAM_SBA_{0}LNG_PARAM_GROUP" : "LNG_PARAM_PB{0}LNG_PARAM_TARGET_ADDRESS", j + 1);
                    List<string> channel = new List<string>();
                    if (device.Paras.TryGetValue(key, out parameter))
                    {
                        channel.AddRange(device.IsSba ? mask(parameter.Value) : target(parameter.Value));
                    }
                    device.ItemMultiChannelDevice[j].group_str = string.Join(", ", channel);
                    groups.AddRange(channel.Except(groups).ToList());
                }
            }
            else if (device.IsLight)
            {
                for (int i = 0; i < 16; i++)
                {
                    if (device.Paras.TryGetValue(GroupFlagKey(i), out parameter) && parameter.Value == 1)
                    {
                        groups.Add(prefix + i);
                    }
                }
            }
            else if (device.Paras.TryGetValue("LNG_PARAM_COMMON_PARAMETERSLNG_PARAM_TARGET_GROUP", out parameter))
            {
                groups.AddRange(target(parameter.Value));
            }
            device.group_str = string.Join(", ", groups);
        }

        /// <summary>
        /// Builds device.scene_str, the scenes the device takes part in with their level, e.g.
        /// "S0 100%, S3 80%". The channels of an SBA get their own list of scenes, and the device's
        /// text lists every scene one of its channels takes part in.
        /// </summary>
        private void GenerateSceneStr(DaliDevice device)
        {
            if (device == null) return;
            string prefix = XmlLangDictionary.Get("Scene", "S");
            foreach (DaliDevice channel in device.ItemMultiChannelDevice)
            {
                channel.scene_str = string.Join(", ", channel.SceneItems.Where(s => s.IsActive).Select(s => prefix + s.Num));
            }
            device.scene_str = device.IsSba
                ? string.Join(", ", device.ItemMultiChannelDevice.SelectMany(c => c.SceneItems).Where(s => s.IsActive)
                    .Select(s => s.Num).Distinct().OrderBy(n => n).Select(n => prefix + n))
                : string.Join(", ", device.SceneItems.Where(s => s.IsActive).Select(s => string.Format("{0}{1} {2}%", prefix, s.Num, s.SceneValue)));
        }

        /// <summary>
        /// Availability rules of the DALI-2 push-button devices (IM4 132, PB2/4/6/8 133-136):
        /// their instance parameters follow the instance rules of ParameterAvailable101 (event
        /// filter, report times), their push-button channels the control-type and press rules of
        /// Parameter102Available.
        /// </summary>
        private void Parameter132Available(DaliDevice device, Parameter parameter)
        {
            if (parameter.Name.Contains("_INSTANCE_"))
            {
                ParameterAvailable101(device, parameter);
            }
            else
            {
                Parameter102Available(device, parameter);
            }
        }

        /// <summary>
        /// Paras key of a light's flag for group i (section LNG_PARAM_GROUP, 1 when in the group).
        /// </summary>
        private static string GroupFlagKey(int i)
        {
            return string.Format("LNG_PARAM_GROUPLNG_PARAM_GROUP_{0}", i);
        }

        /// <summary>
        /// Paras key of a light's level in scene i (section LNG_PARAM_SCENE, 101 when not in it).
        /// </summary>
        private static string SceneLevelKey(int i)
        {
            return string.Format("LNG_PARAM_SCENELNG_PARAM_SCENE_{0}", i);
        }

        #endregion

        #region Project tree

        /// <summary>
        /// Makes the project tree's node (a project, main equipment, DALI channel, timer channel or
        /// timer time) the selection the commands act on, with the project and main equipment it
        /// belongs to, and shows what it holds: the device tree and the group, scene and
        /// device-number trees of the DALI channel (a gateway shows its first channel, as loading
        /// a project does; a timer none), the timer's holidays and special days, and the timer
        /// time's parameters in the property grid. A project only becomes the one equipment is
        /// added to.
        /// </summary>
        public void SelectProjectNode(object node)
        {
            if (node is ProjectItem)
            {
                selectProjItem = (ProjectItem)node;
                return;
            }
            TimerTime timerTime = node as TimerTime;
            foreach (ProjectItem project in TreeViewItemsProject)
            {
                MainEquipment mainEquipment = project.ItemMainEquipments.FirstOrDefault(m => m == node || m.ItemDaliChannel.Contains(node as DaliChannel)
                    || m.ItemTimerChannel.Any(c => c == node || c.ItemTimerTime.Contains(timerTime)));
                if (mainEquipment == null) continue;
                selectProjItem = project;
                selectMainEquipItem = mainEquipment;
                selectDaliChannel = node as DaliChannel ?? mainEquipment.ItemDaliChannel.FirstOrDefault();
                selectTimerTime = timerTime;
                selectTimerChannel = node as TimerChannel ?? mainEquipment.ItemTimerChannel.FirstOrDefault(c => c.ItemTimerTime.Contains(timerTime));
                AddChannelVisibility = mainEquipment.IsDaliEquip ? Visibility.Collapsed : Visibility.Visible;
                AddTimeVisibility = selectTimerChannel == null ? Visibility.Collapsed : Visibility.Visible;
                SelectDaliDevice(null);
                SortDaliDevice(Settings.Default.SortIndex);
                UpdateGroupSceneTrees();
                // Holidays and special days are kept by the timer's id (AddNewTimerDetails).
                TimerHolidayCollection.Clear();
                TimerSpecialDayCollection.Clear();
                ObservableCollection<TimerHoliday> holidays;
                ObservableCollection<TimerSpecialDay> specialDays;
                if (mainEquipment.MainEquipType == 1 && HolidayDictionary.TryGetValue(mainEquipment.Id, out holidays)
                    && SpecialDayDictionary.TryGetValue(mainEquipment.Id, out specialDays))
                {
                    foreach (TimerHoliday holiday in holidays)
                    {
                        TimerHolidayCollection.Add(holiday);
                    }
                    foreach (TimerSpecialDay specialDay in specialDays)
                    {
                        TimerSpecialDayCollection.Add(specialDay);
                    }
                }
                return;
            }
        }

        public Visibility AddChannelVisibility
        {
            get { return _addChannelVisibility; }
            set
            {
                _addChannelVisibility = value;
                OnPropertyChanged(o => o.AddChannelVisibility);
            }
        }

        public Visibility AddTimeVisibility
        {
            get { return _addTimeVisibility; }
            set
            {
                _addTimeVisibility = value;
                OnPropertyChanged(o => o.AddTimeVisibility);
            }
        }

        /// <summary>
        /// Adds a channel to the selected timer.
        /// </summary>
        public ICommand AddTimerChannelCommand
        {
            get
            {
                return _addTimerChannelCommand ?? (_addTimerChannelCommand = new RelayCommand(o =>
                {
                    if (selectMainEquipItem == null || selectMainEquipItem.IsDaliEquip) return;
                    selectMainEquipItem.ItemTimerChannel.Add(new TimerChannel
                    {
                        DisplayName = string.Format("{0} {1}", LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_CHANNEL", "Channel"),
                            selectMainEquipItem.ItemTimerChannel.Count + 1)
                    });
                    IsDcaProjectChanged = true;
                    SaveBackUpFile();
                }));
            }
        }

        /// <summary>
        /// Adds a switching time to the selected timer channel, up to the 20 a channel holds.
        /// </summary>
        public ICommand AddTimerTimeCommand
        {
            get
            {
                return _addTimerTimeCommand ?? (_addTimerTimeCommand = new RelayCommand(o =>
                {
                    if (selectMainEquipItem == null || selectTimerChannel == null || selectTimerChannel.ItemTimerTime.Count >= 20) return;
                    selectTimerChannel.ItemTimerTime.Add(new TimerTime
                    {
                        Id = selectTimerChannel.ItemTimerTime.Count,
                        BelongToChannel = (byte)selectMainEquipItem.ItemTimerChannel.IndexOf(selectTimerChannel),
                        BelongToMain = selectMainEquipItem.Id,
                        BelongToProject = selectMainEquipItem.ProjId
                    });
                    SaveBackUpFile();
                }));
            }
        }

        private ICommand _addTimerChannelCommand;
        private ICommand _addTimerTimeCommand;

        #endregion

        #region Property grid

        /// <summary>
        /// Makes device the selected device and shows its parameters in the property grid
        /// (PropertyCollection): one row for each parameter (the instance parameters through
        /// LoadInstanceToCollection), whose edits paraChanged handles, with the availability rules
        /// applied to every parameter. The short addresses in use on the channel are gathered for
        /// the short-address menu. A device takes the place of a selected timer time; null shows
        /// the selected timer time's parameters (selectTimerTime) or, with none, clears the grid.
        /// </summary>
        public void SelectDaliDevice(DaliDevice device)
        {
            selectDaliDeviceItem = device;
            isLoadingParas = true;
            try
            {
                viewModels = new ObservableCollection<Property>();
                if (device != null)
                {
                    selectTimerTime = null;
                    ExistingCgShortAddrList = ItemTreeDaliDevices.Where(d => d.IsCgDevice && d.short_address < 64).Select(d => d.short_address).ToList();
                    ExistingCdShortAddrList = ItemTreeDaliDevices.Where(d => !d.IsCgDevice && d.short_address < 64).Select(d => d.short_address).ToList();
                    // The 2.0 gateway addresses its control devices A0-A15 (its add commands take 16).
                    IsSelectGatewayNewHw = selectMainEquipItem != null && selectMainEquipItem.HwVersion == "2.0";
                    LoadParaToCollection(device, device.Paras);
                    LoadInstanceToCollection(device);
                }
                else if (selectTimerTime != null)
                {
                    LoadParaToCollection(null, selectTimerTime.Paras);
                }
                PropertyCollection = viewModels;
                if (device != null)
                {
                    foreach (Parameter parameter in device.Paras.Values.ToList())
                    {
                        ResetAvailable(device, parameter);
                    }
                }
                ResetTimerAvailable();
            }
            catch (Exception ex)
            {
                WriteLog.WritingLog("Show the device's parameters", ex.Message);
            }
            finally
            {
                isLoadingParas = false;
            }
        }

        /// <summary>
        /// Adds a row to viewModels for each parameter in paras, the device's or (device null) a
        /// timer time's, that is not an instance parameter, with the editor its UiType names (as
        /// LoadInstanceToCollection does for the instance parameters), and prepares the
        /// parameter's write command. Rows are coloured as there: a yellow background for a value
        /// off its default, brown text for a device's value not yet written.
        /// </summary>
        private void LoadParaToCollection(DaliDevice device, Dictionary<string, Parameter> paras)
        {
            foreach (Parameter item in paras.Values.ToList())
            {
                if ((Settings.Default.IsDca && !item.DcaAvaliable) || item.Name.Contains("_INSTANCE_"))
                {
                    continue;
                }
                List<Property> rows = new List<Property>();
                Func<string, DisplayProperty> display = name => new DisplayProperty(XmlLangDictionary.Get(item.SectionName, item.SectionName),
                    XmlLangDictionary.Get(name, name), XmlLangDictionary.Get(item.HelpText, ""));
                int value = (int)item.Value;
                switch (item.UiType)
                {
                    case "SWITCH":
                        rows.Add(Property.BuildBoolean(item.Id, item.Name, item.SectionName, value == 1, display(item.Name), BooleanProperty.BuildReadWrite()));
                        break;
                    case "TIME":
                        rows.Add(Property.BuildTime(item.Id, item.Name, item.SectionName, value, display(item.Name), TimeProperty.BuildReadWrite(item.Min, item.Max)));
                        break;
                    case "TIME_SECONDS":
                        rows.Add(Property.BuildTimeSeconds(item.Id, item.Name, item.SectionName, value, display(item.Name), TimeSecondsProperty.BuildReadWrite(item.Min, item.Max)));
                        break;
                    case "DECIMAL":
                        rows.Add(Property.BuildPercent(item.Id, item.Name, item.SectionName, value, "", "", display(item.Name), PercentProperty.BuildReadWrite(item.Min, item.Max, 1)));
                        break;
                    case "PERCENTAGE":
                        rows.Add(Property.BuildPercent(item.Id, item.Name, item.SectionName, value, item.ValueToString(value), item.MultipleString,
                            display(item.Name), PercentProperty.BuildReadWrite(item.Min, item.Max, 1)));
                        break;
                    case "TIME_HOURS":
                        rows.Add(Property.BuildDecimal(item.Id, item.Name, item.SectionName, value, display(item.Name), DecimalProperty.BuildReadWrite(item.Min, item.Max)));
                        break;
                    case "RADIO":
                        rows.Add(Property.BuildDecimalDictionary(item.Id, item.Name, item.SectionName, value, display(item.Name), new DecimalDictionaryProperty(item.RadioValue)));
                        break;
                    case "MULTI_CHOICE":
                        // One check box per choice, ticked when the choice's bit is set.
                        foreach (RadioValue choice in item.RadioValue)
                        {
                            rows.Add(Property.BuildBoolean(item.Id, item.Name, item.SectionName, (item.Value & (1u << choice.Id)) != 0,
                                display(choice.Name), BooleanProperty.BuildReadWrite()));
                        }
                        break;
                    case "SWITCH_PCT":
                        // Colour gear shows its colour temperature (feature bit 1) or RGB (bits 5-7,
                        // with white above 3); the power-on and system-failure levels always set the
                        // colour, scenes choose between dimming only (0) and colour (1).
                        bool isTc = device.IsColorControl && (device.feature & 0b00000010) != 0;
                        bool isRgb = device.IsColorControl && (device.feature & 0b11100000) != 0;
                        bool isLevel = item.Name == "LNG_PARAM_POWERON_LEVEL" || item.Name == "LNG_PARAM_SYSFAIL_LEVEL";
                        byte[] rgb = BitConverter.GetBytes(item.RgbValue);
                        int colorValue = (isTc && item.TcValue != null && item.TcValue != 15) || (isRgb && (item.RgbValue & 0xFFFFFF) != 0xFEFEFE) ? 1 : 0;
                        rows.Add(Property.BuildSwitchPct(item.Id, item.Name, item.SectionName, value, display(item.Name),
                            SwitchPctProperty.BuildReadWrite(item.Min, item.Max, true, device.TcMin, device.TcMax,
                                (isTc || isRgb) && !isLevel ? Visibility.Visible : Visibility.Collapsed,
                                isTc ? Visibility.Visible : Visibility.Collapsed,
                                isRgb ? Visibility.Visible : Visibility.Collapsed,
                                isRgb && ((device.feature & 0b11100000) >> 5) > 3 ? Visibility.Visible : Visibility.Collapsed,
                                device.IsSba ? Visibility.Visible : Visibility.Collapsed, false),
                            new List<string> { "Dimming value", "Colour" }, colorValue, item.TcValue ?? device.TcMax,
                            Color.FromRgb(rgb[0], rgb[1], rgb[2]), item.WValue, item.SlatValue));
                        if (device.IsSba)
                        {
                            // An SBA scene is active by its flag (GenerateDeviceSceneList); its value
                            // is the blind position.
                            rows[0].SceneChecked = item.SceneActive == 1;
                        }
                        break;
                    case "COMBOVALUE":
                        rows.Add(Property.BuildComboValue(item.Id, item.Name, item.SectionName, value, display(item.Name), new ComboValueProperty(),
                            item.BlindValue, item.SlatValue));
                        break;
                    case "COLOR":
                        byte[] color = BitConverter.GetBytes(item.RgbValue);
                        rows.Add(Property.BuildColor(item.Id, item.Name, item.SectionName, Color.FromRgb(color[0], color[1], color[2]), item.WValue, display(item.Name)));
                        break;
                }

                // The write command, as LoadInstanceToCollection and WriteToSingleDevice take it:
                // paraChanged packs an edit into it.
                ModDaliCommand command;
                foreach (string writeType in item.WriteType.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = writeType.Split('=');
                    if (pair.Length == 2 && _writeCommands.TryGetValue(pair[1], out command))
                    {
                        item.writeCmdSwitch[int.Parse(pair[0])] = command;
                    }
                    else if (pair.Length == 1 && _writeCommands.TryGetValue(pair[0], out command))
                    {
                        item.writeCmd = command;
                    }
                }
                item.writeCmd = item.GetWriteCommand();

                Parameter written;
                foreach (Property row in rows)
                {
                    row.DisplayProperty.BackGroundColor = IsParaChangeChecked && item.Value != item.DefaultValue ? Brushes.LightYellow : Brushes.White;
                    row.DisplayProperty.ForeGroundColor = ParaNotWrittenChecked && device != null && device.ParasBackUp.TryGetValue(item.SectionName + item.Name, out written)
                        && item.Value != written.Value ? Brushes.SaddleBrown : Brushes.DarkBlue;
                    row.PropertyChanged += paraChanged;
                    viewModels.Add(row);
                }
            }
        }

        #endregion

        #region Group, scene and device-number trees

        public ObservableCollection<DeviceNumDataItem> TreeViewDeviceNumItems
        {
            get { return _treeViewDeviceNumItems; }
        }

        public string SceneName
        {
            get { return _sceneName; }
            set
            {
                _sceneName = value;
                OnPropertyChanged(o => o.SceneName);
            }
        }

        /// <summary>
        /// Devices of the scene DaliSceneSettingView shows.
        /// </summary>
        public ObservableCollection<DaliDevice> SceneDeviceList
        {
            get { return _sceneDeviceList; }
        }

        /// <summary>
        /// Fills the group, scene and device-number trees from the channel's devices: the 16 groups
        /// with the lights whose group flag is set, the 16 scenes with the lights taking part in
        /// them, and the 64 device numbers with the device holding each.
        /// </summary>
        public void UpdateGroupSceneTrees()
        {
            string group = XmlLangDictionary.Get("LNG_PARAM_GROUP", "Group");
            string scene = XmlLangDictionary.Get("LNG_PARAM_SCENE", "Scene");
            string number = XmlLangDictionary.Get("LNG_DEVICE", "Device");
            Parameter flag;
            TreeViewGroupItems.Clear();
            TreeViewSceneItems.Clear();
            TreeViewDeviceNumItems.Clear();
            for (int i = 0; i < 16; i++)
            {
                GroupDataItem groupItem = new GroupDataItem { Num = i, Header = string.Format("{0} {1}", group, i) };
                SceneDataItem sceneItem = new SceneDataItem { Num = i, Header = string.Format("{0} {1}", scene, i) };
                foreach (DaliDevice device in ItemTreeDaliDevices.Where(d => d.IsLight))
                {
                    if (device.Paras.TryGetValue(GroupFlagKey(i), out flag) && flag.Value == 1)
                    {
                        groupItem.Items.Add(device);
                    }
                    if (device.SceneItems[i].IsActive)
                    {
                        sceneItem.DaliDeviceItems.Add(device);
                    }
                }
                // A sensor is listed under the group it controls, so group identify reaches it
                // (GroupMsList takes the control devices of the group).
                foreach (DaliDevice device in ItemTreeDaliDevices.Where(d => !d.IsLight))
                {
                    if (device.Paras.TryGetValue("LNG_PARAM_COMMON_PARAMETERSLNG_PARAM_TARGET_GROUP", out flag) && flag.Value == i)
                    {
                        groupItem.Items.Add(device);
                    }
                }
                TreeViewGroupItems.Add(groupItem);
                TreeViewSceneItems.Add(sceneItem);
            }
            for (int i = 0; i < 64; i++)
            {
                DeviceNumDataItem numItem = new DeviceNumDataItem { Num = i, Header = string.Format("{0} D{1}", number, i) };
                foreach (DaliDevice device in ItemTreeDaliDevices.Where(d => d.device_number == i + 1))
                {
                    numItem.Items.Add(device);
                }
                TreeViewDeviceNumItems.Add(numItem);
            }
        }

        /// <summary>
        /// Puts the dragged light (DragDevice) into the group: its flag for the group is set.
        /// </summary>
        public void DropDeviceToGroup(GroupDataItem group)
        {
            Parameter flag;
            DaliDevice device = DragDevice;
            if (group == null || device == null || group.Items.Contains(device) || !device.Paras.TryGetValue(GroupFlagKey(group.Num), out flag)) return;
            flag.Value = 1;
            group.Items.Add(device);
            DeviceSettingsChanged(device);
        }

        /// <summary>
        /// Puts the dragged light into the scene at full level, as ticking the scene's row does.
        /// </summary>
        public void DropDeviceToScene(SceneDataItem scene)
        {
            Parameter level;
            DaliDevice device = DragDevice;
            if (scene == null || device == null || scene.DaliDeviceItems.Contains(device) || !device.Paras.TryGetValue(SceneLevelKey(scene.Num), out level)) return;
            level.Value = 100;
            level.SceneActive = 1;
            device.SceneItems[scene.Num].IsActive = true;
            device.SceneItems[scene.Num].SceneValue = 100;
            scene.DaliDeviceItems.Add(device);
            DeviceSettingsChanged(device);
        }

        /// <summary>
        /// Gives the dragged device the device number of the node; a number has one device, so one
        /// holding it before loses it. Only the devices whose number can be edited (lights and
        /// motion sensors, as the device tree allows) take one.
        /// </summary>
        public void DropDeviceToDeviceNum(DeviceNumDataItem number)
        {
            DaliDevice device = DragDevice;
            if (number == null || device == null || number.Items.Contains(device) || !(device.IsLight || ClassConstant.DaliMs.Contains(device.device_type)
                || ClassConstant.DaliMs2Lux.Contains(device.device_type) || ClassConstant.DaliMs4Pir.Contains(device.device_type))) return;
            foreach (DeviceNumDataItem item in TreeViewDeviceNumItems)
            {
                item.Items.Remove(device);
            }
            foreach (DaliDevice holder in number.Items)
            {
                holder.device_number = 0;
            }
            number.Items.Clear();
            device.device_number = number.Num + 1;
            number.Items.Add(device);
            isDeviceNumChanged = true;
            IsDcaProjectChanged = true;
        }

        /// <summary>
        /// Takes the device (the parameter) out of the group whose removal menu is open
        /// (ToDeleteNum).
        /// </summary>
        public ICommand RemoveFromGroupCommand
        {
            get
            {
                return _removeFromGroupCommand ?? (_removeFromGroupCommand = new RelayCommand(o =>
                {
                    Parameter flag;
                    DaliDevice device = o as DaliDevice;
                    if (device == null || ToDeleteNum < 0 || ToDeleteNum >= TreeViewGroupItems.Count || !device.Paras.TryGetValue(GroupFlagKey(ToDeleteNum), out flag)) return;
                    flag.Value = 0;
                    TreeViewGroupItems[ToDeleteNum].Items.Remove(device);
                    DeviceSettingsChanged(device);
                }));
            }
        }

        /// <summary>
        /// Takes the device out of the scene whose removal menu is open: its level there becomes
        /// 101, not in the scene.
        /// </summary>
        public ICommand RemoveFromSceneCommand
        {
            get
            {
                return _removeFromSceneCommand ?? (_removeFromSceneCommand = new RelayCommand(o =>
                {
                    Parameter level;
                    DaliDevice device = o as DaliDevice;
                    if (device == null || ToDeleteNum < 0 || ToDeleteNum >= TreeViewSceneItems.Count || !device.Paras.TryGetValue(SceneLevelKey(ToDeleteNum), out level)) return;
                    level.Value = 101;
                    level.SceneActive = 0;
                    device.SceneItems[ToDeleteNum].IsActive = false;
                    device.SceneItems[ToDeleteNum].SceneValue = 101;
                    TreeViewSceneItems[ToDeleteNum].DaliDeviceItems.Remove(device);
                    DeviceSettingsChanged(device);
                }));
            }
        }

        /// <summary>
        /// Takes the device number from the device whose removal menu is open.
        /// </summary>
        public ICommand RemoveDeviceNumCommand
        {
            get
            {
                return _removeDeviceNumCommand ?? (_removeDeviceNumCommand = new RelayCommand(o =>
                {
                    DaliDevice device = o as DaliDevice;
                    if (device == null || ToDeleteNum < 0 || ToDeleteNum >= TreeViewDeviceNumItems.Count) return;
                    device.device_number = 0;
                    TreeViewDeviceNumItems[ToDeleteNum].Items.Remove(device);
                    isDeviceNumChanged = true;
                    IsDcaProjectChanged = true;
                }));
            }
        }

        /// <summary>
        /// Shows the scene's devices and their scenes in DaliSceneSettingView.
        /// </summary>
        public void OpenSceneSetting(SceneDataItem scene)
        {
            if (scene == null) return;
            SceneName = scene.Header;
            SceneDeviceList.Clear();
            foreach (DaliDevice device in scene.DaliDeviceItems)
            {
                SceneDeviceList.Add(device);
            }
            new DaliSceneSettingView { DataContext = this, WindowStartupLocation = WindowStartupLocation.CenterScreen }.ShowDialog();
        }

        /// <summary>
        /// After a device's parameters were changed outside the grid: marks the device and the
        /// project changed, renews its group and scene texts and the grid when it shows the device.
        /// </summary>
        private void DeviceSettingsChanged(DaliDevice device)
        {
            device.hasParaChanged = true;
            IsDcaProjectChanged = true;
            GenerateGroupStr(device);
            GenerateSceneStr(device);
            if (device == selectDaliDeviceItem)
            {
                SelectDaliDevice(device);
            }
        }

        #endregion

        #region Device menu

        /// <summary>
        /// Opens the colour-light control on colour gear, the emergency-light control on other
        /// devices (the menu offers it on emergency lights), connecting first when there is no
        /// connection: the window talks to the device over it.
        /// </summary>
        public async void OpenDeviceControl(DaliDevice device)
        {
            try
            {
                if (device == null || !await CheckAndCreatConnection()) return;
                if (device.IsColorControl)
                {
                    ColorfulLightControl colorfulLightControl = new ColorfulLightControl();
                    colorfulLightControl.Cr_SetCurrentAddr(device);
                    colorfulLightControl.Show();
                }
                else
                {
                    EmLightControl emLightControl = new EmLightControl();
                    emLightControl.Em_SetCurrentAddr(device);
                    emLightControl.Show();
                }
            }
            catch (Exception ex)
            {
                WriteLog.WritingLog("Open the device control", ex.Message);
            }
        }

        /// <summary>
        /// Sends a service command of the device menu (ModSpecialCommandName: burn-in, test,
        /// delete address, reset) to the device, connecting first when there is no connection. A
        /// device whose address was deleted leaves the channel's lists; after a reset the device's
        /// parameters are read back.
        /// </summary>
        public async void SendSpecialCommand(DaliDevice device, string name)
        {
            try
            {
                if (device == null || !await CheckAndCreatConnection()) return;
                bool readAgain = new ModSpecialCommand(device).SendCommand(Comm.ConnectedComm, device.belongto_ch, name);
                if (name == ModSpecialCommandName.DeleteAddr)
                {
                    DeviceList.Remove(device.id);
                    ItemTreeDaliDevices.Remove(device);
                    if (device == selectDaliDeviceItem)
                    {
                        SelectDaliDevice(null);
                    }
                    IsDcaProjectChanged = true;
                    SaveBackUpFile();
                }
                else if (readAgain)
                {
                    IsWritingReading = true;
                    await Task.Run(() => ReadSingleDevice(Comm.ConnectedComm, device));
                    IsWritingReading = false;
                    GenerateGroupStr(device);
                    GenerateSceneStr(device);
                    if (device == selectDaliDeviceItem)
                    {
                        SelectDaliDevice(device);
                    }
                }
            }
            catch (Exception ex)
            {
                IsWritingReading = false;
                WriteLog.WritingLog("Special command " + name, ex.Message);
            }
        }

        #endregion
    }
}

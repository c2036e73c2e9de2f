/*
 * Turns menu actions into RelayCommand objects for a view model that edits a tree of projects,
 * main equipment, DALI channels and devices, and that drives a bus connection. Each command
 * property builds its RelayCommand on first read and keeps it in a backing field, so later reads
 * return the same instance. Adding commands build new objects, hang them under the selected
 * project, equipment or channel, and set IsDcaProjectChanged; device adds also re-sort the list
 * and write a backup. Commands that need the bus first go through CheckAndCreatConnection,
 * incoming frames reach HandleFrameReceived while connected, and DisconnectDaliComm detaches that
 * handler before releasing the connection. Every command body runs inside a catch of Exception
 * that drops, logs or shows the error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using MireNia.ClassContent;
using MireNia.View;
using AcceptanceTest;
using MireNia.Properties;
using DaliClient = System.IO.DaliClient;
using DaliEventReceivedHandler = System.IO.ClientInterface.DaliEventReceivedHandler;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {


        #region Commands

        #region Menu Related Commands

        #region Device Operation

        #region Add Device

        /// <summary>
        /// Adds AddingPbmBmsNumer devices of one fixed name and type to the first CD device of the
        /// selected channel, stopping early when the equipment's limit is reached. The four PB
        /// commands below follow the same steps and differ only in the count field, the name and
        /// the device_type.
        /// </summary>
        public ICommand AddPbmBmsCommand
        {
            get
            {
                // The ?? assignment creates the command once on first read; every later read
                // returns the cached object, so bindings never get a new instance.
                return _addPbmBmsCommand ?? (_addPbmBmsCommand = new RelayCommand(o =>
                {
                    try
                    {
                        // With no channel selected nothing is added, and the project is not marked
                        // changed or backed up.
                        if (selectDaliChannel == null)
                            return;
                        // Equipment with hardware version 2.1 or 2.2 (made by AddGateway2Command
                        // and AddGatewayMinusCommand) takes none of these devices; the command
                        // ends before any state changes.
                        if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                            return;
                        // If the channel is capable of accommodating additional devices, continue
                        for (int i = 0; i < AddingPbmBmsNumer; i++)
                        {
                            // The limit is checked before each device, so a partial batch is kept.
                            // Example: with AddingPbmBmsNumer 5 and 62 entries already in
                            // DeviceList on a 1.1 gateway, two devices are added and the third
                            // pass breaks.
                            if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                            {
                                // For versions 1.1 and 1.2 the limit is 64 entries in DeviceList,
                                // which AddNewGatewayCh empties when new equipment is created.
                                if (DeviceList.Count >= 64)
                                {
                                    break;
                                }
                            }
                            else if (selectMainEquipItem.HwVersion == "2.0")
                            {
                                // For version 2.0 the limit is 16 devices in the first CD device's
                                // list of this channel. Any other version, such as the empty one
                                // given to type 5 equipment, has no limit here.
                                if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                {
                                    break;
                                }
                            }
                            // The belongto fields tie the device to the current channel, equipment
                            // and project selection; device_type is fixed per command (140 here).
                            DaliDevice device = new DaliDevice()
                            {
                                Name = "BRANELIX PBM-4W BMS",
                                id = GetId(),
                                device_type = 140,
                                belongto_ch = selectDaliChannel.Id,
                                belongto_mainEquip = selectMainEquipItem.Id,
                                belongto_project = selectProjItem.Id
                            };
                            // The selection moves to each new device in turn, so after the loop
                            // the last one added is selected.
                            selectDaliDeviceItem = device;
                            // Sub-entries are built before the device is placed in the channel;
                            // AddMultiChannelDevice does nothing unless the device reports IsPb or
                            // IsSba.
                            AddMultiChannelDevice(device);
                            // Place the device in the channel under the first CD device
                            selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(device);
                            // DeviceList is keyed by the device id, so this assignment replaces
                            // any entry already stored under the same id.
                            DeviceList[device.id] = device;
                        }
                        // These closing steps run even when the loop added nothing because the
                        // limit was already reached.
                        IsSubmenuItemOpen = false;
                        IsDcaProjectChanged = true;
                        // The device list is re-sorted with the sort order stored in the user
                        // settings before the backup file is written.
                        SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                        SaveBackUpFile();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Same steps as AddPbmBmsCommand, repeated AddingPb2BmsNumer times, with device_type 123
        /// and its own name.
        /// </summary>
        public ICommand AddPb2BmsCommand
        {
            get
            {
                return _addPb2BmsCommand ?? (_addPb2BmsCommand = new RelayCommand(o =>
                {
                    try
                    {
                        // A missing channel ends the command before the version check.
                        if (selectDaliChannel == null)
                            return;
                        if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                            return;
                        // If the channel is capable of accommodating additional devices, continue
                        for (int i = 0; i < AddingPb2BmsNumer; i++)
                        {
                            // Example for version 2.0: with 15 devices already under the first CD
                            // device and AddingPb2BmsNumer 3, one device is added and the next
                            // pass breaks on the limit of 16.
                            if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                            {
                                if (DeviceList.Count >= 64)
                                {
                                    break;
                                }
                            }
                            else if (selectMainEquipItem.HwVersion == "2.0")
                            {
                                if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                {
                                    break;
                                }
                            }

                            // Every device in a batch gets the same name; GetId supplies the id
                            // that later keys DeviceList.
                            DaliDevice device = new DaliDevice()
                            {
                                Name = "BRANELIX PB2 BMS",
                                id = GetId(),
                                device_type = 123,
                                belongto_ch = selectDaliChannel.Id,
                                belongto_mainEquip = selectMainEquipItem.Id,
                                belongto_project = selectProjItem.Id
                            };
                            selectDaliDeviceItem = device;
                            AddMultiChannelDevice(device);
                            // Place the device in the channel under the first CD device
                            selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(device);
                            // The device is listed both in its CD device's collection and in
                            // DeviceList, which the 1.x limit counts.
                            DeviceList[device.id] = device;
                        }
                        IsSubmenuItemOpen = false;
                        IsDcaProjectChanged = true;
                        SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                        SaveBackUpFile();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Same steps as AddPbmBmsCommand, repeated AddingPb4BmsNumer times, with device_type 124.
        /// </summary>
        public ICommand AddPb4BmsCommand
        {
            get
            {
                return _addPb4BmsCommand ?? (_addPb4BmsCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectDaliChannel == null)
                            return;
                        if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                            return;
                        // If the channel is capable of accommodating additional devices, continue
                        for (int i = 0; i < AddingPb4BmsNumer; i++)
                        {
                            // The 1.x limit counts every entry in DeviceList, not only the devices
                            // of the selected channel.
                            if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                            {
                                if (DeviceList.Count >= 64)
                                {
                                    break;
                                }
                            }
                            else if (selectMainEquipItem.HwVersion == "2.0")
                            {
                                if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                {
                                    break;
                                }
                            }

                            // AddMultiChannelDevice later builds one sub-entry per channelNum of
                            // this device when it is a PB device.
                            DaliDevice device = new DaliDevice()
                            {
                                Name = "BRANELIX PB4 BMS",
                                id = GetId(),
                                device_type = 124,
                                belongto_ch = selectDaliChannel.Id,
                                belongto_mainEquip = selectMainEquipItem.Id,
                                belongto_project = selectProjItem.Id
                            };
                            selectDaliDeviceItem = device;
                            AddMultiChannelDevice(device);
                            // Place the device in the channel under the first CD device
                            selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(device);
                            DeviceList[device.id] = device;
                        }
                        IsSubmenuItemOpen = false;
                        IsDcaProjectChanged = true;
                        SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                        SaveBackUpFile();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Same steps as AddPbmBmsCommand, repeated AddingPb6BmsNumer times, with device_type 125.
        /// </summary>
        public ICommand AddPb6BmsCommand
        {
            get
            {
                return _addPb6BmsCommand ?? (_addPb6BmsCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectDaliChannel == null)
                            return;
                        if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                            return;
                        // If the channel is capable of accommodating additional devices, continue
                        for (int i = 0; i < AddingPb6BmsNumer; i++)
                        {
                            if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                            {
                                if (DeviceList.Count >= 64)
                                {
                                    break;
                                }
                            }
                            else if (selectMainEquipItem.HwVersion == "2.0")
                            {
                                // Only the first CD device of the channel is counted and filled;
                                // other CD devices of the channel are not used by this command.
                                if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                {
                                    break;
                                }
                            }

                            // A count of zero or less in AddingPb6BmsNumer skips the loop but
                            // still marks the project changed and saves a backup.
                            DaliDevice device = new DaliDevice()
                            {
                                Name = "BRANELIX PB6 BMS",
                                id = GetId(),
                                device_type = 125,
                                belongto_ch = selectDaliChannel.Id,
                                belongto_mainEquip = selectMainEquipItem.Id,
                                belongto_project = selectProjItem.Id
                            };
                            selectDaliDeviceItem = device;
                            AddMultiChannelDevice(device);
                            // Place the device in the channel under the first CD device
                            selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(device);
                            DeviceList[device.id] = device;
                        }
                        IsSubmenuItemOpen = false;
                        IsDcaProjectChanged = true;
                        SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                        SaveBackUpFile();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Same steps as AddPbmBmsCommand, repeated AddingPb8BmsNumer times, with device_type 126.
        /// </summary>
        public ICommand AddPb8BmsCommand
        {
            get
            {
                return _addPb8BmsCommand ?? (_addPb8BmsCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectDaliChannel == null)
                            return;
                        // The early return happens before the loop, so no device, sort or backup
                        // takes place on 2.1 or 2.2 equipment.
                        if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                            return;
                        // If the channel is capable of accommodating additional devices, continue
                        for (int i = 0; i < AddingPb8BmsNumer; i++)
                        {
                            if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                            {
                                if (DeviceList.Count >= 64)
                                {
                                    break;
                                }
                            }
                            else if (selectMainEquipItem.HwVersion == "2.0")
                            {
                                if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                {
                                    break;
                                }
                            }

                            // The initializer reads the current selections on each pass, so all
                            // devices of a batch share channel, equipment and project.
                            DaliDevice device = new DaliDevice()
                            {
                                Name = "BRANELIX PB8 BMS",
                                id = GetId(),
                                device_type = 126,
                                belongto_ch = selectDaliChannel.Id,
                                belongto_mainEquip = selectMainEquipItem.Id,
                                belongto_project = selectProjItem.Id
                            };
                            selectDaliDeviceItem = device;
                            AddMultiChannelDevice(device);
                            // Place the device in the channel under the first CD device
                            selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(device);
                            DeviceList[device.id] = device;
                        }
                        IsSubmenuItemOpen = false;
                        IsDcaProjectChanged = true;
                        SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                        SaveBackUpFile();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Adds AddingSbaNumer virtual devices to the first CG device of the selected channel;
        /// unlike the PB commands there is no early return for versions 2.1 and 2.2.
        /// </summary>
        public ICommand AddSbaCommand
        {
            get
            {
                return _addSbaCommand ?? (_addSbaCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectDaliChannel == null)
                            return;
                        // If the channel is capable of accommodating additional devices, continue
                        for (int i = 0; i < AddingSbaNumer; i++)
                        {
                            // Versions 1.1 and 1.2 use the same 64-entry DeviceList limit as the
                            // PB commands.
                            if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                            {
                                if (DeviceList.Count >= 64)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // Every other version, including 2.0, 2.1, 2.2 and the empty one,
                                // is limited to 64 devices in the first CG device's list of the
                                // channel.
                                if (selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Count >= 64)
                                {
                                    break;
                                }
                            }

                            // These devices are created with isVirtual set, which
                            // AddMultiChannelDevice copies to each sub-entry.
                            DaliDevice device = new DaliDevice()
                            {
                                Name = "BRANELIX SBA",
                                id = GetId(),
                                device_type = 25,
                                belongto_ch = selectDaliChannel.Id,
                                belongto_mainEquip = selectMainEquipItem.Id,
                                belongto_project = selectProjItem.Id,
                                isVirtual = true
                            };
                            selectDaliDeviceItem = device;
                            AddMultiChannelDevice(device);
                            // The device goes into ItemCgDevice[0] rather than ItemCdDevice[0], so
                            // it counts against the CG limit above.
                            selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Add(device);
                            DeviceList[device.id] = device;
                        }
                        IsSubmenuItemOpen = false;
                        IsDcaProjectChanged = true;
                        SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                        SaveBackUpFile();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Rebuilds a device's per-channel sub-entries; devices that are neither PB nor SBA keep
        /// their list untouched.
        /// </summary>
        public void AddMultiChannelDevice(DaliDevice device)
        {
            if(!device.IsPb && !device.IsSba)
                return;
            // Clearing first makes a repeated call replace the sub-entries instead of adding a
            // second set.
            device.ItemMultiChannelDevice.Clear();
            // One sub-entry is made per channelNum; a channelNum of zero leaves the list empty.
            for (int i = 0; i < device.channelNum; i++)
            {
                // Sub-entries of an SBA device get type 501, those of a PB device 500.
                int deviceType = device.IsSba ? 501 : 500;
                // Each sub-entry shares the parent's id, address and ownership. Example: with
                // DisplayName "X" and channelNum 3 the names are "X _ 1", "X _ 2" and "X _ 3".
                device.ItemMultiChannelDevice.Add(new DaliDevice()
                {
                    id = device.id,
                    short_address = device.short_address,
                    belongto_ch = device.belongto_ch,
                    belongto_mainEquip = device.belongto_mainEquip,
                    belongto_project = device.belongto_project,
                    device_type = deviceType,
                    DisplayName = device.DisplayName + string.Format(" _ {0}", i + 1),
                    isVirtual = device.isVirtual,
                    isExisting = device.isExisting
                });
            }
        }
        /// <summary>
        /// Errors while adding a project are written to the log, not shown.
        /// </summary>
        public ICommand NewProjectCommand
        {
            get
            {
                return _newProjectCommand ?? (_newProjectCommand = new RelayCommand(o =>
                {
                    try
                    {
                        AddNewProject();
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog("Add a new project", ex.Message);
                    }
                }));
            }
        }
        private void AddNewProject()
        {
            // The Id is one more than the last project's Id in the list, or 0 for an empty list.
            // Example: a list whose last Id is 3 gives Id 4.
            ProjectItem projectItem = new ProjectItem()
            {
                Id = ((TreeViewItemsProject.Count == 0) ? (0) : (TreeViewItemsProject[TreeViewItemsProject.Count - 1].Id + 1)),
                Date = DateTime.Now,
            };
            // The name is the localized word for project, with "Project" as the fallback text,
            // followed by the Id, for example "Project 4".
            projectItem.Name = string.Format("{0} {1}", LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_PROJECT", "Project"), projectItem.Id);
            TreeViewItemsProject.Add(projectItem);
            // The new project becomes the selection, so later add commands place equipment under
            // it.
            selectProjItem = projectItem;
            IsDcaProjectChanged = true;
        }


        #endregion

        #region Load Device
        /// <summary>
        /// Load failures are shown in a message box with a localized prefix and the exception text.
        /// </summary>
        public ICommand LoadProjectCommand
        {
            get
            {
                return _loadProjectCommand ?? (_loadProjectCommand = new RelayCommand(o =>
                {
                    try
                    {
                        OpenProjectFile();
                        // The backup is written only after OpenProjectFile returns; if it throws,
                        // no backup is made.
                        SaveBackUpFile();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get( "LNG_DLG_LOAD_FAIL") + " " + ex.Message);
                    }
                }));
            }
        }

        #endregion

        #region Save Device
        /// <summary>
        /// Errors while saving are written to the log only.
        /// </summary>
        public ICommand SaveProjectCommand
        {
            get
            {
                return _saveProjectCommand ?? (_saveProjectCommand = new RelayCommand(o =>
                {
                    try
                    {
                        // The selected device's parameters are saved first unless isUpdating is
                        // set, then the selected timer time's, and only then the project file.
                        if (selectDaliDeviceItem != null && (!isUpdating))
                        {
                            SaveDevicePara(selectDaliDeviceItem);
                        }
                        if (selectTimerTime != null)
                        {
                            SaveTimerPara(selectTimerTime);
                        }
                        SaveProjectFile();
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog("Save a project", ex.Message);
                    }
                }));
            }
        }
        #endregion

        #region AddTimer
        /// <summary>
        /// Adds a virtual, offline timer (MainEquipType 1) to the selected project and loads its
        /// holiday and special-day lists into the grids.
        /// </summary>
        public ICommand AddTimerCommand
        {
            get
            {
                return _addTimerCommand ?? (_addTimerCommand = new RelayCommand(o =>
                {
                    try
                    {
                        // Without a selected project nothing is created.
                        if (selectProjItem == null) return;
                        // The Id is one more than the last equipment's Id in the project, or 0
                        // when the project has none.
                        var mainEquipment = new MainEquipment()
                        {
                            Id = (selectProjItem.ItemMainEquipments.Count == 0) ? (0) : (selectProjItem.ItemMainEquipments[selectProjItem.ItemMainEquipments.Count - 1].Id + 1),
                            ProjId = selectProjItem.Id,
                            MainEquipType = 1,
                            Name = "Timer",
                            IsOnline = false,
                            IsVirtual = true
                        };
                        selectProjItem.ItemMainEquipments.Add(mainEquipment);
                        // The grid collections are emptied before the timer's entries are copied
                        // in, so only the new timer's rows appear.
                        TimerHolidayCollection.Clear();
                        TimerSpecialDayCollection.Clear();
                        // This fills HolidayDictionary and SpecialDayDictionary under the new
                        // equipment's Id, which the loops below read.
                        AddNewTimerDetails(selectProjItem.Id, mainEquipment);
                        // The grids show the new timer's holidays and special days.
                        foreach (TimerHoliday holiday in HolidayDictionary[mainEquipment.Id])
                        {
                            TimerHolidayCollection.Add(holiday);
                        }
                        foreach (TimerSpecialDay specialDay in SpecialDayDictionary[mainEquipment.Id])
                        {
                            TimerSpecialDayCollection.Add(specialDay);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Gives a new timer its holiday and special-day data in two places: a single entry in each
        /// of the equipment's own lists, and headerFontSize entries in each dictionary under the
        /// equipment's Id.
        /// </summary>
        private void AddNewTimerDetails(int projId, MainEquipment mainEquipment)
        {
            // Clearing first means any earlier entries on this equipment are dropped.
            mainEquipment.ItemTimerHoliday.Clear();
            mainEquipment.ItemTimerSpecialDay.Clear();
            mainEquipment.ItemTimerHoliday.Add(new TimerHoliday { BelongToMain = mainEquipment.Id, BelongToProject = projId });
            mainEquipment.ItemTimerSpecialDay.Add(new TimerSpecialDay { BelongToMain = mainEquipment.Id, BelongToProject = projId });

            // New collections replace any lists already stored under this Id.
            HolidayDictionary[mainEquipment.Id] = new ObservableCollection<TimerHoliday>();
            SpecialDayDictionary[mainEquipment.Id] = new ObservableCollection<TimerSpecialDay>();

            // The loop count comes from headerFontSize; a value of zero leaves both dictionary
            // lists empty.
            for (int i = 0; i < headerFontSize; i++)
            {
                // Each entry starts inactive with Id equal to the loop index and a one-day span
                // from the current time.
                HolidayDictionary[mainEquipment.Id].Add(new TimerHoliday()
                {
                    Id = i,
                    BelongToMain = mainEquipment.Id,
                    Active = false,
                    StartDate = DateTime.Now,
                    EndDate = DateTime.Now.AddDays(1),
                    BelongToProject = projId
                });
                SpecialDayDictionary[mainEquipment.Id].Add(new TimerSpecialDay()
                {
                    Id = i,
                    BelongToMain = mainEquipment.Id,
                    Active = false,
                    StartDate = DateTime.Now,
                    EndDate = DateTime.Now.AddDays(1),
                    BelongToProject = projId
                });
            }
            // The project is marked changed so the new timer is part of the next save.
            IsDcaProjectChanged = true;
        }

        /// <summary>
        /// Builds a gateway's channels from the first DataTableMainDevice row whose type and
        /// hw_version both match, or else from the first row with the same type.
        /// </summary>
        private void AddNewGatewayDetails(int projId, MainEquipment mainEquipment)
        {
            // Existing channels are removed before the row is applied.
            mainEquipment.ItemDaliChannel.Clear();
            DataTable dataTable = DataTableMainDevice;
            bool matchedDevice = false;

            foreach (DataRow dataRow in dataTable.Rows)
            {
                // The row values are parsed and compared as text; a "type" value that is not a
                // number makes int.Parse throw.
                if (mainEquipment.MainEquipType == int.Parse(dataRow["type"].ToString()) && mainEquipment.HwVersion == dataRow["hw_version"].ToString())
                {
                    matchedDevice = true;
                    AddNewGatewayCh(dataRow, mainEquipment);
                    break;
                }
            }
            // The fallback lets equipment with a version missing from the table, such as the empty
            // version of type 5, still take that type's layout.
            if (matchedDevice == false)
            {
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    // If no row has this type, no channels are added and ItemDaliChannel stays
                    // empty.
                    if (mainEquipment.MainEquipType == int.Parse(dataRow["type"].ToString()))
                    {
                        AddNewGatewayCh(dataRow, mainEquipment);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Names the equipment from the row and creates ch_num channels, each holding cd_num CD
        /// devices.
        /// </summary>
        private void AddNewGatewayCh(DataRow dataRow, MainEquipment mainEquipment)
        {
            // The row's name value is used as a key for the localized text.
            mainEquipment.Name = LanguageSwitch.XmlLangDictionary.Get(dataRow["name"].ToString());
            int chNum = int.Parse(dataRow["ch_num"].ToString());
            int cdNum = int.Parse(dataRow["cd_num"].ToString());
            // Example: ch_num 2 and cd_num 1 give channels 0 and 1, each with one CdDevice, so
            // ItemCdDevice[0] exists for the PB add commands.
            for (int i = 0; i < chNum; i++)
            {
                // The channel number is the loop index cast to byte.
                mainEquipment.ItemDaliChannel.Add(new DaliChannel((byte)i, mainEquipment.Id, mainEquipment.ProjId));
                for (int j = 0; j < cdNum; j++)
                {
                    mainEquipment.ItemDaliChannel[i].ItemCdDevice.Add(new CdDevice());
                }
            }
            // The device list and device selection are reset because the new equipment starts
            // without devices.
            DeviceList.Clear();
            selectDaliDeviceItem = null;
            IsDcaProjectChanged = true;
        }

        /// <summary>
        /// Creates main equipment of the given type and version in the selected project, builds its
        /// channels, and selects it with its first channel.
        /// </summary>
        private void AddNewMainEquip(int mainType, string hwVersion)
        {
            if (selectProjItem == null) return;
            // The Id is one more than the last equipment's Id in the project, or 0 when it has
            // none.
            var mainEquipment = new MainEquipment()
            {
                Id = (selectProjItem.ItemMainEquipments.Count == 0) ? (0) : (selectProjItem.ItemMainEquipments[selectProjItem.ItemMainEquipments.Count - 1].Id + 1),
                ProjId = selectProjItem.Id,
                HwVersion = hwVersion,
                MainEquipType = mainType,
                IsOnline = false,
                IsVirtual = true
            };
            // Type 5 equipment is the only kind created as real and online; all other types start
            // virtual and offline.
            if (mainType == 5)
            {
                mainEquipment.IsVirtual = false;
                mainEquipment.IsOnline = true;
            }
            // Channels must exist before the next line, which selects channel 0.
            AddNewGatewayDetails(selectProjItem.Id, mainEquipment);
            // If the table gave no channels, this indexing throws, and the equipment is not added
            // to the project.
            selectDaliChannel = mainEquipment.ItemDaliChannel[0];
            selectMainEquipItem = mainEquipment;
            // The equipment is added to the project only after its channels and selection are set.
            selectProjItem.ItemMainEquipments.Add(mainEquipment);
            // The screen shows the new equipment (its empty device tree, no device in the grid),
            // which the device list and selection above already belong to.
            SelectProjectNode(mainEquipment);
        }

        /// <summary>
        /// Creates type 2 equipment with hardware version 1.1, which uses the 64-entry DeviceList
        /// limit.
        /// </summary>
        public ICommand AddGatewayCommand
        {
            get
            {
                return _addGatewayCommand ?? (_addGatewayCommand = new RelayCommand(o =>
                {
                    try
                    {
                        AddNewMainEquip(2, "1.1");
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Creates type 2 equipment with hardware version 2.0, which limits PB devices to 16 per
        /// first CD device.
        /// </summary>
        public ICommand AddGateway12Command
        {
            get
            {
                return _addGateway12Command ?? (_addGateway12Command = new RelayCommand(o =>
                {
                    try
                    {
                        AddNewMainEquip(2, "2.0");
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Creates type 3 equipment with version 2.1, which the PB add commands refuse.
        /// </summary>
        public ICommand AddGateway2Command
        {
            get
            {
                return _addGateway2Command ?? (_addGateway2Command = new RelayCommand(o =>
                {
                    try
                    {
                        AddNewMainEquip(3, "2.1");
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Creates type 4 equipment with version 2.2, which the PB add commands also refuse.
        /// </summary>
        public ICommand AddGatewayMinusCommand
        {
            get
            {
                return _addGatewayMinusCommand ?? (_addGatewayMinusCommand = new RelayCommand(o =>
                {
                    try
                    {
                        AddNewMainEquip(4, "2.2");
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Creates type 5 equipment with an empty version, so its channel layout comes from the
        /// type-only table match and the PB add commands apply no limit to it.
        /// </summary>
        public ICommand AddUsbCommand
        {
            get
            {
                return _addUsbCommand ?? (_addUsbCommand = new RelayCommand(o =>
                {
                    try
                    {
                        AddNewMainEquip(5,"");
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        #endregion

        #region ConnectDaliComm
        /// <summary>
        /// Starts a connection; errors raised before the first await inside ConnectDaliComm are
        /// dropped here.
        /// </summary>
        public ICommand ConnectMainEquipmentCommand
        {
            get
            {
                return _connectMainEquipmentCommand ?? (_connectMainEquipmentCommand = new RelayCommand(o =>
                {
                    try
                    {
                        ConnectDaliComm();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        /// <summary>
        /// Connects as every job that needs the gateway does (CheckAndCreatConnection), showing the
        /// connecting text meanwhile.
        /// </summary>
        private async void ConnectDaliComm()
        {
            // The wait text and indeterminate progress stay on until CheckAndCreatConnection
            // completes.
            CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_CONNETTING");
            ProgressIndeterminate = true;
            await CheckAndCreatConnection();
            // Progress is cleared whether the connection succeeded or not, since the result is not
            // checked.
            ProgressIndeterminate = false;
        }


        #endregion

        #region DisconnectDaliComm
        /// <summary>
        /// Releases the active connection, stops device and group identification and resets the
        /// progress and button states.
        /// </summary>
        private void DisconnectDaliComm()
        {
            if (Comm.ConnectedComm != null)
            {
                // The frame handler is removed before the connection is destroyed so no frame
                // reaches HandleFrameReceived afterwards; a new delegate for the same method and
                // target matches the one that was added.
                Comm.ConnectedComm.Transport.MessageReceived -= new DaliEventReceivedHandler(HandleFrameReceived);
                AcceptanceBase.DestroyDaliComm(Comm.ConnectedComm);
                // Clearing ConnectedComm makes the next CheckAndCreatConnection create a new
                // connection.
                Comm.ConnectedComm = null;
            }
            // The identify flags are cleared before the stop tasks run.
            isGroupIdentifyStart = false;
            isStartIdentify = false;
            // Wait blocks the calling thread until each stop task finishes, so both are done
            // before the state below is reset.
            StopAllDevicesIdentify().Wait();
            StopAllGroupsIdentify().Wait();
            Progressing = 0;
            ProgressIndeterminate = false;
            UpdateProgressIndeterminate = false;
            ConnectEnabled = true;

            // When the IsDca setting is on, the disconnect button stays enabled after
            // disconnecting; otherwise it is disabled.
            if (!Settings.Default.IsDca)
            {
                DisconnectEnabled = false;
            }
            else
            {
                DisconnectEnabled = true;
            }

        }
        /// <summary>
        /// Runs DisconnectDaliComm; any error is dropped.
        /// </summary>
        public ICommand DisconnectMainEquipmentCommand
        {
            get
            {
                return _disconnectMainEquipmentCommand ?? (_disconnectMainEquipmentCommand = new RelayCommand(o =>
                {
                    try
                    {
                        DisconnectDaliComm();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        #endregion

        #region HandleFrameReceived

        /// <summary>
        /// Handles a frame from the connection: the low nibble of the first byte picks the group,
        /// and within a group the data type or a flag bit picks the handler.
        /// </summary>
        private void HandleFrameReceived(byte[] buffer)
        {
            // Frames that IsFrameValid rejects are ignored before any byte is read.
            if (!DaliClient.DaliExpect.IsFrameValid(buffer))
                return;

            // Example: a first byte of 0x12 gives source 1 and group 2.
            int source = buffer[0] >> 4;
            int group = buffer[0] & 0x0F;

            if (group == 2)
            {
                // In group 2, data types 2, 11 and 15 go to three addressing handlers; any other
                // type is ignored.
                if (DaliClient.DaliExpect.GetDataType(buffer) == 2)
                {
                    // Types 2 and 11 pass bytes 2 to 9, eight values in all.
                    DaliAddressingBaseInfoReceived(buffer[2], buffer[3], buffer[4], buffer[5], buffer[6], buffer[7], buffer[8], buffer[9]);
                }
                else if (DaliClient.DaliExpect.GetDataType(buffer) == 11)
                {
                    DaliAddressingAdditionalInfoReceived(buffer[2], buffer[3], buffer[4], buffer[5], buffer[6], buffer[7], buffer[8], buffer[9]);
                }
                else if (DaliClient.DaliExpect.GetDataType(buffer) == 15)
                {
                    // Type 15 passes only bytes 2 to 6.
                    DaliAddressingAdditionalInfo2Received(buffer[2], buffer[3], buffer[4], buffer[5], buffer[6]);
                }
            }
            else if (group == 4)
            {
                // In group 4 only frames with the top bit of the second byte set are handled.
                if ((buffer[1] & 0x80) != 0) //From DALI
                {
                    // The low seven bits give 0 to 127. Example: 0xC5 masks to 69.
                    byte address = (byte)(buffer[1] & 0x7F);
                    // Values above 63 are lowered by 63, so 64 becomes 1 and 127 becomes 64; 69
                    // from the example becomes 6.
                    if (address > 63)
                    {
                        address -= 63;
                    }

                    // Eight bytes starting at DaliInfoStartIdx are copied out and passed as the
                    // serial number.
                    byte[] serialno = new byte[8];
                    Array.Copy(buffer, (int)DaliClient.DaliExpect.DaliInfoStartIdx, serialno, 0, 8);
                    DaliAddressingSerialNumReceived(address, serialno);
                }
            }
        }
        #endregion

        #region Open Monitor
        /// <summary>
        /// Opens a monitor window on the connection, creating the connection first when none
        /// exists; if none can be made, no window opens.
        /// </summary>
        public ICommand OpenMonitorCommand
        {
            get
            {
                return _openMonitorCommand ?? (_openMonitorCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        // The monitor lists the frames of the connection, made first when there is
                        // none, for as long as it is open.
                        if (!await CheckAndCreatConnection())
                            return;
                        // The window receives the transport of the current connection.
                        DaliMonitorView monitorView = new DaliMonitorView(Comm.ConnectedComm.Transport);
                        monitorView.Show();
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        #endregion

        #region Search Device

        /// <summary>
        /// Opens the device search window with this view model as data context, after offering to
        /// sync the device count and saving a backup when needed.
        /// </summary>
        public ICommand OpenSearchDaliDeviceCommand
        {
            get
            {
                return _openSearchDaliDeviceCommand ?? (_openSearchDaliDeviceCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        // When a search window is already open it is restored and focused by
                        // IsSearchViewOpen, and no second window is made.
                        if (IsSearchViewOpen()) return;
                        // A pending device-count change is offered for sync first; OK downloads it
                        // for the selected channel, Cancel clears the flag so later commands do
                        // not ask again.
                        if (isDeviceNumChanged)
                        {
                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_SYNC_BINDING_TOOLTIP"), "", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                // This reads selectDaliChannel.Id, so a missing channel throws
                                // here and the window does not open.
                                await DownLoadDeviceNum(selectDaliChannel.Id);
                            }
                            else { isDeviceNumChanged = false; }
                        }
                        if (selectDaliDeviceItem != null && selectMainEquipItem != null)
                        {
                            // The missing-parameter list is reset only when both a device and
                            // equipment are selected.
                            missingParaList = new List<Parameter>();
                            // A backup is written only while IsRadioParaChecked is set.
                            if (IsRadioParaChecked)
                            {
                                IsDcaProjectChanged = true;
                                SaveBackUpFile();
                            }
                        }

                        // The selected project is recorded in ToSaveProjectItem before the window
                        // opens.
                        ToSaveProjectItem = selectProjItem;
                        searchDaliDevices = new MireNia.View.DaliDeviceSearchView();
                        searchDaliDevices.DataContext = this;
                        // WaitVisibility is set before the window is shown.
                        WaitVisibility = Visibility.Visible;
                        //回到中间弹出
                        searchDaliDevices.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        //置顶
                        searchDaliDevices.Topmost = true;
                        // Show is modeless, so this command finishes while the search window stays
                        // open.
                        searchDaliDevices.Show();

                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        /// <summary>
        /// Opens the replace flow: connects first, offers the device-count sync, then either asks
        /// type 5 equipment for a replace method or opens the replace window.
        /// </summary>
        public ICommand ReplaceDaliDeviceCommand
        {
            get
            {
                return _replaceDaliDeviceCommand ?? (_replaceDaliDeviceCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        // An already open replace window ends the command before anything else
                        // runs.
                        if (IsReplaceViewOpen())
                            return;
                        CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_CONNETTING");
                        ProgressIndeterminate = true;
                        // If no connection can be made, progress is turned off and the command
                        // stops.
                        if (!await CheckAndCreatConnection())
                        {
                            ProgressIndeterminate = false;
                            return;
                        }
                        // Same sync prompt as the search command: OK downloads the count for the
                        // selected channel, Cancel clears the flag.
                        if (isDeviceNumChanged)
                        {
                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_SYNC_BINDING_TOOLTIP"), "", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                await DownLoadDeviceNum(selectDaliChannel.Id);
                            }
                            else { isDeviceNumChanged = false; }
                        }
                        if (selectDaliDeviceItem != null && selectMainEquipItem != null)
                        {
                            missingParaList = new List<Parameter>();
                            if (IsRadioParaChecked)
                            {
                                IsDcaProjectChanged = true;
                                SaveBackUpFile();
                            }
                        }

                        ToSaveProjectItem = selectProjItem;
                        // Only type 5 equipment gets the modal method dialog, with
                        // ReplaceAddrMethod preset to DEVICE_REPLACE_METHOD.
                        if (selectMainEquipItem.MainEquipType == 5)
                        {
                            ReplaceAddrMethod = (uint)DialogResult.DEVICE_REPLACE_METHOD;
                            DaliDeviceReplaceMethodView replaceMethodView = new DaliDeviceReplaceMethodView();
                            replaceMethodView.DataContext = this;
                            replaceMethodView.Topmost = true;
                            // ShowDialog blocks until the dialog closes, so the check below sees
                            // the method chosen in it.
                            replaceMethodView.ShowDialog();
                        }

                        // When type 5 equipment keeps DEVICE_REPLACE_METHOD, no replace window is
                        // opened here; every other case opens DeviceReplaceView.
                        if (selectMainEquipItem.MainEquipType == 5 && ReplaceAddrMethod == (uint)DialogResult.DEVICE_REPLACE_METHOD)
                        {

                        }
                        else
                        {
                            // The replace window shares this view model as its data context.
                            DeviceReplaceView replaceDaliDevices = new DeviceReplaceView();
                            replaceDaliDevices.DataContext = this;
                            WaitVisibility = Visibility.Visible;
                            //回到中间弹出
                            replaceDaliDevices.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            //置顶
                            replaceDaliDevices.Topmost = true;
                            replaceDaliDevices.Show();
                        }

                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        #endregion

        #region ConfigAd  ConfigMainEquipment
        public ICommand ConfigMainEquipmentCommand
        {
            get
            {
                return _configMainEquipmentCommand ?? (_configMainEquipmentCommand = new RelayCommand(o =>
                {
                    try
                    {
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        #endregion


        #endregion

        #region Parameter Operation

        #region Write
        /// <summary>
        /// Writes all parameters: timer parameters for type 1 equipment, otherwise the selected
        /// device's parameters with a fresh missing-parameter list.
        /// </summary>
        public ICommand WriteAllParaCommand
        {
            get
            {
                return _writeAllParaCommand ?? (_writeAllParaCommand = new RelayCommand(o =>
                {
                    try
                    {
                        // This reads MainEquipType directly, so with no equipment selected it
                        // throws and the catch logs and shows the error.
                        if (selectMainEquipItem.MainEquipType == 1)
                        {
                            WriteTimerParameters();
                        }
                        else if (selectDaliDeviceItem != null && selectMainEquipItem != null)
                        {
                            // The list is reset before each full write.
                            missingParaList = new List<Parameter>();
                            WriteDaliDeviceParameters(true);
                        }
                        // The Done entry is logged after either branch, including when no device
                        // was selected and nothing was written.
                        WriteLog.WritingLog($"Write parameters to {selectMainEquipItem?.MainEquipType},{selectMainEquipItem?.Ip}", "Done");
                    }
                    catch (Exception ex)
                    {
                        // Errors are both logged and shown, with the equipment's IP in the
                        // message.
                        WriteLog.WritingLog($"Write parameters to {selectMainEquipItem?.MainEquipType},{selectMainEquipItem?.Ip}", ex.Message);
                        MessageBox.Show("Write parameters to " + selectMainEquipItem?.Ip + ": " + ex.Message);
                    }
                }));
            }
        }
        /// <summary>
        /// Same branches as the full write, but passes false and keeps the current
        /// missing-parameter list; no Done entry is logged.
        /// </summary>
        public ICommand WritePartialParaCommand
        {
            get
            {
                return _writePartialParaCommand ?? (_writePartialParaCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectMainEquipItem.MainEquipType == 1)
                        {
                            WriteTimerParameters();
                        }
                        else if (selectDaliDeviceItem != null && selectMainEquipItem != null)
                        {
                            // The false argument separates this partial write from the full write
                            // above.
                            WriteDaliDeviceParameters(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog($"Write parameters to {selectMainEquipItem?.MainEquipType},{selectMainEquipItem?.Ip}", ex.Message);
                        MessageBox.Show("Write parameters to " + selectMainEquipItem?.Ip + ": " + ex.Message);
                    }
                }));
            }
        }
        /// <summary>
        /// Writes the groups; errors are logged and shown.
        /// </summary>
        public ICommand WriteGroupCommand
        {
            get
            {
                return _writeGroupCommand ?? (_writeGroupCommand = new RelayCommand(o =>
                {
                    try
                    {
                        WriteGroup();
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog($"Write group to {selectMainEquipItem?.MainEquipType},{selectMainEquipItem?.Ip}", ex.Message);
                        MessageBox.Show("Write parameters to " + selectMainEquipItem?.Ip + ": " + ex.Message);
                    }
                }));
            }
        }
        /// <summary>
        /// Writes the scenes; errors are only shown.
        /// </summary>
        public ICommand WriteSceneCommand
        {
            get
            {
                return _writeSceneCommand ?? (_writeSceneCommand = new RelayCommand(o =>
                {
                    try
                    {
                        WriteScene();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Write parameters to " + selectMainEquipItem.Ip + ": " + ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// Downloads the device count for one channel; errors are shown in a message box.
        /// </summary>
        public ICommand SyncDeviceNumCommand
        {
            get
            {
                return _syncDeviceNumCommand ?? (_syncDeviceNumCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        // The count is synced for the selected device's channel, or the selected
                        // channel's when no device is selected.
                        await DownLoadDeviceNum(selectDaliDeviceItem != null ? selectDaliDeviceItem.belongto_ch : selectDaliChannel.Id);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Write parameters to " + selectMainEquipItem?.Ip + ": " + ex.Message);
                    }
                }));
            }
        }
        #endregion

        #region Read
        /// <summary>
        /// Reads timer parameters for type 1 equipment, otherwise the selected device's parameters;
        /// with no device selected on other types nothing is read.
        /// </summary>
        public ICommand ReadParaCommand
        {
            get
            {
                return _readParaCommand ?? (_readParaCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectMainEquipItem.MainEquipType == 1)
                        {
                            ReadTimerParameters();
                        }
                        else if (selectDaliDeviceItem != null && selectMainEquipItem != null)
                        {
                            ReadDaliDeviceParameters();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Read parameters from " + selectMainEquipItem?.Ip + ": " + ex.Message);
                    }
                }));
            }
        }
        #endregion

        #endregion

        #region DALI Command

        #region CommonDali
        /// <summary>
        /// Opens the DALI command window through OpenDaliCommand; errors raised before its first
        /// await are shown.
        /// </summary>
        public ICommand CommonDaliCommand
        {
            get
            {
                return _commonDaliCommand ?? (_commonDaliCommand = new RelayCommand(o =>
                {
                    try
                    {
                        OpenDaliCommand();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("CommonDaliCommand from " + selectMainEquipItem.Ip + ": " + ex.Message);
                    }
                }));
            }
        }
        //view
        private async void OpenDaliCommand()
        {
            // Progress is shown while the connection is made and identification is stopped.
            CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_CONNETTING");
            ProgressIndeterminate = true;
            // When no connection can be made, progress is cleared and no window opens.
            if (!await CheckAndCreatConnection())
            {
                ProgressIndeterminate = false;
                return;
            }
            // Device identification and then group identification are stopped before the window
            // opens.
            await StopAllDevicesIdentify();
            await StopAllGroupsIdentify();
            ProgressIndeterminate = false;

            // A window is created only when IsDaliCommandSelectOpen returns false, so at most one
            // is opened from here.
            if (!IsDaliCommandSelectOpen())
            {
                MireNia.View.DaliCommandSelect daliCommandSelect = new MireNia.View.DaliCommandSelect();
                daliCommandSelect.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                daliCommandSelect.Topmost = true;
                daliCommandSelect.Show();
            }
        }


        #endregion

        #endregion

        /// <summary>
        /// Returns whether a search window exists and, if so, restores it from minimized and
        /// focuses it.
        /// </summary>
        public static bool IsSearchViewOpen()
        {
            bool isSearchWindowOpen = false;
            // Application.Current.Windows belongs to the UI thread, so this must be called there.
            foreach (Window window in Application.Current.Windows)
            {
                if (window is DaliDeviceSearchView)
                {
                    isSearchWindowOpen = true;
                    // Only the first matching window is restored and focused; the loop ends there.
                    window.WindowState = WindowState.Normal;
                    window.Focus();
                    break;
                }
            }
            // False means no search window was found and nothing was changed.
            return isSearchWindowOpen;
        }

        #endregion

        #endregion

    }
}

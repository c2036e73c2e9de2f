/*
 * Adds devices to the selected channel, keeps per-type counts for the add menu, and builds a pair
 * of parameter ids for the current etsDevice. Each Add...Command reads its own Adding...Numer
 * count and creates up to that many DaliDevice objects, each with a fresh id from GetId. The
 * command stops early at a limit set by the main equipment's HwVersion, and puts every new device
 * both in the selected channel's first group list and in DeviceList under its id. After the loop
 * it marks the project changed, sorts with the saved SortIndex, writes a backup and closes the
 * submenu. All commands depend on selectDaliChannel, selectMainEquipItem and selectProjItem being
 * set beforehand; with no channel selected they do nothing.
 */
using System;
using System.Linq;
using System.Windows.Input;


using System.ComponentModel;

using System.Windows;
using System.Xml.Serialization;
using System.Windows.Controls;
using Newtonsoft.Json;
using System.Data;
using RelayCommand = MireNia.ClassContent.RelayCommand;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {
        #region IsSearchEnabled

        /// <summary>
        /// Bindable flag backed by _isDaliDeviceSearchEnabled; the setter raises a change
        /// notification only when the value really changes, so bindings are not refreshed by
        /// repeated assignments of the same value.
        /// </summary>
        public bool IsDaliDeviceSearchEnabled
        {
            get
            {
                return _isDaliDeviceSearchEnabled;
            }
            set
            {
                if (_isDaliDeviceSearchEnabled != value)
                {
                    _isDaliDeviceSearchEnabled = value;
                    OnPropertyChanged(o => o.IsDaliDeviceSearchEnabled);
                }
            }
        }

        /// <summary>
        /// Works as a one-shot pulse rather than a stored state. Assigning true stores it, notifies
        /// listeners with true, then immediately assigns false through the same setter, which
        /// notifies again. The field therefore rests at false after every assignment, and the
        /// nested call stops because the check below fails on false. Unlike the other setters here,
        /// it notifies even when the value is unchanged.
        /// </summary>
        public bool IsSearchWinClose
        {
            get
            {
                return _isSearchWinClose;
            }
            set
            {
                _isSearchWinClose = value;
                OnPropertyChanged("IsSearchWinClose");

                // Resetting through the property, not the field, is what makes listeners see the
                // false that follows the true.
                if (IsSearchWinClose == true)
                { IsSearchWinClose = false; }
            }
        }
        #endregion

        #region add items

        /// <summary>
        /// Returns two ids, both prefixed with etsDevice.Id and "_": index 0 built from paraM and
        /// index 1 from paraR. The program id is first taken from DataTableMainDevice, and then the
        /// P and R numbers are computed from deviceNum, and for "7404" also from chNum. If no row
        /// matches, or the program id or hardware id has no branch below, both parts stay empty and
        /// each element is just etsDevice.Id followed by "_".
        /// </summary>
        public string[] GetEtsParaId(int deviceNum, int chNum = 0)
        {
            string etsPid = "";
            DataTable Table = DataTableMainDevice;
            // Scans rows in table order and keeps the first program_id that occurs as a substring
            // of the hardware-to-program id. Because the test is Contains and not equality, row
            // order decides the result when several program ids fit.
            foreach (DataRow dataRow in Table.Rows)
            {
                if (etsDevice.Hardware2Program.Id.Contains(dataRow["program_id"].ToString()))
                {
                    etsPid = dataRow["program_id"].ToString();
                    break;
                }
            }
            string paraM = "";
            string paraR = "";
            // Each branch fixes a base offset and a stride per device, so every deviceNum gets its
            // own block of parameter numbers.
            if (etsPid == "7401")
            {
                // The "7401" program has two layouts, chosen by which hardware code the
                // hardware-to-program id contains; when it contains neither, both parts stay
                // empty.
                if (etsDevice.Hardware2Program.Id.Contains("DCDD"))
                {
                    // P and R use different strides here. For deviceNum 2: _p = 2*33+181 = 247 and
                    // _r = 2*77+181 = 335, giving P-247_R-335 for paraM and P-248_R-336 for paraR.
                    int _p = deviceNum * 33 + 181;
                    int _r = deviceNum * 77 + 181;
                    paraM = string.Format("M-00C8_A-7401-10-DCDD_P-{0}_R-{1}", _p, _r);
                    paraR = string.Format("M-00C8_A-7401-10-DCDD_P-{0}_R-{1}", _p + 1, _r + 1);
                }
                else if (etsDevice.Hardware2Program.Id.Contains("EB6E"))
                {
                    // P and R share one number. For deviceNum 2: 2*24+196 = 244, so paraM is
                    // P-244_R-244 and paraR is P-245_R-245.
                    int _p = deviceNum * 24 + 196;
                    paraM = string.Format("M-00C8_A-7401-10-EB6E_P-{0}_R-{1}", _p, _p);
                    paraR = string.Format("M-00C8_A-7401-10-EB6E_P-{0}_R-{1}", _p + 1, _p + 1);
                }
            }
            else if (etsPid == "7405")
            {
                // Same P=R scheme with base 180. For deviceNum 1: 1*24+180 = 204, giving
                // P-204_R-204 and P-205_R-205.
                int _p = deviceNum * 24 + 180;
                paraM = string.Format("M-00C8_A-{0}-10-DD7F_P-{1}_R-{2}", etsPid, _p, _p);
                paraR = string.Format("M-00C8_A-{0}-10-DD7F_P-{1}_R-{2}", etsPid, _p + 1, _p + 1);
            }
            else if (etsPid == "7404")
            {
                // chNum selects one of two parameter blocks with the same stride of 29 but
                // different bases; any chNum other than 0 or 1 leaves both parts empty.
                if (chNum == 0)
                {
                    // For deviceNum 1 on channel 0: 1*29+33 = 62, so paraM is P-62_R-62.
                    int _p = deviceNum * 29 + 33;
                    paraM = string.Format("M-00C8_A-{0}-10-5B28_P-{1}_R-{2}", etsPid, _p, _p);
                    // Here the second id is two numbers past the first, not one as in the other
                    // programs. For the example above, paraR is P-64_R-64.
                    paraR = string.Format("M-00C8_A-{0}-10-5B28_P-{1}_R-{2}", etsPid, _p + 2, _p + 2);
                }
                else if (chNum == 1)
                {
                    // Channel 1 starts at base 2365. For deviceNum 0 the ids are P-2365_R-2365 and
                    // P-2367_R-2367.
                    int _p = deviceNum * 29 + 2365;
                    paraM = string.Format("M-00C8_A-{0}-10-5B28_P-{1}_R-{2}", etsPid, _p, _p);
                    paraR = string.Format("M-00C8_A-{0}-10-5B28_P-{1}_R-{2}", etsPid, _p + 2, _p + 2);
                }
            }
            // The device id is joined with "_" even when the parameter part is empty, so callers
            // always get two non-null strings.
            return new string[] { etsDevice.Id + "_" + paraM, etsDevice.Id + "_" + paraR };

        }

        #region property

        /// <summary>
        /// How many devices AddLampCommand creates per run. Like the other Adding...Numer
        /// properties, it notifies only on a real change. The add commands only read these counts
        /// and never reset them, so a count carries over to the next run.
        /// </summary>
        public int AddingLampNumer
        {
            get
            {
                return _addingLampNumer;
            }
            set
            {
                if (_addingLampNumer != value)
                {
                    _addingLampNumer = value;
                    OnPropertyChanged(o => o.AddingLampNumer);

                }
            }
        }
        /// <summary>
        /// Count read by AddEmLightCommand as its loop bound.
        /// </summary>
        public int AddingEmNumer
        {
            get
            {
                return _addingEmNumer;
            }
            set
            {
                if (_addingEmNumer != value)
                {
                    _addingEmNumer = value;
                    OnPropertyChanged(o => o.AddingEmNumer);
                }
            }
        }

        /// <summary>
        /// Count read by AddLedCommand as its loop bound.
        /// </summary>
        public int AddingLedNumer
        {
            get
            {
                return _addingLedNumer;
            }
            set
            {
                if (_addingLedNumer != value)
                {
                    _addingLedNumer = value;
                    OnPropertyChanged(o => o.AddingLedNumer);
                }
            }
        }
        /// <summary>
        /// Count read by AddSwitchCommand as its loop bound.
        /// </summary>
        public int AddingSwNumer
        {
            get
            {
                return _addingSwNumer;
            }
            set
            {
                if (_addingSwNumer != value)
                {
                    _addingSwNumer = value;
                    OnPropertyChanged(o => o.AddingSwNumer);
                }
            }
        }
        /// <summary>
        /// Count read by AddColorControlCommand as its loop bound.
        /// </summary>
        public int AddingCrNumer
        {
            get
            {
                return _addingCrNumer;
            }
            set
            {
                if (_addingCrNumer != value)
                {
                    _addingCrNumer = value;
                    OnPropertyChanged(o => o.AddingCrNumer);
                }
            }
        }

        /// <summary>
        /// Count read by AddPdMsCommand as its loop bound.
        /// </summary>
        public int AddingMsNumer
        {
            get
            {
                return _addingMsNumer;
            }
            set
            {
                if (_addingMsNumer != value)
                {
                    _addingMsNumer = value;
                    OnPropertyChanged(o => o.AddingMsNumer);
                }
            }
        }
        /// <summary>
        /// Count read by AddPdMsBmsCommand as its loop bound.
        /// </summary>
        public int AddingMsBmsNumer
        {
            get
            {
                return _addingMsBmsNumer;
            }
            set
            {
                if (_addingMsBmsNumer != value)
                {
                    _addingMsBmsNumer = value;
                    OnPropertyChanged(o => o.AddingMsBmsNumer);
                }
            }
        }
        /// <summary>
        /// Count read by AddPbBleCommand as its loop bound.
        /// </summary>
        public int AddingBleNumer
        {
            get
            {
                return _addingBleNumer;
            }
            set
            {
                if (_addingBleNumer != value)
                {
                    _addingBleNumer = value;
                    OnPropertyChanged(o => o.AddingBleNumer);
                }
            }
        }
        /// <summary>
        /// Count read by AddPbmCommand as its loop bound.
        /// </summary>
        public int AddingPbmNumer
        {
            get
            {
                return _addingPbmNumer;
            }
            set
            {
                if (_addingPbmNumer != value)
                {
                    _addingPbmNumer = value;
                    OnPropertyChanged(o => o.AddingPbmNumer);
                }
            }

        }
        /// <summary>
        /// Count read by AddPbmGen2Command as its loop bound.
        /// </summary>
        public int AddingIm4Numer
        {
            get
            {
                return _addingIm4Numer;
            }
            set
            {
                if (_addingIm4Numer != value)
                {
                    _addingIm4Numer = value;
                    OnPropertyChanged(o => o.AddingIm4Numer);
                }
            }

        }
        /// <summary>
        /// Count read by AddPb2Command as its loop bound.
        /// </summary>
        public int AddingPb2Numer
        {
            get
            {
                return _addingPb2Numer;
            }
            set
            {
                if (_addingPb2Numer != value)
                {
                    _addingPb2Numer = value;
                    OnPropertyChanged(o => o.AddingPb2Numer);
                }
            }
        }
        /// <summary>
        /// Count read by AddPb4Command as its loop bound.
        /// </summary>
        public int AddingPb4Numer
        {
            get
            {
                return _addingPb4Numer;
            }
            set
            {
                if (_addingPb4Numer != value)
                {
                    _addingPb4Numer = value;
                    OnPropertyChanged(o => o.AddingPb4Numer);
                }
            }
        }
        /// <summary>
        /// Count read by AddPb6Command as its loop bound.
        /// </summary>
        public int AddingPb6Numer
        {
            get
            {
                return _addingPb6Numer;
            }
            set
            {
                if (_addingPb6Numer != value)
                {
                    _addingPb6Numer = value;
                    OnPropertyChanged(o => o.AddingPb6Numer);
                }
            }
        }
        /// <summary>
        /// Count read by AddPb8Command as its loop bound.
        /// </summary>
        public int AddingPb8Numer
        {
            get
            {
                return _addingPb8Numer;
            }
            set
            {
                if (_addingPb8Numer != value)
                {
                    _addingPb8Numer = value;
                    OnPropertyChanged(o => o.AddingPb8Numer);
                }
            }
        }
        public int AddingPbmBmsNumer
        {
            get
            {
                return _addingPbmBmsNumer;
            }
            set
            {
                if (_addingPbmBmsNumer != value)
                {
                    _addingPbmBmsNumer = value;
                    OnPropertyChanged(o => o.AddingPbmBmsNumer);
                }
            }

        }
        public int AddingPb2BmsNumer
        {
            get
            {
                return _addingPb2BmsNumer;
            }
            set
            {
                if (_addingPb2BmsNumer != value)
                {
                    _addingPb2BmsNumer = value;
                    OnPropertyChanged(o => o.AddingPb2BmsNumer);
                }
            }
        }
        public int AddingPb4BmsNumer
        {
            get
            {
                return _addingPb4BmsNumer;
            }
            set
            {
                if (_addingPb4BmsNumer != value)
                {
                    _addingPb4BmsNumer = value;
                    OnPropertyChanged(o => o.AddingPb4BmsNumer);
                }
            }
        }
        public int AddingPb6BmsNumer
        {
            get
            {
                return _addingPb6BmsNumer;
            }
            set
            {
                if (_addingPb6BmsNumer != value)
                {
                    _addingPb6BmsNumer = value;
                    OnPropertyChanged(o => o.AddingPb6BmsNumer);
                }
            }
        }
        public int AddingPb8BmsNumer
        {
            get
            {
                return _addingPb8BmsNumer;
            }
            set
            {
                if (_addingPb8BmsNumer != value)
                {
                    _addingPb8BmsNumer = value;
                    OnPropertyChanged(o => o.AddingPb8BmsNumer);
                }
            }
        }
        public int AddingSbaNumer
        {
            get
            {
                return _addingSbaNumer;
            }
            set
            {
                if (_addingSbaNumer != value)
                {
                    _addingSbaNumer = value;
                    OnPropertyChanged(o => o.AddingSbaNumer);
                }
            }

        }
        
        /// <summary>
        /// Bound to the add submenu's open state. Each add command sets it to false once a run has
        /// gone through, but leaves it as it is when it exits early.
        /// </summary>
        public bool IsSubmenuItemOpen
        {
            get
            {
                return _isSubmenuItemOpen;
            }
            set
            {
                if (_isSubmenuItemOpen != value)
                {
                    _isSubmenuItemOpen = value;
                    OnPropertyChanged(o => o.IsSubmenuItemOpen);
                }
            }
        }

        #endregion

        /// <summary>
        /// Produces an id that is larger than every id in DeviceList and larger than its count, so
        /// writing DeviceList[id] never overwrites an existing device. Example: three devices with
        /// ids 1, 2 and 7 give max(3, 7) + 1 = 8; an empty list gives 1. It is called once per new
        /// device, after the previous one is already in DeviceList, so ids within one run come out
        /// consecutive.
        /// </summary>
        private int GetId()
        {
            // Starting from the count, not zero, keeps the result above the count even when
            // existing ids are small.
            int result = DeviceList.Count;
            foreach (var dev in DeviceList.Values)
            {
                if (dev.id > result) { result = dev.id; }
            }
            return result + 1;
        }
        /// <summary>
        /// Adds AddingLampNumer devices with device_type 0 to the selected channel. The
        /// RelayCommand is built on first access and cached in _addLampCommand, so every binding
        /// gets the same instance.
        /// </summary>
        public ICommand AddLampCommand
        {
            get
            {
                return _addLampCommand ?? (_addLampCommand = new RelayCommand(o =>
                {
                    try
                    {
                        // Without a selected channel the command does nothing: it does not mark
                        // the project changed, save or close the submenu.
                        if (selectDaliChannel != null)
                        {
                            // A count of zero or less skips the loop, but the steps after it still
                            // mark the project changed, sort and save.
                            for (int i = 0; i < AddingLampNumer; i++)
                            {
                                // The limit is checked before each device, so a run stops partway.
                                // On HwVersion "1.1" or "1.2" the limit is 64 devices in the whole
                                // DeviceList, not per channel. For example, with 60 devices
                                // already present, a request for 10 adds 4.
                                if(selectMainEquipItem.HwVersion=="1.1" || selectMainEquipItem.HwVersion == "1.2")
                                {
                                    if(DeviceList.Count>=64)
                                        break;
                                }
                                else
                                {
                                    // On any other HwVersion the limit is 64 devices in the
                                    // selected channel's first group list, ItemCgDevice[0].
                                    if(selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Count >= 64)
                                    {
                                        break;
                                    }
                                }
                                // GetId runs here, before the device is in DeviceList, so each
                                // iteration gets the next higher id. The belongto_ fields tie the
                                // device to the currently selected channel, main equipment and
                                // project.
                                DaliDevice dAadd = new DaliDevice
                                {
                                    id = GetId(),
                                    device_type = 0,
                                    belongto_ch = selectDaliChannel.Id,
                                    belongto_mainEquip = selectMainEquipItem.Id,
                                    belongto_project = selectProjItem.Id,
                                };
                                // The selection ends on the last device created, so after a
                                // multi-device run the newest one is selected.
                                selectDaliDeviceItem = dAadd;
                                // The device goes into both the channel's group list and
                                // DeviceList. The capacity checks read these two collections, so
                                // skipping either one would change the limits and let GetId reuse
                                // ids.
                                selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Add(dAadd);
                                DeviceList[dAadd.id] = dAadd;
                            }
                            // These steps run once per command, after all devices are in place, so
                            // sorting and the backup see the whole batch. The sort key comes from
                            // the saved SortIndex application setting.
                            IsDcaProjectChanged = true;
                            SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                            SaveBackUpFile();
                            IsSubmenuItemOpen = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }
        /// <summary>
        /// Same flow as AddLampCommand, using AddingEmNumer and creating devices with device_type 1
        /// and feature 255.
        /// </summary>
        public ICommand AddEmLightCommand
        {
            get
            {
                return _addEmLightCommand ?? (_addEmLightCommand = new RelayCommand(o =>
                   {
                       try
                       {
                           if(selectDaliChannel != null)
                           {
                               for (int i = 0; i < AddingEmNumer; i++)
                               {
                                   if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                   {
                                       if (DeviceList.Count >= 64)
                                           break;
                                   }
                                   else
                                   {
                                       if (selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Count >= 64)
                                       {
                                           break;
                                       }
                                   }
                                   // feature is set explicitly only here and in
                                   // AddColorControlCommand; the other commands leave it at its
                                   // default.
                                   DaliDevice dAadd = new DaliDevice
                                   {
                                       id = GetId(),
                                       device_type = 1,
                                       belongto_ch = selectDaliChannel.Id,
                                       belongto_mainEquip = selectMainEquipItem.Id,
                                       belongto_project = selectProjItem.Id,
                                       feature = 255
                                   };
                                   selectDaliDeviceItem = dAadd;
                                   selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Add(dAadd);
                                   DeviceList[dAadd.id] = dAadd;
                               }
                               IsDcaProjectChanged = true;
                               SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                               SaveBackUpFile();
                               IsSubmenuItemOpen = false;
                           }
                       }
                       catch (Exception)
                       {
                       }
                   }));
            }
        }
        /// <summary>
        /// Same flow as AddLampCommand, using AddingLedNumer and device_type 6.
        /// </summary>
        public ICommand AddLedCommand
        {
            get
            {
                return _addLedCommand ?? (_addLedCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            if(selectDaliChannel !=null)
                            {
                                for(int i=0;i<AddingLedNumer;i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else
                                    {
                                        if (selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Count >= 64)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                       id=GetId(),
                                       device_type=6,
                                       belongto_ch = selectDaliChannel.Id,
                                       belongto_mainEquip = selectMainEquipItem.Id,
                                       belongto_project = selectProjItem.Id
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                                IsSubmenuItemOpen = false;
                            }

                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }
        /// <summary>
        /// Same flow as AddLampCommand, using AddingSwNumer and device_type 7. The submenu closes
        /// before the changed flag, sort and backup instead of after; no step depends on that
        /// order.
        /// </summary>
        public ICommand AddSwitchCommand
        {
            get
            {
                return _addSwitchCommand ?? (_addSwitchCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                for (int i = 0; i < AddingSwNumer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else
                                    {
                                        if (selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Count >= 64)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        id = GetId(),
                                        device_type = 7,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }
        /// <summary>
        /// Same flow as AddLampCommand, using AddingCrNumer, device_type 8 and feature 2.
        /// </summary>
        public ICommand AddColorControlCommand
        {
            get
            {
                return _addColorControlCommand ?? (_addColorControlCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                for (int i = 0; i < AddingCrNumer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else
                                    {
                                        if (selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Count >= 64)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        id = GetId(),
                                        device_type = 8,
                                        feature = 2,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }


        /// <summary>
        /// Adds AddingMsNumer devices with device_type 101 and DevMajorVersion 10. Unlike the
        /// lamp-style commands, these go into the channel's ItemCdDevice[0] list instead of
        /// ItemCgDevice[0].
        /// </summary>
        public ICommand AddPdMsCommand
        {
            get
            {
                return _addPdMsCommand ?? (_addPdMsCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                // On HwVersion "2.2" or "2.1" the command returns at once: nothing
                                // is added, saved or sorted, and the submenu stays open.
                                if (selectMainEquipItem.HwVersion == "2.2"|| selectMainEquipItem.HwVersion == "2.1")
                                    return;
                                for (int i = 0; i < AddingMsNumer; i++)
                                {
                                    // On "1.1" and "1.2" the limit is again 64 across the whole
                                    // DeviceList.
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else if(selectMainEquipItem.HwVersion == "2.0")
                                    {
                                        // On "2.0" the limit is 16 devices in the channel's
                                        // ItemCdDevice[0] list. For example, with 14 already
                                        // there, a request for 5 adds 2.
                                        if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                        {
                                            break;
                                        }
                                    }
                                    // DevMajorVersion is set only by this command and
                                    // AddPdMsBmsCommand.
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        id = GetId(),
                                        device_type = 101,
                                        DevMajorVersion = 10,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    // The ItemCdDevice list is the one checked against the
                                    // 16-device limit above, so both must use the same list.
                                    selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }
        /// <summary>
        /// Same flow and version rules as AddPdMsCommand, using AddingMsBmsNumer and device_type
        /// 105.
        /// </summary>
        public ICommand AddPdMsBmsCommand
        {
            get
            {
                return _addPdMsBmsCommand ?? (_addPdMsBmsCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectDaliChannel != null)
                        {
                            if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                                return;
                            for (int i = 0; i < AddingMsBmsNumer; i++)
                            {
                                if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                {
                                    if (DeviceList.Count >= 64)
                                        break;
                                }
                                else if (selectMainEquipItem.HwVersion == "2.0")
                                {
                                    if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                    {
                                        break;
                                    }
                                }
                                DaliDevice dAadd = new DaliDevice
                                {
                                    id = GetId(),
                                    device_type = 105,
                                    DevMajorVersion = 10,
                                    belongto_ch = selectDaliChannel.Id,
                                    belongto_mainEquip = selectMainEquipItem.Id,
                                    belongto_project = selectProjItem.Id,
                                };
                                selectDaliDeviceItem = dAadd;
                                selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                DeviceList[dAadd.id] = dAadd;
                            }
                            IsSubmenuItemOpen = false;
                            IsDcaProjectChanged = true;
                            SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                            SaveBackUpFile();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        /// <summary>
        /// Uses the lamp-style rules: no version exclusion, ItemCgDevice[0] and a limit of 64. It
        /// reads AddingBleNumer, creates device_type 24 with a fixed Name, and passes each new
        /// device to AddMultiChannelDevice.
        /// </summary>
        public ICommand AddPbBleCommand
        {
            get
            {
                return _addPbBleCommand ?? (_addPbBleCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                for (int i = 0; i < AddingBleNumer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else
                                    {
                                        if (selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Count >= 64)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        Name= "PBM-DALILINK-4W-BLE",
                                        id = GetId(),
                                        device_type = 24,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    // AddMultiChannelDevice receives the device before it is added
                                    // to the channel list or DeviceList; moving the call after
                                    // those lines changes what those collections hold when it
                                    // runs.
                                    AddMultiChannelDevice(dAadd);
                                    selectDaliChannel.ItemCgDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }

        /// <summary>
        /// Follows the AddPdMsCommand rules (no adding on "2.1" or "2.2", ItemCdDevice[0], limit 16
        /// on "2.0"). It reads AddingPbmNumer, creates device_type 102 with a fixed Name, and calls
        /// AddMultiChannelDevice for each device first.
        /// </summary>
        public ICommand AddPbmCommand
        {
            get
            {
                return _addPbmCommand ?? (_addPbmCommand = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                                    return;
                                for (int i = 0; i < AddingPbmNumer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else if (selectMainEquipItem.HwVersion == "2.0")
                                    {
                                        if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        Name = "PBM-DALI-LINK-4W",
                                        id = GetId(),
                                        device_type = 102,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    AddMultiChannelDevice(dAadd);
                                    selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }

        /// <summary>
        /// Same as AddPbmCommand, but reads AddingIm4Numer and creates device_type 132 with its own
        /// fixed Name.
        /// </summary>
        public ICommand AddPbmGen2Command
        {
            get
            {
                return _addPbmGen2Command ?? (_addPbmGen2Command = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                                    return;
                                for (int i = 0; i < AddingIm4Numer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else if (selectMainEquipItem.HwVersion == "2.0")
                                    {
                                        if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        Name = "I\u200BM4 DALI-2",
                                        id = GetId(),
                                        device_type = 132,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    AddMultiChannelDevice(dAadd);
                                    selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }

        /// <summary>
        /// Same as AddPbmCommand, using AddingPb2Numer and device_type 133.
        /// </summary>
        public ICommand AddPb2Command
        {
            get
            {
                return _addPb2Command ?? (_addPb2Command = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                                    return;
                                for (int i = 0; i < AddingPb2Numer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else if (selectMainEquipItem.HwVersion == "2.0")
                                    {
                                        if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        Name = "BRANELIX PB2",
                                        id = GetId(),
                                        device_type = 133,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    AddMultiChannelDevice(dAadd);
                                    selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }
        /// <summary>
        /// Same as AddPbmCommand, using AddingPb4Numer and device_type 134.
        /// </summary>
        public ICommand AddPb4Command
        {
            get
            {
                return _addPb4Command ?? (_addPb4Command = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                                    return;
                                for (int i = 0; i < AddingPb4Numer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else if (selectMainEquipItem.HwVersion == "2.0")
                                    {
                                        if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        Name = "BRANELIX PB4",
                                        id = GetId(),
                                        device_type = 134,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    AddMultiChannelDevice(dAadd);
                                    selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }
        /// <summary>
        /// Same as AddPbmCommand, using AddingPb6Numer and device_type 135.
        /// </summary>
        public ICommand AddPb6Command
        {
            get
            {
                return _addPb6Command ?? (_addPb6Command = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                                    return;
                                for (int i = 0; i < AddingPb6Numer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else if (selectMainEquipItem.HwVersion == "2.0")
                                    {
                                        if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        Name = "BRANELIX PB6",
                                        id = GetId(),
                                        device_type = 135,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    AddMultiChannelDevice(dAadd);
                                    selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }
        /// <summary>
        /// Same as AddPbmCommand, using AddingPb8Numer and device_type 136.
        /// </summary>
        public ICommand AddPb8Command
        {
            get
            {
                return _addPb8Command ?? (_addPb8Command = new RelayCommand(o =>
                    {
                        try
                        {
                            if (selectDaliChannel != null)
                            {
                                if (selectMainEquipItem.HwVersion == "2.2" || selectMainEquipItem.HwVersion == "2.1")
                                    return;
                                for (int i = 0; i < AddingPb8Numer; i++)
                                {
                                    if (selectMainEquipItem.HwVersion == "1.1" || selectMainEquipItem.HwVersion == "1.2")
                                    {
                                        if (DeviceList.Count >= 64)
                                            break;
                                    }
                                    else if (selectMainEquipItem.HwVersion == "2.0")
                                    {
                                        if (selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Count >= 16)
                                        {
                                            break;
                                        }
                                    }
                                    DaliDevice dAadd = new DaliDevice
                                    {
                                        Name = "BRANELIX PB8",
                                        id = GetId(),
                                        device_type = 136,
                                        belongto_ch = selectDaliChannel.Id,
                                        belongto_mainEquip = selectMainEquipItem.Id,
                                        belongto_project = selectProjItem.Id,
                                    };
                                    selectDaliDeviceItem = dAadd;
                                    AddMultiChannelDevice(dAadd);
                                    selectDaliChannel.ItemCdDevice[0].ItemDaliDevice.Add(dAadd);
                                    DeviceList[dAadd.id] = dAadd;
                                }
                                IsSubmenuItemOpen = false;
                                IsDcaProjectChanged = true;
                                SortDaliDevice(MireNia.Properties.Settings.Default.SortIndex);
                                SaveBackUpFile();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }));
            }
        }

        #endregion

    }
}

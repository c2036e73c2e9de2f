using System;
using System.Collections.Generic;
using System.Data;
using System.IO.DaliClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using AcceptanceTest;
using MireNia.ClassContent;
using MireNia.Properties;

namespace MireNia.ViewModel
{
    /// <summary>
    /// Writing parameters, groups, scenes and device numbers, and reading parameters back.
    /// </summary>
    public partial class ContentVm
    {
        #region Fields

        /// <summary>
        /// Estimated time of one parameter on the bus: a DTR load and a command sent twice, each
        /// frame with its settling time and the gateway's round trip.
        /// </summary>
        private const int ParameterBusTimeMs = 100;

        /// <summary>
        /// Value of a memory bank's lock byte (location 2) that lets the other locations of the
        /// bank be written (IEC 62386-102/103); any other value locks them.
        /// </summary>
        private const uint MemoryBankUnlocked = 0x55;
        private const uint MemoryBankLocked = 0xFF;
        private const uint MemoryBankLockByte = 0x02;

        /// <summary>
        /// The timer's data in the gateway's EEPROM: 20 holidays and 20 special days of 7 bytes
        /// each (active, start year - 2000, month, day, end year - 2000, month, day), then the 20
        /// times of each timer channel, channel after channel. A time holds OffsetPositive and then
        /// every parameter in the order of its Id as two bytes, high byte first.
        /// </summary>
        private const int TimerEntries = 20;
        private const int TimerDayBytes = 7;
        private const int TimerHolidayAddress = 0x0000;
        private const int TimerSpecialDayAddress = 0x0100;
        private const int TimerTimeAddress = 0x0200;

        /// <summary>
        /// Seconds the running full write of a device is expected to take in all, and still to
        /// take; set by CalculateWriteTime, counted down by the write timer.
        /// </summary>
        private int writeTotalTime;
        private int WriteRemainTime;

        /// <summary>
        /// Counts ReadRemainTime down while the parameters are read.
        /// </summary>
        private System.Timers.Timer timerDaliDeviceRead;

        /// <summary>
        /// Memory banks UnlockMemoryBank opened (bus, short address, control gear, bank), locked
        /// again by TerminateMemoryBank for their device.
        /// </summary>
        private readonly List<Tuple<byte, int, bool, uint>> unlockedMemoryBanks = new List<Tuple<byte, int, bool, uint>>();

        #endregion

        #region Groups and scenes

        /// <summary>
        /// Writes the groups of every bound device of the channel, as GetDeviceGroup reads them:
        /// the group flags of lights, the group masks of the blind channels and the target groups
        /// of push buttons and sensors.
        /// </summary>
        private void WriteGroup()
        {
            WriteChannelParameters(p => p.SectionName == "LNG_PARAM_GROUP" || p.Name == "LNG_PARAM_GROUP" ||
                                        p.Name == "LNG_PARAM_TARGET_GROUP" || p.Name == "LNG_PARAM_TARGET_ADDRESS");
        }

        /// <summary>
        /// Writes the scene settings (LNG_PARAM_SCENE_0 to 15, with their colours and blind
        /// positions) of every bound device of the channel.
        /// </summary>
        private void WriteScene()
        {
            WriteChannelParameters(p => Regex.IsMatch(p.Name, @"^LNG_PARAM_SCENE_\d+$"));
        }

        /// <summary>
        /// Writes the parameters isSelected picks to every non-virtual device of the selected
        /// channel, through WriteToSingleDevice as the parameter write does. WriteToSingleDevice
        /// writes the available parameters, so the others are made unavailable for the time of
        /// the write and restored after it. What was written becomes the written state.
        /// </summary>
        private async void WriteChannelParameters(Func<Parameter, bool> isSelected)
        {
            try
            {
                IsDcaProjectChanged = true;
                if (!await BeginWritingReading(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING", "")))
                {
                    return;
                }
                await StopAllDevicesIdentify();
                await StopAllGroupsIdentify();
                byte channelId = selectDaliChannel != null ? selectDaliChannel.Id : selectDaliDeviceItem != null ? selectDaliDeviceItem.belongto_ch : (byte)0;
                List<DaliDevice> devices = ChannelDevices(channelId).Where(d => !d.isVirtual && d.short_address < 64).ToList();
                await Task.Run(() =>
                {
                    StartQuiescent(channelId);
                    foreach (DaliDevice device in devices)
                    {
                        if (!IsWritingReading)
                        {
                            break;
                        }
                        List<Parameter> selected = device.Paras.Values.Where(isSelected).ToList();
                        if (selected.Count == 0)
                        {
                            continue;
                        }
                        // A vendor block command carries several parameters of a section in one
                        // frame, so the section's other parameters fill in their part first.
                        foreach (Parameter other in device.Paras.Values.Where(p => p.IsAvailable && !selected.Contains(p) &&
                                                                              selected.Any(q => q.SectionName == p.SectionName) && p.writeCmd != null))
                        {
                            setWriteData(other);
                        }
                        Dictionary<Parameter, bool> availability = device.Paras.Values.ToDictionary(p => p, p => p.IsAvailable);
                        try
                        {
                            foreach (Parameter parameter in device.Paras.Values)
                            {
                                parameter.IsAvailable = parameter.IsAvailable && selected.Contains(parameter);
                            }
                            _commandsToWrite.Clear();
                            currentDeviceName = device.DisplayName;
                            WriteToSingleDevice(device, true);
                        }
                        finally
                        {
                            foreach (KeyValuePair<Parameter, bool> entry in availability)
                            {
                                entry.Key.IsAvailable = entry.Value;
                            }
                        }
                        foreach (Parameter parameter in selected)
                        {
                            CopyToBackUp(device, parameter.SectionName + parameter.Name);
                        }
                        device.parameters = DaliDeviceParasToJson(device);
                        GenerateDeviceSceneList(device);
                    }
                    StopQuiescent(channelId);
                });
                SaveBackUpFile();
                Progressing = 0;
                EndWritingReading();
            }
            catch (Exception e)
            {
                WriteLog.WritingLog("Write groups or scenes", e.Message);
                MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING") + ": " + e.Message);
                StopDaliDeviceWriteTimer();
                Progressing = 0;
                EndWritingReading();
            }
        }

        /// <summary>
        /// The control gear and control devices of the selected gateway's channel busNo.
        /// </summary>
        private List<DaliDevice> ChannelDevices(byte busNo)
        {
            DaliChannel channel = selectMainEquipItem == null ? null : selectMainEquipItem.ItemDaliChannel.FirstOrDefault(c => c.Id == busNo);
            return channel == null ? new List<DaliDevice>() : ChannelDevices(channel).ToList();
        }

        /// <summary>
        /// Makes the current value of one parameter its written (or read) state.
        /// </summary>
        private static void CopyToBackUp(DaliDevice device, string key)
        {
            if (!device.Paras.ContainsKey(key) || !device.ParasBackUp.ContainsKey(key))
            {
                return;
            }
            Parameter current = device.Paras[key];
            Parameter backUp = device.ParasBackUp[key];
            backUp.Value = current.Value;
            backUp.TcValue = current.TcValue;
            backUp.RgbValue = current.RgbValue;
            backUp.WValue = current.WValue;
            backUp.SceneActive = current.SceneActive;
            backUp.SlatValue = current.SlatValue;
            backUp.BlindValue = current.BlindValue;
        }

        #endregion

        #region Device numbers

        /// <summary>
        /// Syncs the device numbers of channel busNo to the gateway: its binding table is erased,
        /// then every bound device with a number is downloaded as the record of that number. It
        /// connects only when there is no connection, since the write also calls it from its
        /// worker thread.
        /// </summary>
        private async Task DownLoadDeviceNum(byte busNo)
        {
            if (AcceptanceBase.GetDaliCommStatus(Comm.ConnectedComm) != "Ok" && !await CheckAndCreatConnection())
            {
                return;
            }
            List<DaliDevice> devices = ChannelDevices(busNo);
            await Task.Run(() =>
            {
                DaliClient daliClient = Comm.ConnectedComm;
                daliClient.EraseBindingDevices(busNo);
                foreach (DaliDevice device in devices)
                {
                    DownLoadBinding(daliClient, device);
                }
            });
            isDeviceNumChanged = false;
            HasDeviceNumChanged = false;
        }

        /// <summary>
        /// Downloads the binding record of one device's number, replacing the record of that
        /// number and leaving the others.
        /// </summary>
        private async Task DownLoadDeviceNumSingle(DaliDevice device)
        {
            if (AcceptanceBase.GetDaliCommStatus(Comm.ConnectedComm) != "Ok" && !await CheckAndCreatConnection())
            {
                return;
            }
            await Task.Run(() => DownLoadBinding(Comm.ConnectedComm, device));
        }

        /// <summary>
        /// The binding record of a device: record device_number - 1 names its short address, type
        /// and group (GetDeviceGroup). Lights go as lamp records with their level limits, control
        /// devices as sensor records; devices without a number or address, virtual devices and
        /// other types have none.
        /// </summary>
        private void DownLoadBinding(DaliClient daliClient, DaliDevice device)
        {
            if (device.isVirtual || device.device_number < 1 || device.device_number > 64 || device.short_address < 0 || device.short_address > 63)
            {
                return;
            }
            byte index = (byte)(device.device_number - 1);
            ushort group = (ushort)GetDeviceGroup(device);
            if (device.IsLight)
            {
                daliClient.DownloadOneLampBindingInfo(device.belongto_ch, index, (byte)device.short_address, (byte)device.device_type, group,
                    (byte)Math.Max(0, Math.Min(device.MinLev, 100)), (byte)Math.Max(0, Math.Min(device.MaxLev, 100)));
            }
            else if (device.device_type >= 100 && device.device_type <= byte.MaxValue)
            {
                daliClient.DownloadOneSensorBindingInfo(device.belongto_ch, index, (byte)device.short_address, (byte)device.device_type, group);
            }
        }

        #endregion

        #region Timer

        /// <summary>
        /// Writes the selected timer's holidays, special days and the times of its channels into
        /// the gateway's EEPROM (layout at TimerHolidayAddress).
        /// </summary>
        private async void WriteTimerParameters()
        {
            MainEquipment timer = selectMainEquipItem;
            try
            {
                if (!await BeginWritingReading(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING", "")))
                {
                    return;
                }
                await Task.Run(() =>
                {
                    DaliClient daliClient = Comm.ConnectedComm;
                    Action<int, uint> write = (address, value) => daliClient.WriteToControl(0, ControlCmd.SetEEpromValue, (uint)address | ((value & 0xFF) << 16));
                    foreach (KeyValuePair<int, TimerHoliday> slot in TimerDaySlots(timer).TakeWhile(d => IsWritingReading))
                    {
                        WriteTimerDay(write, slot.Key, slot.Value);
                    }
                    foreach (KeyValuePair<int, TimerTime> slot in TimerTimeSlots(timer))
                    {
                        if (!IsWritingReading)
                        {
                            break;
                        }
                        int address = slot.Key;
                        write(address++, (uint)slot.Value.OffsetPositive);
                        foreach (Parameter parameter in slot.Value.Paras.Values.OrderBy(p => p.Id))
                        {
                            write(address++, parameter.Value >> 8);
                            write(address++, parameter.Value);
                        }
                    }
                });
                SaveBackUpFile();
                EndWritingReading();
            }
            catch (Exception e)
            {
                WriteLog.WritingLog("Write timer parameters", e.Message);
                MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING") + ": " + e.Message);
                EndWritingReading();
            }
        }

        /// <summary>
        /// Reads the selected timer's holidays, special days and times back from the gateway's
        /// EEPROM. A day range whose dates are not valid (never written) is left as it is.
        /// </summary>
        private async void ReadTimerParameters()
        {
            MainEquipment timer = selectMainEquipItem;
            try
            {
                if (!await BeginWritingReading(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_READING", "Reading")))
                {
                    return;
                }
                bool complete = await Task.Run(() =>
                {
                    DaliClient daliClient = Comm.ConnectedComm;
                    Func<int, int> read = address =>
                    {
                        DaliAnswer answer = daliClient.WriteToControl(0, ControlCmd.ReadEEpromValue, (uint)address);
                        if (answer == null || answer.AnswerType != DaliAnswerType.Answer_Received_Normal || answer.AnswerData.Length == 0)
                        {
                            throw new InvalidOperationException("EEPROM " + address);
                        }
                        return answer.AnswerData[0];
                    };
                    foreach (KeyValuePair<int, TimerHoliday> slot in TimerDaySlots(timer).TakeWhile(d => IsWritingReading))
                    {
                        ReadTimerDay(read, slot.Key, slot.Value);
                    }
                    foreach (KeyValuePair<int, TimerTime> slot in TimerTimeSlots(timer))
                    {
                        if (!IsWritingReading)
                        {
                            break;
                        }
                        int address = slot.Key;
                        slot.Value.OffsetPositive = read(address++);
                        foreach (Parameter parameter in slot.Value.Paras.Values.OrderBy(p => p.Id))
                        {
                            int high = read(address++);
                            parameter.Value = (uint)((high << 8) | read(address++));
                        }
                    }
                    return IsWritingReading;
                });
                if (complete)
                {
                    IsDcaProjectChanged = true;
                    SaveBackUpFile();
                }
                EndWritingReading();
            }
            catch (Exception e)
            {
                WriteLog.WritingLog("Read timer parameters", e.Message);
                MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_READING", "Reading") + ": " + e.Message);
                EndWritingReading();
            }
        }

        /// <summary>
        /// The EEPROM address of every holiday and special day of the timer, holiday and special
        /// day of the same number after each other.
        /// </summary>
        private List<KeyValuePair<int, TimerHoliday>> TimerDaySlots(MainEquipment timer)
        {
            List<KeyValuePair<int, TimerHoliday>> slots = new List<KeyValuePair<int, TimerHoliday>>();
            System.Collections.ObjectModel.ObservableCollection<TimerHoliday> holidays;
            System.Collections.ObjectModel.ObservableCollection<TimerSpecialDay> specialDays;
            if (timer == null)
            {
                return slots;
            }
            HolidayDictionary.TryGetValue(timer.Id, out holidays);
            SpecialDayDictionary.TryGetValue(timer.Id, out specialDays);
            for (int i = 0; i < TimerEntries; i++)
            {
                if (holidays != null && i < holidays.Count)
                {
                    slots.Add(new KeyValuePair<int, TimerHoliday>(TimerHolidayAddress + i * TimerDayBytes, holidays[i]));
                }
                if (specialDays != null && i < specialDays.Count)
                {
                    slots.Add(new KeyValuePair<int, TimerHoliday>(TimerSpecialDayAddress + i * TimerDayBytes, specialDays[i]));
                }
            }
            return slots;
        }

        /// <summary>
        /// The EEPROM address of every time of the timer's channels, by channel and Id; all times
        /// take the room of the one with the most parameters.
        /// </summary>
        private List<KeyValuePair<int, TimerTime>> TimerTimeSlots(MainEquipment timer)
        {
            List<KeyValuePair<int, TimerTime>> slots = new List<KeyValuePair<int, TimerTime>>();
            if (timer == null)
            {
                return slots;
            }
            int timeBytes = 1 + 2 * timer.ItemTimerChannel.SelectMany(c => c.ItemTimerTime).Select(t => t.Paras.Count).DefaultIfEmpty(0).Max();
            for (int channel = 0; channel < timer.ItemTimerChannel.Count; channel++)
            {
                foreach (TimerTime time in timer.ItemTimerChannel[channel].ItemTimerTime)
                {
                    if (time.Id >= 0 && time.Id < TimerEntries)
                    {
                        slots.Add(new KeyValuePair<int, TimerTime>(TimerTimeAddress + (channel * TimerEntries + time.Id) * timeBytes, time));
                    }
                }
            }
            return slots;
        }

        private static void WriteTimerDay(Action<int, uint> write, int address, TimerHoliday day)
        {
            write(address, day.Active ? 1u : 0u);
            write(address + 1, (uint)(day.StartDate.Year - 2000));
            write(address + 2, (uint)day.StartDate.Month);
            write(address + 3, (uint)day.StartDate.Day);
            write(address + 4, (uint)(day.EndDate.Year - 2000));
            write(address + 5, (uint)day.EndDate.Month);
            write(address + 6, (uint)day.EndDate.Day);
        }

        /// <summary>
        /// Reads a day range into day; one whose dates are not valid (never written) leaves day
        /// as it is.
        /// </summary>
        private static void ReadTimerDay(Func<int, int> read, int address, TimerHoliday day)
        {
            byte[] bytes = new byte[TimerDayBytes];
            for (int i = 0; i < TimerDayBytes; i++)
            {
                bytes[i] = (byte)read(address + i);
            }
            try
            {
                DateTime start = new DateTime(2000 + bytes[1], bytes[2], bytes[3]);
                day.EndDate = new DateTime(2000 + bytes[4], bytes[5], bytes[6]);
                day.StartDate = start;
                day.Active = bytes[0] == 1;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// Reads the parameters of every checked, non-virtual device back, or of the selected
        /// device when none is checked, as the write picks them. What a device answered becomes
        /// its written state; the parameters it did not answer are listed afterwards.
        /// </summary>
        private async void ReadDaliDeviceParameters()
        {
            try
            {
                if (!await BeginWritingReading(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_READING", "Reading")))
                {
                    return;
                }
                await StopAllDevicesIdentify();
                await StopAllGroupsIdentify();
                missingParaList = new List<Parameter>();
                List<DaliDevice> devices = DeviceList.Values.Where(d => d.IsChecked && !d.isVirtual).ToList();
                if (devices.Count == 0 && selectDaliDeviceItem != null && !selectDaliDeviceItem.isVirtual)
                {
                    devices.Add(selectDaliDeviceItem);
                }
                ReadRemainTime = Math.Max(1, devices.Sum(d => d.Paras.Values.Count(p => p.ReadType.Length > 0)) * ParameterBusTimeMs / 1000);
                timerDaliDeviceRead = new System.Timers.Timer(1000.0);
                timerDaliDeviceRead.Elapsed += (sender, e) =>
                {
                    if (ReadRemainTime > 1)
                    {
                        ReadRemainTime--;
                    }
                    DaliDeviceReadRemainTime = string.Format("{0}s", ReadRemainTime);
                    CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_READING", "Reading") + ": \r\n" + currentDeviceName + "\r\n" + DaliDeviceReadRemainTime;
                };
                timerDaliDeviceRead.Start();
                await Task.Run(() =>
                {
                    foreach (DaliDevice device in devices)
                    {
                        if (!IsWritingReading)
                        {
                            break;
                        }
                        ReadOneDevice(device);
                    }
                });
                foreach (DaliDevice device in devices)
                {
                    GenerateSceneStr(device);
                }
                UpdateGroupSceneTrees();
                if (devices.Contains(selectDaliDeviceItem))
                {
                    SelectDaliDevice(selectDaliDeviceItem);
                }
                StopDaliDeviceReadTimer();
                IsDcaProjectChanged = true;
                SaveBackUpFile();
                Progressing = 0;
                EndWritingReading();
                if (missingParaList.Count > 0)
                {
                    string names = string.Join(", ", missingParaList.Select(p => LanguageSwitch.XmlLangDictionary.Get(p.Name, p.Name)).Distinct());
                    MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_READ_MISSING", "No answer") + ": " + names, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception e)
            {
                WriteLog.WritingLog("Read parameters", e.Message);
                MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_READING", "Reading") + ": " + e.Message);
                StopDaliDeviceReadTimer();
                Progressing = 0;
                EndWritingReading();
            }
        }

        /// <summary>
        /// Reads one device's parameters through ReadSingleDevice. When the read was not stopped
        /// early, what the device answered becomes its written state, and its parameter text is
        /// renewed.
        /// </summary>
        private bool ReadOneDevice(DaliDevice device)
        {
            CollectCommandsToRead(device);
            isReadGroup = false;
            int missingBefore = missingParaList.Count;
            if (!ReadSingleDevice(Comm.ConnectedComm, device))
            {
                return false;
            }
            List<Parameter> missing = missingParaList.Skip(missingBefore).ToList();
            foreach (string key in device.Paras.Keys.ToList())
            {
                if (!missing.Contains(device.Paras[key]))
                {
                    CopyToBackUp(device, key);
                }
            }
            device.parameters = DaliDeviceParasToJson(device);
            GenerateDeviceSceneList(device);
            device.hasParaChanged = false;
            return true;
        }

        /// <summary>
        /// Fills _commandsToRead with the device's parameters ReadSingleDevice reads in its first
        /// pass: those with a known read command (and the emergency timings ReadEmLight reads).
        /// The instance parameters of control devices and the levels and colours of colour gear are
        /// read in its second pass instead.
        /// </summary>
        private void CollectCommandsToRead(DaliDevice device)
        {
            _commandsToRead.Clear();
            foreach (Parameter p in device.Paras.Values)
            {
                bool emergencyTiming = p.SectionName == "LNG_PARAM_EMERGENCY_LIGHTING" && p.Name != "LNG_PARAM_EMLEVEL";
                if (p.ByteLength.Count == 0 || (!emergencyTiming && !_readCommands.ContainsKey(p.ReadType)))
                {
                    continue;
                }
                if ((Settings.Default.IsDca && !p.DcaAvaliable) || (!device.IsCgDevice && p.Name.Contains("LNG_PARAM_INSTANCE_")))
                {
                    continue;
                }
                if (device.IsColorControl && (p.Name.Contains("LNG_PARAM_SCENE_") || p.Name == "LNG_PARAM_POWERON_LEVEL" || p.Name == "LNG_PARAM_SYSFAIL_LEVEL" ||
                                              p.Name == "LNG_PARAM_PHYSICAL_WHITE_COLOR" || p.Name == "LNG_PARAM_PHYSICAL_WARM_COLOR"))
                {
                    continue;
                }
                _commandsToRead[p] = p.ReadType;
            }
        }

        /// <summary>
        /// Reads the instance types of a control device and keeps them as its instanceType text,
        /// "number=type," per instance (type 1 push button, 2 switch, 3 motion, 4 light). Control
        /// gear have no instances.
        /// </summary>
        private void ReadInstanceType(DaliDevice device)
        {
            DaliClient daliClient = Comm.ConnectedComm;
            if (device.IsCgDevice || daliClient == null)
            {
                return;
            }
            DaliAnswer answer = daliClient.WriteToCDDevice(device.belongto_ch, (CDAddr)(byte)device.short_address, CDDevCmd.QueryNumber_Of_Instances);
            if (answer == null || answer.AnswerType != DaliAnswerType.Answer_Received_Normal)
            {
                return;
            }
            StringBuilder instanceType = new StringBuilder();
            for (int i = 0; i < answer.AnswerData[0] && i < 32; i++)
            {
                DaliAnswer typeAnswer = daliClient.WriteToCDInsStandard(device.belongto_ch, (CDAddr)(byte)device.short_address, CDInsCmd.QueryInstance_Type, (uint)i);
                if (typeAnswer != null && typeAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                {
                    instanceType.AppendFormat("{0}={1},", i, typeAnswer.AnswerData[0]);
                }
            }
            device.instanceType = instanceType.ToString();
        }

        /// <summary>
        /// The device type of gear that reports two (QUERY DEVICE TYPE answered MASK, 0xff pads a
        /// missing one): colour (8), emergency (1) and switch (7) decide what the gear is, not the
        /// LED module or converter part they come with; otherwise the first type counts.
        /// </summary>
        private int ConfirmDeviceType(byte type1, byte type2)
        {
            foreach (byte deciding in new byte[] { 8, 1, 7 })
            {
                if (type1 == deciding || type2 == deciding)
                {
                    return deciding;
                }
            }
            return type1 != 0xff ? type1 : type2;
        }

        /// <summary>
        /// Stops the count-down of the read and leaves the rest of it at 0.
        /// </summary>
        private void StopDaliDeviceReadTimer()
        {
            System.Timers.Timer timer = timerDaliDeviceRead;
            timerDaliDeviceRead = null;
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
            ReadRemainTime = 0;
            DaliDeviceReadRemainTime = "";
        }

        #endregion

        #region Write progress

        /// <summary>
        /// Starts a write or read: shows the connecting text and marks the job running, connects,
        /// then shows text. False, with the job ended, when no connection could be made.
        /// </summary>
        private async Task<bool> BeginWritingReading(string text)
        {
            CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_CONNETTING", "");
            ProgressIndeterminate = true;
            IsWritingReading = true;
            if (!await CheckAndCreatConnection())
            {
                EndWritingReading();
                return false;
            }
            CanvasTextWait = text;
            return true;
        }

        private void EndWritingReading()
        {
            ProgressIndeterminate = false;
            IsWritingReading = false;
        }

        /// <summary>
        /// Estimates the full write of a device of this type from the number of its parameters
        /// that have a write command, and starts the write timer's count-down there.
        /// </summary>
        private void CalculateWriteTime(int deviceType)
        {
            int parameters = 0;
            DataTable table = DataTableParameter;
            if (table != null && table.Columns.Contains("device_category_id") && table.Columns.Contains("write_type"))
            {
                parameters = table.Select(string.Format("device_category_id = '{0}' AND write_type <> ''", deviceType)).Length;
            }
            writeTotalTime = Math.Max(1, (parameters * ParameterBusTimeMs + 999) / 1000);
            WriteRemainTime = writeTotalTime;
            Progressing = 0;
        }

        /// <summary>
        /// Once a second during a full write: counts the expected time down (it stays at 1 s until
        /// the write ends) and shows the progress and what is left.
        /// </summary>
        private void timerDaliDeviceWrite_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (WriteRemainTime > 1)
            {
                WriteRemainTime--;
            }
            Progressing = (writeTotalTime - WriteRemainTime) * 100 / Math.Max(1, writeTotalTime);
            CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING") + ": \r\n" + currentDeviceName + "\r\n" + string.Format("{0}s", WriteRemainTime);
            OnPropertyChanged(o => o.CanvasTextWait);
        }

        /// <summary>
        /// Ends the count-down of a device's full write.
        /// </summary>
        private void StopDaliDeviceWriteTimer()
        {
            System.Timers.Timer timer = timerDaliDeviceWrite;
            timerDaliDeviceWrite = null;
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= timerDaliDeviceWrite_Tick;
                timer.Dispose();
                Progressing = 100;
            }
            WriteRemainTime = 0;
        }

        #endregion

        #region Memory banks

        /// <summary>
        /// Opens a memory bank of the device for writing: writes 0x55 into its lock byte
        /// (location 2) with writing enabled. The device's DTR0 then points at location 3.
        /// </summary>
        private void UnlockMemoryBank(byte busNo, int shortAddress, bool isCgDevice, uint memoryBank)
        {
            WriteMemoryByte(busNo, shortAddress, isCgDevice, memoryBank, MemoryBankLockByte, MemoryBankUnlocked);
            Tuple<byte, int, bool, uint> bank = Tuple.Create(busNo, shortAddress, isCgDevice, memoryBank);
            if (!unlockedMemoryBanks.Contains(bank))
            {
                unlockedMemoryBanks.Add(bank);
            }
        }

        /// <summary>
        /// Locks again every memory bank of the device that UnlockMemoryBank opened.
        /// </summary>
        private void TerminateMemoryBank(byte busNo, int shortAddress, bool isCgDevice)
        {
            foreach (Tuple<byte, int, bool, uint> bank in unlockedMemoryBanks.Where(b => b.Item1 == busNo && b.Item2 == shortAddress && b.Item3 == isCgDevice).ToList())
            {
                WriteMemoryByte(busNo, shortAddress, isCgDevice, bank.Item4, MemoryBankLockByte, MemoryBankLocked);
                unlockedMemoryBanks.Remove(bank);
            }
        }

        /// <summary>
        /// DTR1 = bank, DTR0 = location, ENABLE WRITE MEMORY, then WRITE MEMORY LOCATION value.
        /// </summary>
        private static void WriteMemoryByte(byte busNo, int shortAddress, bool isCgDevice, uint memoryBank, uint location, uint value)
        {
            DaliClient daliClient = Comm.ConnectedComm;
            if (daliClient == null)
            {
                return;
            }
            if (isCgDevice)
            {
                daliClient.WriteToCGStandard(busNo, (CGAddr)(byte)shortAddress, CGStdCmd.SetDtr1, memoryBank);
                daliClient.WriteToCGStandard(busNo, (CGAddr)(byte)shortAddress, CGStdCmd.SetDtr0, location);
                daliClient.WriteToCGStandard(busNo, (CGAddr)(byte)shortAddress, CGStdCmd.EnableWriteMemory);
                daliClient.WriteToCGStandard(busNo, (CGAddr)(byte)shortAddress, CGStdCmd.WriteMemoryLocation, value);
            }
            else
            {
                daliClient.WriteToCDDevice(busNo, (CDAddr)(byte)shortAddress, CDDevCmd.SetDtr1, memoryBank);
                daliClient.WriteToCDDevice(busNo, (CDAddr)(byte)shortAddress, CDDevCmd.SetDtr0, location);
                daliClient.WriteToCDDevice(busNo, (CDAddr)(byte)shortAddress, CDDevCmd.EnableWriteMemory);
                daliClient.WriteToCDDevice(busNo, (CDAddr)(byte)shortAddress, CDDevCmd.WriteMemoryLocation, value);
            }
        }

        #endregion
    }
}

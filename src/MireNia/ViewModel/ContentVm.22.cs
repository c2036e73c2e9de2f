using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.IO.DaliInfo;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MireNia.ClassContent;
using MireNia.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace MireNia.ViewModel
{
    /// <summary>
    /// Project, timer and gateway files, the backup file and the PDF report.
    /// </summary>
    public partial class ContentVm
    {
        #region Commands

        private ICommand _loadFileCommand;
        private ICommand _saveFileCommand;
        private ICommand _savePdfCommand;

        /// <summary>
        /// Toolbar "load file": opens a timer file into the selected timer, or a gateway file
        /// (.dev, .beglnk, .bin) into the selected gateway or USB interface. Like opening a project,
        /// a backup is written after the file is read; a file that cannot be read shows the
        /// localized load-fail text.
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                return _loadFileCommand ?? (_loadFileCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectMainEquipItem == null) return;
                        if (selectMainEquipItem.MainEquipType == 1)
                        {
                            OpenTimerFile();
                        }
                        else if (selectMainEquipItem.IsDaliEquip)
                        {
                            OpenGatewayFile();
                        }
                        SaveBackUpFile();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_LOAD_FAIL") + " " + ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// Toolbar "save file": saves the selected timer as a timer file, or the selected gateway
        /// or USB interface as a gateway file (.dev).
        /// </summary>
        public ICommand SaveFileCommand
        {
            get
            {
                return _saveFileCommand ?? (_saveFileCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (selectMainEquipItem == null) return;
                        if (selectMainEquipItem.MainEquipType == 1)
                        {
                            SaveTimerFile();
                        }
                        else if (selectMainEquipItem.IsDaliEquip)
                        {
                            SaveGatewayFile();
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteLog.WritingLog("Save a file", ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// Writes the PDF report of the project this view shows (SavePdfFile asks for the file
        /// name). ToSaveProjectItem is the project the report's device reads look in.
        /// </summary>
        public ICommand SavePdfCommand
        {
            get
            {
                return _savePdfCommand ?? (_savePdfCommand = new RelayCommand(o =>
                {
                    if (selectProjItem == null) return;
                    ToSaveProjectItem = selectProjItem;
                    SavePdfFile(ToSaveProjectItem);
                }));
            }
        }

        #endregion

        #region Backup

        /// <summary>
        /// Folder of the backup files, beside the log (WriteLog) in the user's local application
        /// data, where the add-in can write wherever ETS installed it.
        /// </summary>
        private static readonly string BackUpFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MireNia", "BackUp");

        /// <summary>
        /// Writes the project of this ETS device's gateway as a project file (ProjectToJson) to the
        /// backup folder, one file per ETS device ("device id.proj"), so the state after each
        /// change can be opened again with "open project". That project is the tree's first: the
        /// one loaded at start or opened from a file; new projects come after it. Called after
        /// changes on the UI thread and from the write and read workers, so the writes are
        /// serialised; a failure is logged and never stops the caller.
        /// </summary>
        private void SaveBackUpFile()
        {
            try
            {
                lock (syncObj)
                {
                    string strJson = ProjectToJson(TreeViewItemsProject.FirstOrDefault(), etsDevice);
                    if (strJson == "") return;
                    Directory.CreateDirectory(BackUpFolder);
                    File.WriteAllText(BackUpFilePath, strJson, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                WriteLog.WritingLog("Save the backup file", ex.Message);
            }
        }

        #endregion

        #region Device and timer parameters

        /// <summary>
        /// Copies the device's parameter values (Paras, which the property grid edits) into its
        /// "parameters" text, the form the project and gateway files hold. A device with no
        /// parameters (its type is not in the parameter table) keeps the text it has.
        /// </summary>
        private void SaveDevicePara(DaliDevice device)
        {
            if (device.Paras.Count > 0)
            {
                device.parameters = DaliDeviceParasToJson(device);
            }
        }

        /// <summary>
        /// Copies the timer entry's parameter values into its "parameters" text.
        /// </summary>
        private void SaveTimerPara(TimerTime timerTime)
        {
            if (timerTime.Paras.Count > 0)
            {
                timerTime.parameters = ParasToJson(timerTime.Paras);
            }
        }

        /// <summary>
        /// The device's parameter values as JSON text: an object keyed like Paras (SectionName
        /// followed by Name) whose entries hold the value members of Parameter, e.g.
        /// {"LNG_PARAM_VALUELNG_PARAM_POWERON_LEVEL":{"Value":100,...}}. The definitions come from
        /// the parameter table again when the device is read back.
        /// </summary>
        private string DaliDeviceParasToJson(DaliDevice device)
        {
            return ParasToJson(device.Paras);
        }

        /// <summary>
        /// Sets the values held in the device's "parameters" text into its Paras, which setting
        /// device_type has filled from the parameter table at their defaults. Entries the table no
        /// longer has are skipped, and parameters the text lacks keep their defaults. The token is
        /// checked between parameters so that a cancelled load stops.
        /// </summary>
        private void ParaStrToParaList(CancellationToken token, DaliDevice device)
        {
            JsonToParas(token, device.parameters, device.Paras);
        }

        /// <summary>
        /// Parameter values as JSON text, keyed like the dictionary (see DaliDeviceParasToJson).
        /// </summary>
        private static string ParasToJson(Dictionary<string, Parameter> paras)
        {
            JObject values = new JObject();
            foreach (KeyValuePair<string, Parameter> para in paras)
            {
                values[para.Key] = new JObject
                {
                    ["Value"] = para.Value.Value,
                    ["SceneActive"] = para.Value.SceneActive,
                    ["TcValue"] = para.Value.TcValue,
                    ["RgbValue"] = para.Value.RgbValue,
                    ["WValue"] = para.Value.WValue,
                    ["BlindValue"] = para.Value.BlindValue,
                    ["SlatValue"] = para.Value.SlatValue
                };
            }
            return values.ToString(Formatting.None);
        }

        /// <summary>
        /// Sets the values of a "parameters" text into the entries of paras with the same key. The
        /// entries are read as Parameter objects (the JSON reader builds them with a null row), so
        /// a text holding whole Parameter objects reads as well.
        /// </summary>
        private static void JsonToParas(CancellationToken token, string parameters, Dictionary<string, Parameter> paras)
        {
            if (string.IsNullOrEmpty(parameters)) return;
            Dictionary<string, Parameter> stored = JsonConvert.DeserializeObject<Dictionary<string, Parameter>>(parameters);
            if (stored == null) return;
            foreach (KeyValuePair<string, Parameter> entry in stored)
            {
                token.ThrowIfCancellationRequested();
                Parameter parameter;
                if (entry.Value == null || !paras.TryGetValue(entry.Key, out parameter)) continue;
                parameter.Value = entry.Value.Value;
                parameter.SceneActive = entry.Value.SceneActive;
                parameter.TcValue = entry.Value.TcValue;
                parameter.RgbValue = entry.Value.RgbValue;
                parameter.WValue = entry.Value.WValue;
                parameter.BlindValue = entry.Value.BlindValue;
                parameter.SlatValue = entry.Value.SlatValue;
            }
        }

        /// <summary>
        /// Rebuilds the device's scene settings (SceneItems) from its scene parameters
        /// (LNG_PARAM_SCENE_n, SWITCH_PCT), as editing them in the property grid does: level 101
        /// or 255 is an unused scene, a colour temperature of null or 15 is none (6535 K is kept
        /// then), the colour is unpacked from RgbValue (R, G, B low byte first). A sun-blind
        /// actuator's scenes go to its channel devices, the channel taken from the digits of the
        /// section (1 to 4).
        /// </summary>
        private void GenerateDeviceSceneList(DaliDevice device)
        {
            foreach (Parameter pa in device.Paras.Values)
            {
                if (!pa.Name.Contains("LNG_PARAM_SCENE_") || pa.UiType != "SWITCH_PCT") continue;
                int sceneNo;
                if (!int.TryParse(Regex.Replace(pa.Name, "[^0-9]+", ""), out sceneNo) || sceneNo < 0 || sceneNo >= device.SceneItems.Count) continue;
                if (device.IsSba)
                {
                    int sectionNo;
                    if (!int.TryParse(Regex.Replace(pa.SectionName, "[^0-9]+", ""), out sectionNo)
                        || sectionNo < 1 || sectionNo > device.ItemMultiChannelDevice.Count) continue;
                    SceneDataItem channelScene = device.ItemMultiChannelDevice[sectionNo - 1].SceneItems[sceneNo];
                    channelScene.IsActive = pa.SceneActive == 1;
                    channelScene.SceneSlatValue = pa.SlatValue;
                    channelScene.SceneBlindValue = (int)pa.Value;
                }
                else
                {
                    SceneDataItem scene = device.SceneItems[sceneNo];
                    scene.IsActive = pa.Value != 101 && pa.Value != 255;
                    scene.SceneValue = (int)pa.Value;
                    scene.IsTcEnabled = pa.TcValue != 15 && pa.TcValue != null;
                    scene.SceneTcValue = scene.IsTcEnabled ? (int)pa.TcValue : 6535;
                    byte[] rgb = BitConverter.GetBytes(pa.RgbValue);
                    scene.SceneRgbValue = Color.FromRgb(rgb[0], rgb[1], rgb[2]);
                    scene.SceneWValue = pa.WValue;
                }
            }
        }

        #endregion

        #region Timer file

        /// <summary>
        /// The timer as JSON, in the layout of GatewayToJson's header (name, MainEquipType,
        /// sub_name, IsOnline, IsVirtual, version, hwVersion, Ip, id) followed by its 20 holidays
        /// and special days and its channels with their times. Each time's parameter values are
        /// copied into its "parameters" text first (SaveTimerPara).
        /// </summary>
        private string TimerToJson(MainEquipment mainEquipment)
        {
            JArray channels = new JArray();
            foreach (TimerChannel channel in mainEquipment.ItemTimerChannel)
            {
                JArray times = new JArray();
                foreach (TimerTime time in channel.ItemTimerTime)
                {
                    SaveTimerPara(time);
                    times.Add(new JObject
                    {
                        ["Id"] = time.Id,
                        ["Name"] = time.Name,
                        ["Description"] = time.Description,
                        ["OffsetPositive"] = time.OffsetPositive,
                        ["BelongToChannel"] = time.BelongToChannel,
                        ["parameters"] = time.parameters
                    });
                }
                channels.Add(new JObject { ["DisplayName"] = channel.DisplayName, ["times"] = times });
            }

            JObject timer = new JObject
            {
                ["name"] = mainEquipment.Name,
                ["MainEquipType"] = mainEquipment.MainEquipType.ToString(),
                ["sub_name"] = mainEquipment.Description,
                ["IsOnline"] = mainEquipment.IsOnline.ToString(),
                ["IsVirtual"] = mainEquipment.IsVirtual.ToString(),
                ["version"] = mainEquipment.version,
                ["hwVersion"] = mainEquipment.HwVersion,
                ["Ip"] = mainEquipment.Ip,
                ["id"] = mainEquipment.Mac,
                ["holidays"] = HolidayDictionary.ContainsKey(mainEquipment.Id) ? JArray.FromObject(HolidayDictionary[mainEquipment.Id]) : new JArray(),
                ["specialDays"] = SpecialDayDictionary.ContainsKey(mainEquipment.Id) ? JArray.FromObject(SpecialDayDictionary[mainEquipment.Id]) : new JArray(),
                ["channels"] = channels
            };
            return timer.ToString(Formatting.None);
        }

        /// <summary>
        /// Reverse of TimerToJson into the given timer: its header, its holidays and special days
        /// (set into the timer's existing entries, so views showing them follow) and its channels,
        /// which replace the ones it has. A file of another main equipment (MainEquipType not 1)
        /// is refused.
        /// </summary>
        private void JsonToTimer(string strJson, MainEquipment mainEquipment)
        {
            JObject jObject = JObject.Parse(strJson);
            if (jObject["MainEquipType"] != null && (string)jObject["MainEquipType"] != "1")
            {
                throw new InvalidDataException("The file holds no timer.");
            }
            if (jObject["name"] != null) mainEquipment.Name = (string)jObject["name"];
            if (jObject["sub_name"] != null) mainEquipment.Description = (string)jObject["sub_name"];
            if (jObject["IsOnline"] != null) mainEquipment.IsOnline = bool.Parse((string)jObject["IsOnline"]);
            if (jObject["IsVirtual"] != null) mainEquipment.IsVirtual = bool.Parse((string)jObject["IsVirtual"]);
            if (jObject["version"] != null) mainEquipment.version = (string)jObject["version"];
            if (jObject["hwVersion"] != null) mainEquipment.HwVersion = (string)jObject["hwVersion"];
            if (jObject["Ip"] != null) mainEquipment.Ip = (string)jObject["Ip"];
            if (jObject["id"] != null) mainEquipment.Mac = (string)jObject["id"];

            if (!HolidayDictionary.ContainsKey(mainEquipment.Id) || !SpecialDayDictionary.ContainsKey(mainEquipment.Id))
            {
                AddNewTimerDetails(mainEquipment.ProjId, mainEquipment);
            }
            JArray holidays = jObject["holidays"] as JArray ?? new JArray();
            for (int i = 0; i < holidays.Count && i < HolidayDictionary[mainEquipment.Id].Count; i++)
            {
                TimerHoliday holiday = HolidayDictionary[mainEquipment.Id][i];
                holiday.Active = (bool)holidays[i]["Active"];
                holiday.StartDate = (DateTime)holidays[i]["StartDate"];
                holiday.EndDate = (DateTime)holidays[i]["EndDate"];
            }
            JArray specialDays = jObject["specialDays"] as JArray ?? new JArray();
            for (int i = 0; i < specialDays.Count && i < SpecialDayDictionary[mainEquipment.Id].Count; i++)
            {
                TimerSpecialDay specialDay = SpecialDayDictionary[mainEquipment.Id][i];
                specialDay.Active = (bool)specialDays[i]["Active"];
                specialDay.StartDate = (DateTime)specialDays[i]["StartDate"];
                specialDay.EndDate = (DateTime)specialDays[i]["EndDate"];
                specialDay.Description = (string)specialDays[i]["Description"];
            }

            mainEquipment.ItemTimerChannel.Clear();
            foreach (JToken jChannel in jObject["channels"] as JArray ?? new JArray())
            {
                TimerChannel channel = new TimerChannel { DisplayName = (string)jChannel["DisplayName"] };
                foreach (JToken jTime in jChannel["times"] as JArray ?? new JArray())
                {
                    TimerTime time = new TimerTime
                    {
                        Id = (int)jTime["Id"],
                        Name = (string)jTime["Name"],
                        Description = (string)jTime["Description"],
                        OffsetPositive = (int)jTime["OffsetPositive"],
                        BelongToChannel = (byte)jTime["BelongToChannel"],
                        BelongToMain = mainEquipment.Id,
                        BelongToProject = mainEquipment.ProjId,
                        parameters = (string)jTime["parameters"]
                    };
                    JsonToParas(CancellationToken.None, time.parameters, time.Paras);
                    channel.ItemTimerTime.Add(time);
                }
                mainEquipment.ItemTimerChannel.Add(channel);
            }
            IsDcaProjectChanged = true;
        }

        #endregion

        #region Gateway file

        /// <summary>
        /// Every device of the gateway: per channel the control gear, then the control devices.
        /// </summary>
        private static IEnumerable<DaliDevice> GatewayDevices(MainEquipment mainEquipment)
        {
            foreach (DaliChannel channel in mainEquipment.ItemDaliChannel)
            {
                foreach (DaliDevice device in channel.ItemCgDevice[0].ItemDaliDevice)
                {
                    yield return device;
                }
                if (channel.ItemCdDevice.Count > 0)
                {
                    foreach (DaliDevice device in channel.ItemCdDevice[0].ItemDaliDevice)
                    {
                        yield return device;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the device lists in order after a project or gateway file was loaded: each
        /// channel's control gear and control devices of the selected gateway, by short address
        /// (sortIndex 0; devices without an address last) or else by id, ties by id. DeviceList
        /// is rebuilt with every device of the gateway and the device tree with the selected
        /// channel's devices, in that order.
        /// </summary>
        private void SortDaliDevice(int sortIndex)
        {
            if (selectMainEquipItem == null) return;
            Func<DaliDevice, int> key = d => sortIndex == 0 ? d.short_address : d.id;
            foreach (DaliChannel channel in selectMainEquipItem.ItemDaliChannel)
            {
                List<ObservableCollection<DaliDevice>> lists = new List<ObservableCollection<DaliDevice>> { channel.ItemCgDevice[0].ItemDaliDevice };
                if (channel.ItemCdDevice.Count > 0)
                {
                    lists.Add(channel.ItemCdDevice[0].ItemDaliDevice);
                }
                foreach (ObservableCollection<DaliDevice> list in lists)
                {
                    List<DaliDevice> sorted = list.OrderBy(key).ThenBy(d => d.id).ToList();
                    for (int i = 0; i < sorted.Count; i++)
                    {
                        list.Move(list.IndexOf(sorted[i]), i);
                    }
                }
            }

            DeviceList.Clear();
            foreach (DaliDevice device in GatewayDevices(selectMainEquipItem))
            {
                DeviceList[device.id] = device;
            }
            ItemTreeDaliDevices.Clear();
            if (selectDaliChannel != null)
            {
                foreach (DaliDevice device in selectDaliChannel.ItemCgDevice[0].ItemDaliDevice)
                {
                    ItemTreeDaliDevices.Add(device);
                }
                if (selectDaliChannel.ItemCdDevice.Count > 0)
                {
                    foreach (DaliDevice device in selectDaliChannel.ItemCdDevice[0].ItemDaliDevice)
                    {
                        ItemTreeDaliDevices.Add(device);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a gateway file of the Bluetooth app (.beglnk) into the selected gateway. The app
        /// writes the gateway and device keys of the .dev file (GatewayToJson) without the fields
        /// only the add-in keeps; those get the values of a new device (a device without a type is
        /// left out, one without a name shows its type name), and the gateway's id is its uuid when
        /// it has no id. The devices are then read as from a .dev file and the gateway is marked as
        /// coming from the app.
        /// </summary>
        private void AppToGateway(CancellationToken token, string strJson)
        {
            JObject jObject = JObject.Parse(strJson);
            if (jObject["name"] == null) jObject["name"] = selectMainEquipItem.Name;
            if (jObject["id"] == null && jObject["uuid"] != null) jObject["id"] = jObject["uuid"];
            JArray devices = jObject["devices"] as JArray ?? new JArray();
            JObject defaults = JObject.FromObject(new DaliDevice());
            defaults.Remove("Name");
            JArray completed = new JArray();
            foreach (JObject dev in devices.OfType<JObject>())
            {
                token.ThrowIfCancellationRequested();
                if (dev["device_type"] == null) continue;
                foreach (JProperty field in defaults.Properties())
                {
                    if (dev[field.Name] == null)
                    {
                        dev[field.Name] = field.Value.DeepClone();
                    }
                }
                completed.Add(dev);
            }
            jObject["devices"] = completed;

            JsonToGateway(token, jObject.ToString(), selectMainEquipItem);
            selectMainEquipItem.IsFromBle = true;
        }

        /// <summary>
        /// Adds the devices of a device info file (.bin, DaliInfo.DevInfo just read from it) to
        /// channel channelId of the gateway. The file is the table an earlier tool kept of a bus:
        /// one DEV_INFO per short address 0-63, holding settings but not which addresses hold a
        /// device nor their types. An address holds a device when its entry differs from an unset
        /// one (a new DEV_INFO); the first block that differs tells the kind: sun-blind actuator
        /// (25), push-button coupler (24), motion master (101), multi-sensor (105), other control
        /// device (132), colour (8), switch (7), other control gear (LED module, 6). The settings
        /// are read with the DaliInfo* table builders and set into the parameters of the same
        /// section and name. The devices get ids after those the gateway has; a channel without
        /// control devices takes none.
        /// </summary>
        private void BinToGateway(CancellationToken token, MainEquipment mainEquipment, byte channelId)
        {
            if (DaliInfo.DevInfo == null)
            {
                // The rest of the add-in indexes DevInfo, so an unset table takes the place of the
                // unreadable one.
                DaliInfo.DevInfo = Enumerable.Range(0, 64).Select(i => new DEV_INFO()).ToArray();
                throw new InvalidDataException("The file holds no device info table.");
            }
            DaliChannel channel = mainEquipment.ItemDaliChannel[channelId];
            foreach (DaliDevice existing in GatewayDevices(mainEquipment))
            {
                DeviceList[existing.id] = existing;
            }
            Func<object, object, bool> isSet = (block, unset) => JsonConvert.SerializeObject(block) != JsonConvert.SerializeObject(unset);
            DataTable table = new DataTable();
            foreach (string column in new[] { "section", "name", "value", "valueStr", "tcValue", "rgbValue", "wValue" })
            {
                table.Columns.Add(column);
            }

            for (int address = 0; address < 64 && address < DaliInfo.DevInfo.Length; address++)
            {
                token.ThrowIfCancellationRequested();
                DEV_INFO info = DaliInfo.DevInfo[address];
                DEV_INFO unset = new DEV_INFO();
                if (info == null || !isSet(info, unset)) continue;
                int deviceType = 6;
                Action<DataTable, DataRow, int> fill = DaliInfoColorLight;
                if (isSet(info.BegSbaInfo, unset.BegSbaInfo))
                {
                    deviceType = 25;
                    fill = DaliInfoSba;
                }
                else if (isSet(info.BegPbInfo, unset.BegPbInfo))
                {
                    deviceType = 24;
                    fill = DaliInfoPbBleOld;
                }
                else if (isSet(info.CdInfo.BelriDor, unset.CdInfo.BelriDor))
                {
                    deviceType = 101;
                    fill = DaliInfoMs;
                }
                else if (isSet(info.CdInfo.BRANELIXMultiSensorInfo, unset.CdInfo.BRANELIXMultiSensorInfo))
                {
                    deviceType = 105;
                    fill = DaliInfoMsBms;
                }
                else if (isSet(info.CdInfo, unset.CdInfo))
                {
                    deviceType = 132;
                    fill = DaliInfoCdInfo;
                }
                else if (isSet(info.CgCrLightInfo, unset.CgCrLightInfo))
                {
                    deviceType = 8;
                    fill = DaliInfoColorLight;
                }
                else if (isSet(info.CgSwitchInfo, unset.CgSwitchInfo))
                {
                    deviceType = 7;
                    fill = (t, r, a) =>
                    {
                        DaliInfoColorLight(t, r, a);
                        DaliInfoSwitch(t, r, a);
                    };
                }

                table.Clear();
                fill(table, null, address);
                DaliDevice device = new DaliDevice
                {
                    id = GetId(),
                    short_address = address,
                    device_type = deviceType,
                    belongto_ch = channelId,
                    belongto_mainEquip = mainEquipment.Id,
                    belongto_project = mainEquipment.ProjId
                };
                foreach (DataRow row in table.Rows)
                {
                    Parameter parameter;
                    uint value;
                    int number;
                    if (!device.Paras.TryGetValue(row["section"].ToString() + row["name"], out parameter)
                        || !uint.TryParse(row["value"].ToString(), out value)) continue;
                    parameter.Value = value;
                    if (int.TryParse(row["tcValue"].ToString(), out number)) parameter.TcValue = number;
                    if (int.TryParse(row["wValue"].ToString(), out number)) parameter.WValue = number;
                    if (int.TryParse(row["rgbValue"].ToString(), out number))
                    {
                        // The table packs 255, R, G, B from the low byte up; Paras pack R, G, B, 0.
                        byte[] argb = BitConverter.GetBytes(number);
                        parameter.RgbValue = BitConverter.ToInt32(new byte[] { argb[1], argb[2], argb[3], 0 }, 0);
                    }
                }

                AddMultiChannelDevice(device);
                GenerateDeviceSceneList(device);
                SaveDevicePara(device);
                if (device.IsCgDevice)
                {
                    channel.ItemCgDevice[0].ItemDaliDevice.Add(device);
                }
                else if (channel.ItemCdDevice.Count > 0)
                {
                    channel.ItemCdDevice[0].ItemDaliDevice.Add(device);
                }
                else
                {
                    continue;
                }
                GenerateGroupStr(device);
                GenerateSceneStr(device);
                device.hasParaChanged = false;
                DeviceList[device.id] = device;
            }
            IsDcaProjectChanged = true;
        }

        /// <summary>
        /// A text as it stands between the quotes of a JSON string, for the writers that build
        /// their JSON by concatenation: GatewayToJson("a \"b\"") holds a \"b\". Null gives "".
        /// </summary>
        private static string JsonText(string value)
        {
            string quoted = JsonConvert.ToString(value ?? "");
            return quoted.Substring(1, quoted.Length - 2);
        }

        #endregion

        #region PDF report

        /// <summary>
        /// Draws the page number centred 1.5 cm above the bottom edge of the page.
        /// </summary>
        private void CreatFooter(PdfPage page, XGraphics gfx, int pageCount)
        {
            gfx.DrawString(pageCount.ToString(), fontNormal, XBrushes.Black,
                new XRect(0, page.Height.Point - XUnit.FromCentimeter(1.5).Point - normalFontSize, page.Width.Point, normalFontSize), XStringFormats.Center);
        }

        /// <summary>
        /// Draws the logo (jpegSamplePath) in the top right corner of the page, scaled with its
        /// proportions kept to fit 4 cm by 40 points, above the 60-point top margin the text
        /// starts at. A missing file draws nothing.
        /// </summary>
        private void DrawImageScaled(XGraphics gfx)
        {
            if (!File.Exists(jpegSamplePath)) return;
            XImage image = XImage.FromFile(jpegSamplePath);
            double scale = Math.Min(XUnit.FromCentimeter(4).Point / image.PixelWidth, 40.0 / image.PixelHeight);
            double width = image.PixelWidth * scale;
            gfx.DrawImage(image, gfx.PageSize.Width - width - XUnit.FromCentimeter(1).Point, 10, width, image.PixelHeight * scale);
        }

        /// <summary>
        /// The report lines of a device: its version, location, groups and scenes, then its
        /// parameters (those shown when ETS hosts the add-in and available with the device's
        /// other settings), each section headed by its name.
        /// </summary>
        private List<string> SaveDaliDevicePdfStr(DaliDevice device)
        {
            List<string> lines = new List<string>
            {
                LanguageSwitch.XmlLangDictionary.Get("LNG_VERSION", "Version") + ": " + device.version
            };
            if (!string.IsNullOrEmpty(device.location))
            {
                lines.Add(LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_LOCATION", "Location") + ": " + device.location);
            }
            if (!string.IsNullOrEmpty(device.group_str))
            {
                lines.Add(LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_GROUP", "Groups") + ": " + device.group_str);
            }
            if (!string.IsNullOrEmpty(device.scene_str))
            {
                lines.Add(LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_SCENE", "Scenes") + ": " + device.scene_str);
            }
            lines.AddRange(ParasPdfStr(device.Paras));
            return lines;
        }

        /// <summary>
        /// The report lines of a timer entry: its description, then its parameters as for a
        /// device.
        /// </summary>
        private List<string> SaveTimerTimePdfStr(TimerTime timerTime)
        {
            List<string> lines = new List<string>
            {
                LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_DESCRIPTION", "Description") + ": " + timerTime.Description
            };
            lines.AddRange(ParasPdfStr(timerTime.Paras));
            return lines;
        }

        /// <summary>
        /// One line per parameter, "  name: value", below a line naming its section whenever the
        /// section changes. Texts without a language entry show their key.
        /// </summary>
        private static List<string> ParasPdfStr(Dictionary<string, Parameter> paras)
        {
            List<string> lines = new List<string>();
            string section = null;
            foreach (Parameter p in paras.Values)
            {
                if ((Settings.Default.IsDca && !p.DcaAvaliable) || !p.IsAvailable) continue;
                if (p.SectionName != section)
                {
                    section = p.SectionName;
                    lines.Add(LanguageSwitch.XmlLangDictionary.Get(section, section));
                }
                lines.Add("  " + LanguageSwitch.XmlLangDictionary.Get(p.Name, p.Name) + ": " + ParaValuePdfStr(p));
            }
            return lines;
        }

        /// <summary>
        /// Text of a parameter's value by its editor kind: switches active or inactive, choices by
        /// their names, times of day as hh:mm (minutes), durations as m:ss (seconds), scene and
        /// level values in percent with their colour temperature, colours as RGB and white, any
        /// other value scaled by its MultipleString.
        /// </summary>
        private static string ParaValuePdfStr(Parameter p)
        {
            string inactive = LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DEACTIVE", "Inactive");
            switch (p.UiType)
            {
                case "SWITCH":
                    return p.Value == 1 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PROP_ACTIVE", "Active") : inactive;
                case "RADIO":
                case "COMBOVALUE":
                    RadioValue choice = p.RadioValue.FirstOrDefault(r => r.Id == p.Value);
                    return choice != null ? LanguageSwitch.XmlLangDictionary.Get(choice.Name, choice.Name) : p.ValueToString((int)p.Value);
                case "MULTI_CHOICE":
                    return string.Join(", ", p.RadioValue.Where(r => r.Id >= 0 && r.Id < 32 && (p.Value & (1u << r.Id)) != 0)
                        .Select(r => LanguageSwitch.XmlLangDictionary.Get(r.Name, r.Name)));
                case "TIME":
                    return string.Format("{0:00}:{1:00}", p.Value / 60, p.Value % 60);
                case "TIME_SECONDS":
                    return string.Format("{0}:{1:00}", p.Value / 60, p.Value % 60);
                case "SWITCH_PCT":
                    string level = p.Value == 101 || p.Value == 255 ? inactive : p.Value + " %";
                    return p.TcValue != null && p.TcValue != 15 ? level + ", " + p.TcValue + " K" : level;
                case "COLOR":
                    byte[] rgb = BitConverter.GetBytes(p.RgbValue);
                    return string.Format("RGB {0}, {1}, {2}, W {3}", rgb[0], rgb[1], rgb[2], p.WValue);
                default:
                    return p.ValueToString((int)p.Value);
            }
        }

        #endregion
    }
}

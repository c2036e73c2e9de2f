/*
 * Loads and saves project, timer and gateway files for the view model, and turns a DALI
 * multi-sensor's motion settings into parameter table rows. Each Open method shows a file dialog
 * (or takes a path), reads the file and passes its contents to a JSON or binary reader. That
 * reader fills the selected project, main equipment or channel, and SortDaliDevice then rebuilds
 * the device views. Each Save method writes the matching ToJson text. The readers and writers
 * share the selection fields (selectProjItem, selectMainEquipItem, selectDaliChannel), DeviceList,
 * DaliInfo.DevInfo and etsDevice, so a main equipment must be selected before a gateway file is
 * opened. ProjectToJson writes no "ItemMainEquipments" key, so JsonToProject reads its output back
 * through the field-by-field branch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.DaliInfo;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows;

using MireNia;
using MireNia.ClassContent;
using MireNia.Properties;

using Knx.Ets.Sdk.Project;

using Microsoft.Win32;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using LanguageSwitch;
using EmLight = System.IO.DaliInfo.DEV_CG_EMLIGHT_INFO;
using static System.AppDomain;
using static System.IO.Path;
using static System.DateTime;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase

    {
        #region DCA-Common
        /// <summary>
        /// Appends one row per motion parameter of the device at DaliInfo.DevInfo[shortAddr], so
        /// shortAddr must be a valid index there. Each row holds language keys for its section and
        /// name, the raw value, and for most rows a display text in valueStr. The row argument is
        /// replaced by a new row before use, so the value passed in is ignored and the caller's
        /// variable is not changed. The rows reach the caller only through table.
        /// </summary>
        private void DaliInfoMsBms(DataTable table, DataRow row, int shortAddr)
        {
            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_TARGET_GROUP";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.TargetAddress;
            // Target address 16 is shown as "BC"; any other value is shown as its number, so 5
            // gives "5".
            row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.TargetAddress == 16 ? "BC" : $"{DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.TargetAddress}";
            table.Rows.Add(row);
           
            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_LED_INDICATION";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.LedIndication;
            // Only the value 1 reads "Active"; 0 and every other value read "Deactive".
            row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.LedIndication == 1?"Active":"Deactive";
            table.Rows.Add(row);
            
            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_REFLECTION_FACTOR";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.ReflectionFactor;
            // Two ranges are mapped to a decimal factor. A value from 5 to 100, or above 200,
            // leaves valueStr unset, so that row shows only its raw value.
            if (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.ReflectionFactor <= 4)
            {
                // Values up to 4 become 1/(n+1): 0 gives 1, 1 gives 0.5 and 3 gives 0.25. The
                // quotient is computed as a double and then converted to decimal.
                row["valueStr"] = (decimal)(1d / (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.ReflectionFactor + 1));
            }
            else if (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.ReflectionFactor >= 101 &&
                     DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.ReflectionFactor <= 200)
            {
                // Values 101 to 200 become (n-100)/100 in decimal arithmetic: 101 gives 0.01, 150
                // gives 0.5 and 200 gives 1.
                row["valueStr"] = (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.ReflectionFactor - 100) / 100.0m;
            }
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_MOTION_SEND";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.BRANELIXMotionSend;
            // This row gets no valueStr; only the raw value is stored.
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_MOTION_CYCLE_INTERVAL";
            // The cycle is stored in seconds as minutes*60 + seconds. For example, 2 minutes and
            // 30 seconds give 150, and the display text below becomes "150s".
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionCycleMinute * 60 +
                           DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionCycleSecond;
            row["valueStr"] = $"{DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionCycleMinute * 60 + DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionCycleSecond}s";
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_MOTION_SENSITIVITY";
            // The four sensitivity rows read indices 0 to 3 of MotionMultiSensitivity, so that
            // array needs at least four entries. A level up to 3 is shown through
            // MotionSensitivityString at that index; a higher level leaves valueStr unset.
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[0];
            if(DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[0] <= 3)
                row["valueStr"] = DEV_MOTION_INFO_SLAVE.MotionSensitivityString[DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[0]];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_MOTION_SENSITIVITY2";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[1];
            if (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[1] <= 3)
                row["valueStr"] = DEV_MOTION_INFO_SLAVE.MotionSensitivityString[DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[1]];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_MOTION_SENSITIVITY3";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[2];
            if (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[2] <= 3)
                row["valueStr"] = DEV_MOTION_INFO_SLAVE.MotionSensitivityString[DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[2]];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_MOTION_SENSITIVITY4";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[3];
            if (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[3] <= 3)
                row["valueStr"] = DEV_MOTION_INFO_SLAVE.MotionSensitivityString[DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.MotionMultiSensitivity[3]];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_LIGHT_WEIGHT";
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.InternalWeight;
            // A weight up to 10 is looked up in InternalWeightString; a larger one leaves valueStr
            // unset.
            if (DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.InternalWeight <= 10)
                row["valueStr"] = DEV_MOTION_INFO_SLAVE.InternalWeightString[DaliInfo.DevInfo[shortAddr].CdInfo.BRANELIXMultiSensorInfo.MotionSlaveInfo.InternalWeight];
            table.Rows.Add(row);
        }
        #endregion


        #region DCA-Project
        /// <summary>
        /// Replaces the project tree with the single project read from a .proj file, then selects
        /// its first main equipment and that equipment's first channel. The project must hold at
        /// least one main equipment with at least one channel, or the index reads throw. A
        /// cancelled dialog leaves everything unchanged. Parse errors from JsonToProject are not
        /// caught here.
        /// </summary>
        private void OpenProjectFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "proj Files|*.proj",
                Title = "Select a proj File",
                CheckFileExists = true
            };
            if (openFileDialog.ShowDialog() == true)
            {
                Stream stream = openFileDialog.OpenFile();
                // The reader decodes UTF-8, and closing it also closes the dialog's stream.
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                string strJson = sr.ReadToEnd();
                sr.Close();
                // Loading here cannot be cancelled, since CancellationToken.None is passed.
                ProjectItem projectItem = JsonToProject(CancellationToken.None, strJson);

                // The tree is emptied first, so the new project's Id, taken from the tree's count,
                // becomes 0.
                TreeViewItemsProject.Clear();
                selectProjItem = new ProjectItem();
                // The tree holds the copy made by DeepCopy, not the parsed object. The save target
                // set below refers to that same copy.
                selectProjItem = projectItem.DeepCopy(projectItem);
                selectProjItem.Id = TreeViewItemsProject.Count;

                ToSaveProjectItem = selectProjItem;

                TreeViewItemsProject.Add(selectProjItem);
                // The first main equipment is marked online and not virtual, whatever the file
                // said.
                selectProjItem.ItemMainEquipments[0].IsOnline = true;
                selectProjItem.ItemMainEquipments[0].IsVirtual = false;
                selectMainEquipItem = selectProjItem.ItemMainEquipments[0];
                selectDaliChannel = selectMainEquipItem.ItemDaliChannel[0];
                // Orders the devices and rebuilds DeviceList and the device tree from the selected
                // gateway.
                SortDaliDevice(Settings.Default.SortIndex);
                // No device stays selected after loading, and the project is flagged as changed.
                selectDaliDeviceItem = null;
                IsDcaProjectChanged = true;
            }
        }
        /// <summary>
        /// Writes the selected project as UTF-8 JSON text to the chosen .proj file. Disposing the
        /// StreamWriter closes the dialog's stream. Only IOException is caught and shown in a
        /// message box; other exceptions reach the caller.
        /// </summary>
        private void SaveProjectFile()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "proj Files|*.proj",
                Title = "Save a proj File"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    Stream stream = saveFileDialog.OpenFile();
                    using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
                    {
                        // etsDevice is passed on to GatewayToJson for every DALI gateway in the
                        // project.
                        sw.Write(ProjectToJson(selectProjItem, etsDevice));
                    }
                }
                catch (IOException exp)
                {
                    MessageBox.Show("Error during saving device info  " + exp.Message, XmlLangDictionary.Get("LNG_DLG_ERROR"), MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }
        /// <summary>
        /// Builds the project JSON by string concatenation; the texts are escaped (JsonText). A
        /// null project gives an empty string.
        /// </summary>
        public string ProjectToJson(ProjectItem projectItem, Device device)
        {
            StringBuilder strJson = new StringBuilder();
            if (projectItem == null)
                return "";
            strJson.Append("{");
            // Id and Date are written with ToString() and are not escaped. Date takes the current
            // culture's format, and JsonToProject reads it back with DateTime.TryParse under the
            // current culture. Text it cannot parse becomes the current time.
            strJson.Append(
                "\"Id\":\"" + projectItem.Id.ToString() +
                "\",\"Name\":\"" + JsonText(projectItem.Name) +
                "\",\"Date\":\"" + projectItem.Date.ToString() +
                "\",\"Customer\":\"" + JsonText(projectItem.Customer) +
                "\",\"IntegratorCompany\":\"" + JsonText(projectItem.IntegratorCompany) +
                "\",\"IntegratorPerson\":\"" + JsonText(projectItem.IntegratorPerson) +
                "\",\"ProgrammingVersion\":\"" + JsonText(projectItem.ProgrammingVersion) +
                "\",\"Description\":\"" + JsonText(projectItem.Description) +
                "\",\"Devices\":[");

            // Only timers (MainEquipType 1) and DALI equipment are written. The comma test
            // compares against the last list index, so if the last item is neither kind, a
            // trailing comma is left before "]"; it is taken off after the loop.
            for (int i = 0; i < projectItem.ItemMainEquipments.Count; i++)
            {
                MainEquipment mainEquipment = projectItem.ItemMainEquipments[i];
                if (projectItem.ItemMainEquipments[i].MainEquipType == 1)
                {
                    // Each call appends one JSON object, so the Devices array holds one object per
                    // written equipment.
                    strJson.Append(TimerToJson(mainEquipment));
                    strJson.Append(i == projectItem.ItemMainEquipments.Count - 1 ? "" : ",");
                }
                else if (projectItem.ItemMainEquipments[i].IsDaliEquip)
                {
                    strJson.Append(GatewayToJson(mainEquipment, device));
                    strJson.Append(i == projectItem.ItemMainEquipments.Count - 1 ? "" : ",");
                }
            }
            // When no equipment was written, the last character is '[' and stays, giving
            // "Devices":[].
            if (strJson[strJson.Length - 1] == ',') strJson.Length--;

            strJson.Append("]}");
            return strJson.ToString();
        }
        /// <summary>
        /// Reads two project formats. Text with an "ItemMainEquipments" key is deserialized whole
        /// by Json.NET, and each DALI device's derived data is then rebuilt. Any other text is read
        /// field by field as the format ProjectToJson writes, with each main equipment built by the
        /// timer or gateway reader. JObject.Parse throws on text that is not a JSON object. In the
        /// second branch the token is checked between devices, so a cancel ends the read with
        /// OperationCanceledException.
        /// </summary>
        private ProjectItem JsonToProject(CancellationToken token, string strJson)
        {
            ProjectItem projectItem = new ProjectItem();

            JObject jObject = JObject.Parse(strJson);

            if (jObject.ContainsKey("ItemMainEquipments"))
            {
                projectItem = JsonConvert.DeserializeObject<ProjectItem>(strJson);
                foreach (MainEquipment main in projectItem.ItemMainEquipments)
                {
                    // Equipment other than type 1 is walked channel by channel. Every channel must
                    // have a CG group at index 0, while the CD group is used only when one exists.
                    if (main.MainEquipType != 1)
                    {
                        foreach (DaliChannel chan in main.ItemDaliChannel)
                        {
                            foreach (DaliDevice dev in chan.ItemCgDevice[0].ItemDaliDevice)
                            {
                                // Each device runs through AddMultiChannelDevice,
                                // ParaStrToParaList and then GenerateGroupStr, in that order.
                                AddMultiChannelDevice(dev);
                                ParaStrToParaList(token, dev);
                                GenerateGroupStr(dev);
                            }

                            if (chan.ItemCdDevice.Count > 0)
                            {
                                foreach (DaliDevice dev in chan.ItemCdDevice[0].ItemDaliDevice)
                                {
                                    AddMultiChannelDevice(dev);
                                    ParaStrToParaList(token, dev);
                                    GenerateGroupStr(dev);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Strips an outer {"Project":[ ... ]} wrapper by removing the prefix and the last
                // two characters, and parses the trimmed text again.
                if (strJson.Contains("{\"Project\":["))
                {
                    strJson = strJson.Replace("{\"Project\":[", "");
                    // The text must end exactly with "]}" for this cut to work. For example,
                    // '{"Project":[{...}]}' becomes '{...}]}' after Replace and '{...}' after
                    // Remove. Replace removes every occurrence of the prefix, not only the first.
                    strJson = strJson.Remove(strJson.Length - 2, 2);
                    jObject = JObject.Parse(strJson);
                }

                // A missing "Name" gives null, and the Contains call then throws
                // NullReferenceException.
                projectItem.Name = (string) jObject["Name"];
                // The language key inside a saved name is swapped for the current language's text.
                // For example, "LNG_MENU_PROJECT 2" keeps " 2" after the translated word.
                if (projectItem.Name.Contains("LNG_MENU_PROJECT"))
                {
                    var projectStr = XmlLangDictionary.Get("LNG_MENU_PROJECT");
                    projectItem.Name = projectItem.Name.Replace("LNG_MENU_PROJECT", projectStr);
                }

                projectItem.Description = (string) jObject["Description"];
                projectItem.Customer = (string) jObject["Customer"];
                projectItem.IntegratorCompany = (string) jObject["IntegratorCompany"];
                projectItem.IntegratorPerson = (string) jObject["IntegratorPerson"];
                projectItem.ProgrammingVersion = (string) jObject["ProgrammingVersion"];
                // A missing or unparsable date falls back to the current local time.
                projectItem.Date = TryParse((string) jObject["Date"], out DateTime date) ? date : Now;
                // The equipment list is emptied before rebuilding, so any entries a new
                // ProjectItem starts with are dropped.
                projectItem.ItemMainEquipments.Clear();

                token.ThrowIfCancellationRequested();
                // "Devices" must be present, or the ToString call throws. The array is rebuilt
                // from its text rather than cast from the token.
                JArray jArrayD = (JArray) JsonConvert.DeserializeObject(jObject["Devices"].ToString());
                for (int i = 0; i < jArrayD.Count; i++)
                {
                    // Each equipment is built while holding syncObj. A cancel inside throws
                    // OperationCanceledException, and the lock is released as the exception leaves
                    // the block.
                    lock (syncObj)
                    {
                        token.ThrowIfCancellationRequested();
                        // MainEquipType is read as text and parsed, so the writers quote it. A
                        // missing key makes int.Parse throw ArgumentNullException, and non-numeric
                        // text throws FormatException.
                        int mainEquipType = int.Parse((string) jArrayD[i]["MainEquipType"]);
                        string hwVersion = (string) jArrayD[i]["hwVersion"];
                        if (mainEquipType == 1)
                        {
                            // Ids follow file order (0, 1, 2 and so on), because each equipment
                            // takes the list count before it is added.
                            MainEquipment timer = new MainEquipment
                            {
                                Id = projectItem.ItemMainEquipments.Count,
                                ProjId = projectItem.Id,
                                MainEquipType = mainEquipType,
                                HwVersion = hwVersion
                            };
                            projectItem.ItemMainEquipments.Add(timer);
                            // The timer is already in the list when its details are set up and its
                            // JSON is applied. The gateway below gets its details before it joins
                            // the list.
                            AddNewTimerDetails(projectItem.Id, timer);
                            JsonToTimer(jArrayD[i].ToString(), timer);
                        }
                        else
                        {
                            MainEquipment gateway = new MainEquipment
                            {
                                Id = projectItem.ItemMainEquipments.Count,
                                ProjId = projectItem.Id,
                                MainEquipType = mainEquipType,
                                HwVersion = hwVersion
                            };
                            AddNewGatewayDetails(projectItem.Id, gateway);
                            projectItem.ItemMainEquipments.Add(gateway);
                            // The token is passed on, so a cancel can also stop the gateway's own
                            // device loop.
                            JsonToGateway(token, jArrayD[i].ToString(), gateway);
                        }
                    }
                }
            }

            return projectItem;
        }
        #endregion

        #region DCA-Timer

        /// <summary>
        /// Reads a .dev file as UTF-8 text and applies it with JsonToTimer to the selected main
        /// equipment, whatever its type. Nothing happens when the dialog is cancelled.
        /// </summary>
        private void OpenTimerFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "dev Files|*.dev",
                Title = "Select a dev File",
                CheckFileExists = true
            };
            if (openFileDialog.ShowDialog() == true)
            {
                Stream stream = openFileDialog.OpenFile();
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                string strJson = sr.ReadToEnd();
                sr.Close();
                JsonToTimer(strJson, selectMainEquipItem);
            }
        }
        /// <summary>
        /// Writes TimerToJson of the selected main equipment to a .dev file in UTF-8. Only
        /// IOException is caught and reported.
        /// </summary>
        private void SaveTimerFile()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "dev Files|*.dev",
                Title = "Save a dev File"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    Stream stream = saveFileDialog.OpenFile();
                    using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
                    {
                        sw.Write(TimerToJson(selectMainEquipItem));
                    }
                }
                catch (IOException exp)
                {
                    MessageBox.Show("Error during saving device info  " + exp.Message, XmlLangDictionary.Get("LNG_DLG_ERROR"), MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }
        #endregion

        #region DCA-Gateway
        /// <summary>
        /// Loads a gateway's devices into the selected main equipment from a .bin, .dev or .beglnk
        /// file. An empty path opens a dialog, and a cancelled dialog does nothing; a given path is
        /// used as is, without the dialog's existence check. The lower-cased extension picks the
        /// reader: .bin fills DaliInfo.DevInfo and then the selected channel, .dev goes to
        /// JsonToGateway and .beglnk to AppToGateway. selectMainEquipItem must be set and have at
        /// least one channel.
        /// </summary>
        private void OpenGatewayFile(string path = "")
        {
            bool openFlag = true;
            if (path == "")
            {
                openFlag = false;
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = "dev Files|*.dev;*.beglnk;*.bin",
                    Title = "Select a dev/beglnk/bin File",
                    CheckFileExists = true
                };
                if (openFileDialog.ShowDialog() == true)
                {
                    openFlag = true;
                    path = openFileDialog.FileName;
                }
            }
            if (openFlag)
            {
                // With no channel selected, the gateway's first channel is used, which the .bin
                // path needs for its channel id.
                if (selectDaliChannel == null)
                {
                    selectDaliChannel = selectMainEquipItem.ItemDaliChannel[0];
                }

                // Loading a gateway file replaces the devices it holds and empties DeviceList: a
                // .bin file holds the selected channel, the JSON files every channel of the
                // gateway. Only the CG group at index 0 and the CD group at index 0 are cleared.
                foreach (DaliChannel channel in selectMainEquipItem.ItemDaliChannel)
                {
                    // The extension is lowered first, so "dump.BIN" counts as .bin here and below.
                    if (GetExtension(path).ToLowerInvariant() == ".bin" && channel != selectDaliChannel) continue;
                    channel.ItemCgDevice[0].ItemDaliDevice.Clear();
                    if (channel.ItemCdDevice.Count > 0)
                        channel.ItemCdDevice[0].ItemDaliDevice.Clear();
                }
                // DeviceList is emptied before any reader runs, so the ids JsonToGateway takes
                // from its count start again at 0.
                DeviceList.Clear();
                if (GetExtension(path).ToLowerInvariant() == ".bin")
                {
                    // While the binary stream is read, assembly loads that fail are answered from
                    // assemblies already loaded in the AppDomain, matched by simple name. The
                    // handler is removed and the FileStream closed after Deserialize, also when it
                    // throws.
                    ResolveEventHandler myResolveEventHandler = CurrentDomain_AssemblyResolveEventHandler;
                    CurrentDomain.AssemblyResolve += myResolveEventHandler;

                    //  Deserialize the device info array from the file.
                    FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                    IFormatter formatter = new BinaryFormatter();
                    // The binder maps every type name in the stream onto the executing assembly
                    // and refuses types that resolve outside it.
                    formatter.Binder = new PreMergeToMergedDeserializationBinder();
                    try
                    {
                        // The as cast gives null when the stream holds anything but a DEV_INFO
                        // array, and that null is stored.
                        DaliInfo.DevInfo = formatter.Deserialize(fs) as DEV_INFO[];
                    }
                    finally
                    {
                        CurrentDomain.AssemblyResolve -= myResolveEventHandler;
                        fs.Close();
                    }

                    // Only the selected channel is filled from the binary data, matching the
                    // clearing above that spared the other channels.
                    BinToGateway(CancellationToken.None, selectMainEquipItem, selectDaliChannel.Id);
                }
                else
                {
                    // The whole file is read as UTF-8 text before the extension is checked again
                    // to choose the reader.
                    StreamReader sr = new StreamReader(path, Encoding.UTF8);
                    string strJson = sr.ReadToEnd();
                    sr.Close();
                    if (GetExtension(path).ToLowerInvariant() == ".dev")
                    {
                        JsonToGateway(CancellationToken.None, strJson, selectMainEquipItem);
                    }
                    else if (GetExtension(path).ToLowerInvariant() == ".beglnk")
                    {
                        AppToGateway(CancellationToken.None, strJson);
                    }
                }
                SortDaliDevice(Settings.Default.SortIndex);

            }
        }

        /// <summary>
        /// Answers a failed assembly load with an assembly already in the AppDomain whose simple
        /// name matches the requested one. The simple name is the text before the first comma;
        /// version, culture and key token are ignored, so a request for "Lib, Version=..." is met
        /// by any loaded "Lib". The first match in GetAssemblies order wins. With no match it
        /// returns null and the load fails as usual.
        /// </summary>
        public static Assembly CurrentDomain_AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly MyAssembly = null;

            //  Retrieve the list of loaded assemblies.
            string shortName = args.Name.Split(',')[0];
            Assembly[] arrReferencedAssmbNames = AppDomain.CurrentDomain.GetAssemblies();

            //  Loop through the array of loaded assemblies.
            foreach (Assembly strAssmbName in arrReferencedAssmbNames)
            {
                //  Check for the assembly names that have raised the "AssemblyResolve" event.
                if (shortName == strAssmbName.FullName.Split(',')[0])
                {
                    MyAssembly = strAssmbName;
                    break;
                }
            }

            return MyAssembly;
        }

        /// <summary>
        /// Writes GatewayToJson of the selected main equipment and etsDevice to a .dev file in
        /// UTF-8. Only IOException is caught and reported. Saving also sets the equipment's Ip, as
        /// GatewayToJson does.
        /// </summary>
        private void SaveGatewayFile()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "dev Files|*.dev",
                Title = "Save a dev File"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    Stream stream = saveFileDialog.OpenFile();
                    using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
                    {
                        StringBuilder strJson = new StringBuilder();
                        sw.Write(GatewayToJson(selectMainEquipItem, etsDevice));
                    }
                }
                catch (IOException exp)
                {
                    MessageBox.Show("Error during saving device info  " + exp.Message, XmlLangDictionary.Get("LNG_DLG_ERROR"), MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }
        /// <summary>
        /// Writes the gateway header fields, then every device from all channels (CG first, then CD
        /// per channel) as a serialized "devices" array, each device's parameter values copied into
        /// its "parameters" text first. The header's texts are escaped (JsonText). A null equipment
        /// gives "{}".
        /// </summary>
        public string GatewayToJson(MainEquipment mainEquipment, Device device)
        {
            StringBuilder strJson = new StringBuilder();
            strJson.Append("{");
            if (mainEquipment == null)
                return "{}";
            // IsFromBle is saved as "t" or "f". JsonToGateway does not read this field back and
            // always sets IsFromBle to false.
            string isFromBle = mainEquipment.IsFromBle ? "t" : "f";

            // Saving changes the model: the equipment's Ip is overwritten with the device's
            // individual address text, so device must not be null.
            if (mainEquipment.Ip != device.IndividualAddressString)
            {
                mainEquipment.Ip = device.IndividualAddressString;
            }

            // IsOnline and IsVirtual are written with bool.ToString as "True" or "False", which
            // bool.Parse accepts on reading. Mac is written under both "id" and "uuid", and the
            // reader takes it from "id". Scene names are joined with commas and split on commas
            // when read, so a name like "A,B" comes back as two names. A null SavedSceneName makes
            // string.Join throw.
            strJson.Append(
                "\"name\":\"" + JsonText(mainEquipment.Name) +
                "\",\"MainEquipType\":\"" + mainEquipment.MainEquipType.ToString() +
                "\",\"sub_name\":\"" + JsonText(mainEquipment.Description) +
                "\",\"IsOnline\":\"" + mainEquipment.IsOnline.ToString() +
                "\",\"IsVirtual\":\"" + mainEquipment.IsVirtual.ToString() +
                "\",\"version\":\"" + JsonText(mainEquipment.version) +
                "\",\"hwVersion\":\"" + JsonText(mainEquipment.HwVersion) +
                "\",\"Ip\":\"" + JsonText(mainEquipment.Ip) +
                "\",\"id\":\"" + JsonText(mainEquipment.Mac) +
                "\",\"isFromBle\":\"" + isFromBle +
                "\",\"SavedSceneName\":\"" + JsonText(string.Join(",", mainEquipment.SavedSceneName)) +
                "\",\"uuid\":\"" + JsonText(mainEquipment.Mac) + "\",");
            strJson.Append("\"devices\":");

            var daliDevices = new List<DaliDevice>();
            foreach (var chan in mainEquipment.ItemDaliChannel)
            {
                foreach (var dev in chan.ItemCgDevice[0].ItemDaliDevice)
                {
                    SaveDevicePara(dev);
                    daliDevices.Add(dev);
                }

                if (chan.ItemCdDevice.Count > 0)
                {
                    foreach (var cdDev in chan.ItemCdDevice[0].ItemDaliDevice)
                    {
                        SaveDevicePara(cdDev);
                        daliDevices.Add(cdDev);
                    }
                }
            }

            // Json.NET writes the devices as one array of objects. The reader casts each field to
            // string before parsing, and that cast also yields the text of a number token, so both
            // numeric and quoted values load.
            strJson.Append(JsonConvert.SerializeObject(daliDevices));
            strJson.Append("}");

            return strJson.ToString();
        }
        /// <summary>
        /// Fills a main equipment's header from gateway JSON and rebuilds one DaliDevice per entry
        /// of "devices". Each device is placed in its channel's CG or CD group and stored in
        /// DeviceList. Required keys, such as "name", "devices" and most device fields, throw when
        /// missing or malformed, since they go through int.Parse, byte.Parse or uint.Parse. The
        /// token is checked before each device and between its steps.
        /// </summary>
        private void JsonToGateway(CancellationToken token, string strJson, MainEquipment mainEquipment)
        {
            token.ThrowIfCancellationRequested();
            JObject jObject = JObject.Parse(strJson);

            mainEquipment.Name = (string)jObject["name"];
            // For example, a stored name "LNG_MENU_GATEWAY 1" becomes the translated word followed
            // by " 1".
            if (mainEquipment.Name.Contains("LNG_MENU_GATEWAY"))
            {
                var gatewayStr = XmlLangDictionary.Get("LNG_MENU_GATEWAY");
                mainEquipment.Name = mainEquipment.Name.Replace("LNG_MENU_GATEWAY", gatewayStr);
            }
            mainEquipment.Description = (string)jObject["sub_name"];
            // A missing IsOnline gives false; text that bool.Parse cannot read throws
            // FormatException.
            mainEquipment.IsOnline = (((string)jObject["IsOnline"] != null) && bool.Parse((string)jObject["IsOnline"]));

            #region DeviceSelection-JsonToGateway

                mainEquipment.Ip = (string)jObject["Ip"];
                mainEquipment.Mac = (string)jObject["id"];
                mainEquipment.version = (string)jObject["version"];
                mainEquipment.HwVersion = (string)jObject["hwVersion"];
                // IsFromBle is always false after loading, whatever the file holds.
                mainEquipment.IsFromBle = false;
                // The file's hwVersion is replaced when etsDevice's program id contains a table
                // row's program_id. The loop does not stop at a match, so with several matches the
                // last row wins. etsDevice must be set.
                var programID = etsDevice.Hardware2Program.Id;
                var table = DataTableMainDevice;
                foreach (DataRow row in table.Rows)
                {
                    if (programID.Contains(row["program_id"].ToString()))
                    {
                        mainEquipment.HwVersion = row["hw_version"].ToString();
                    }
                }

                if (jObject["SavedSceneName"] != null)
                {
                    // The comma split mirrors the join in GatewayToJson.
                    mainEquipment.SavedSceneName = ((string)jObject["SavedSceneName"]).Split(',');
                }

                // "devices" is required; a missing key makes the ToString call throw.
                JArray jArrayD = (JArray)JsonConvert.DeserializeObject(jObject["devices"].ToString());
            #endregion

            token.ThrowIfCancellationRequested();
            foreach (JToken dev in jArrayD)
            {
                token.ThrowIfCancellationRequested();
                // A missing or non-numeric belongto_ch becomes 0, the first channel. A value past
                // the last channel makes the channel lookup below throw.
                byte.TryParse((string)dev["belongto_ch"], out byte belongtoCh);
                // The device's id is DeviceList's count at the moment it is made. An empty
                // part_number gives 0, but a missing one throws. isVirtual and CgEmLightInfo are
                // required, while isNewCg and isNewCd default to false when missing. isExisting is
                // always false for a loaded device.
                DaliDevice daliDevice = new DaliDevice
                {
                    id = DeviceList.Count,
                    Name = (string)dev["Name"],
                    short_address = int.Parse((string)dev["short_address"]),
                    device_type = int.Parse((string)dev["device_type"]),
                    part_number = (string)dev["part_number"] == "" ? 0 : int.Parse((string)dev["part_number"]),
                    DevMajorVersion = int.Parse((string)dev["DevMajorVersion"]),
                    DevMinorVersion = int.Parse((string)dev["DevMinorVersion"]),
                    version = (string)dev["version"],
                    DevSerialNum0 = uint.Parse((string)dev["DevSerialNum0"]),
                    DevSerialNum1 = uint.Parse((string)dev["DevSerialNum1"]),
                    randomH = byte.Parse((string)dev["randomH"]),
                    randomM = byte.Parse((string)dev["randomM"]),
                    randomL = byte.Parse((string)dev["randomL"]),
                    feature = byte.Parse((string)dev["feature"]),
                    location = (string)dev["location"],
                    device_number = int.Parse((string)dev["device_number"]),
                    belongto_ch = belongtoCh,
                    belongto_mainEquip = mainEquipment.Id,
                    belongto_project = mainEquipment.ProjId,
                    belongto_room = int.Parse((string)dev["belongto_room"]),
                    belongto_blue = (string)dev["belongto_blue"],
                    parameters = (string)dev["parameters"],
                    isVirtual = (bool)dev["isVirtual"],
                    isExisting = false,
                    isNewCg = dev["isNewCg"] != null && (bool)dev["isNewCg"],
                    isNewCd = dev["isNewCd"] != null && (bool)dev["isNewCd"],
                    CgEmLightInfo = JsonConvert.DeserializeObject<EmLight>(dev["CgEmLightInfo"].ToString())
                };
                // instanceType is taken only when it is present, not empty and not the text
                // "null"; otherwise the device keeps its default.
                if ((string)dev["instanceType"] != null 
                    && (string)dev["instanceType"] != "" 
                    && (string)dev["instanceType"] != "null")
                {
                    daliDevice.instanceType = (string)dev["instanceType"];
                }

                token.ThrowIfCancellationRequested();
                // The steps run in this order, with a cancel check before each. A cancel therefore
                // stops the device before it joins any channel list or DeviceList.
                AddMultiChannelDevice(daliDevice);

                token.ThrowIfCancellationRequested();
                ParaStrToParaList(token, daliDevice);

                token.ThrowIfCancellationRequested();
                GenerateDeviceSceneList(daliDevice);

                token.ThrowIfCancellationRequested();
                // A CG device goes to group 0 of its channel's CG list, and any other device to
                // group 0 of the CD list. When the channel has no CD group, a non-CG device joins
                // no channel list but still reaches DeviceList below.
                if (daliDevice.IsCgDevice)
                    mainEquipment.ItemDaliChannel[(int)daliDevice.belongto_ch].ItemCgDevice[0].ItemDaliDevice.Add(
                        daliDevice);
                else if (mainEquipment.ItemDaliChannel[(int)daliDevice.belongto_ch].ItemCdDevice.Count > 0)
                    mainEquipment.ItemDaliChannel[(int)daliDevice.belongto_ch].ItemCdDevice[0].ItemDaliDevice.Add(
                        daliDevice);

                GenerateGroupStr(daliDevice);
                GenerateSceneStr(daliDevice);

                // The changed flag is cleared after all the steps above, so a freshly loaded
                // device starts out unchanged.
                daliDevice.hasParaChanged = false;

                // The device is stored under the id it took from DeviceList's count when it was
                // made.
                DeviceList[daliDevice.id] = daliDevice;
            }
        }

        /// <summary>
        /// Serves as the BinaryFormatter binder for .bin files. Every type name is looked up in the
        /// executing assembly, whatever assembly the stream recorded. A name that does not resolve
        /// there, or resolves to a type built from other assemblies' types, ends deserialization
        /// with SerializationException.
        /// </summary>
        private class PreMergeToMergedDeserializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                //  In this case we are always using the current assembly
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                // The recorded assembly name is discarded, so data recorded under another assembly
                // name still binds to the types here.
                assemblyName = currentAssembly.FullName;
                // Type.GetType returns null, without throwing, when the name is not found in that
                // assembly; the check below turns that into a SerializationException.
                Type type = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
                if (type == null || !IsCurrentAssemblyType(type, currentAssembly))
                {
                    throw new SerializationException(String.Format("Type '{0}' is not allowed in a device info file.", typeName));
                }
                return type;
            }

            /// <summary>
            /// Types with an element type, arrays among them, are judged by that element, so
            /// DEV_INFO[] passes when DEV_INFO is defined here. A generic type passes only when its
            /// definition, and each argument that is not primitive or string, come from this
            /// assembly. A List of DEV_INFO therefore fails, because List's definition lives in the
            /// core library. Any other type must be defined in this assembly.
            /// </summary>
            private static bool IsCurrentAssemblyType(Type type, Assembly currentAssembly)
            {
                if (type.HasElementType)
                    return IsCurrentAssemblyType(type.GetElementType(), currentAssembly);
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!arg.IsPrimitive && arg != typeof(string) && !IsCurrentAssemblyType(arg, currentAssembly))
                            return false;
                    }
                    return type.GetGenericTypeDefinition().Assembly == currentAssembly;
                }
                return type.Assembly == currentAssembly;
            }
        }
        #endregion
    }
}

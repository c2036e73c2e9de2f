/*
 * Reads the stored settings of one DALI device over its channel into daliDevice.Paras, and reads
 * per-instance values of control devices. ReadSingleDevice opens broadcast quiescent mode and
 * BraviVo_Start, checks the device type and reads instance types. It then walks the parameters
 * keyed in _commandsToRead, choosing a read by each parameter's ByteLength layout, and makes a
 * second pass over daliDevice.Paras that hands colour parameters to ReadCrLight and control-device
 * parameters to ReadCdInstance. Between steps it polls IsWritingReading as a cancel flag. Both
 * methods write each answer through the shared _daliAnswer field and add a parameter to
 * missingParaList once per failed query, so one parameter can appear there more than once.
 */
using System;
using System.ComponentModel;
using System.Windows;
using MireNia.ClassContent;
using System.Linq;
using System.IO.DaliClient;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Windows.Controls;
using PropertyTools.Wpf;
using System.Collections.Immutable;
using MessageBox = System.Windows.MessageBox;
using MahApps.Metro.Controls;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;

namespace MireNia.ViewModel

{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// 读单个DALI设备的参数
        /// </summary>
        /// <param name="daliClient"></param>
        /// <param name="daliDevice"></param>
        /// <returns>false when the read stopped early (cancelled, or the device type did not match)</returns>
        private bool ReadSingleDevice(DaliClient daliClient, DaliDevice daliDevice)
        {
            // Reads one device's stored settings into daliDevice.Paras. The whole read runs with
            // broadcast quiescent mode and configuration mode held open on the channel. Every exit
            // after that point sends Stop_Quiescent_Mode and BraviVo_Stop again.
            currentDeviceName = daliDevice.DisplayName;

            // Sent to the channel's control before any device command; it is sent again before the
            // instance-type read and at the start of every ReadCdInstance call.
            daliClient?.WriteToControl(daliDevice.belongto_ch, ControlCmd.ExtendDalIQueryTime, 0);

            // The start commands go to the broadcast address, so they reach every device on
            // belongto_ch, not only the one being read.
            daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Start_Quiescent_Mode, 0);
            daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Start, true);

            // IsWritingReading acts as the cancel flag: it is checked before each stage and before
            // each parameter, and once it is false the read ends with a false result.
            if (!IsWritingReading)
            {
                // The cancel path does more than the normal end: it also stops the device read
                // timer, saves the backup file and turns off the indeterminate progress display.
                StopDaliDeviceReadTimer();
                daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
                daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);

                SaveBackUpFile();

                ProgressIndeterminate = false;

                return false;
            }

            // A false result ends the read with a warning on the UI thread, after the same stop
            // commands the normal end sends. The caller goes on to the next device.
            if (!ReadDeviceType(daliClient, daliDevice))
            {
                // This exit sends the stop commands but, unlike the cancel path, neither stops the
                // read timer nor saves the backup file.
                daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
                daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);
                // Dispatcher.Invoke is synchronous, so the reading thread waits here until the
                // user closes the warning box; the text is the localized
                // LNG_DLG_DEVICE_TYPE_NOT_MATCH string followed by the device's display name.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_DEVICE_TYPE_NOT_MATCH") + ": " + daliDevice.DisplayName, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                }));

                return false;
            }

            // Checked again because ReadDeviceType runs its own bus queries and the flag may have
            // been cleared meanwhile.
            if (!IsWritingReading)
            {
                StopDaliDeviceReadTimer();
                daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
                daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);

                SaveBackUpFile();

                ProgressIndeterminate = false;

                return false;
            }

            daliClient?.WriteToControl(daliDevice.belongto_ch, ControlCmd.ExtendDalIQueryTime, 0);

            // Instance types are read before both the parameter loop and the second pass below.
            ReadInstanceType(daliDevice);

            if (!IsWritingReading)
            {
                StopDaliDeviceReadTimer();
                daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
                daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);

                SaveBackUpFile();

                ProgressIndeterminate = false;

                return false;
            }

            // h1 holds the value last written to DTR1 (ByteLength / 1000) and h2 the last offset
            // read (ByteLength % 1000), across all parameters of this device. A DTR pair is sent
            // only when DTR1 changes or the next offset is not h2 + 1, so runs of consecutive
            // offsets rely on the position moving forward by one after each read.
            int h1 = 0;
            int h2 = 0;
            // Keys are copied into an array so the loop indexes a fixed snapshot; each key is a
            // Parameter and its value names the read command in _readCommands.
            var paraA = _commandsToRead.Keys.ToArray();

            for (int i = 0; i < paraA.Length; i++)
            {
                // Checked before every parameter, so a cancel takes effect between two parameters,
                // never in the middle of a multi-byte read.
                if (!IsWritingReading)
                {
                    StopDaliDeviceReadTimer();
                    daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
                    daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);

                    SaveBackUpFile();

                    ProgressIndeterminate = false;

                    return false;
                }

                // Branches are tried in order: device types 19 and 24 skip unavailable parameters
                // (but still reach the SBA scene update below), the motion report time is skipped
                // entirely, multi-byte parameters with ByteLength[0] above 2000 are read byte by
                // byte, emergency-lighting parameters other than EMLEVEL go to ReadEmLight, and
                // all others get one read.
                var p = paraA[i];

                //只有D4i双色和DYN type0没有使用GroupID0的参数

                if ((daliDevice.device_type == 19 || daliDevice.device_type == 24) && !p.IsAvailable)//因为设置Group0不成功导致
                {
                }
                else if (p.Name == "LNG_PARAM_MOTION_REPORT_TIME")
                {
                    // continue also bypasses the SBA scene update at the end of the loop body.
                    continue;
                }
                else if (p.ByteLength[0] > 2000 && p.ByteLength.Count > 1)
                {
                    //如果是读DA地址时跟DD地址合成一组读

                    int x = 0;
                    int y = 0;
                    int z = 0;

                    if (p.ByteLength.Count == 2)
                    {
                        for (int j = 0; j < p.ByteLength.Count; j++)
                        {
                            // With ByteLength {3010, 3011} and a different earlier position, the
                            // first byte sends DTR1 = 3 and DTR0 = 10; the second has offset 11 =
                            // h2 + 1 with the same DTR1, so no DTR is resent. h1 is compared with
                            // ByteLength[0] for every j, so all bytes of one parameter are taken
                            // to share its DTR1.
                            if (h1 != p.ByteLength[0] / 1000 || p.ByteLength[j] % 1000 != h2 + 1)
                            {
                                h1 = p.ByteLength[0] / 1000;
                                if (daliDevice.IsCgDevice)
                                {
                                    // CG devices get the DTR writes through the standard
                                    // control-gear commands, other devices through the
                                    // control-device commands; both address the device by its
                                    // short address.
                                    daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr1, (uint)p.ByteLength[j] / 1000);
                                    daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr0, (uint)p.ByteLength[j] % 1000);
                                }
                                else
                                {
                                    daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr1, (uint)p.ByteLength[j] / 1000);
                                    daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)p.ByteLength[j] % 1000);
                                }
                            }
                            // h2 is updated whether or not the read below succeeds.
                            h2 = p.ByteLength[j] % 1000;
                            // Every byte uses the same read command, the one _commandsToRead
                            // assigns to this parameter; only the DTR position differs between
                            // bytes.
                            _daliAnswer = _readCommands[_commandsToRead[paraA[i]]].
                                Read(daliClient, p, daliDevice, daliDevice.belongto_ch, daliDevice.short_address, daliDevice.isNewCg, 0, 0, 0, 0);

                            if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                            {
                                if (j == 0)
                                {
                                    y = _daliAnswer.AnswerData[0] << 8;
                                }
                                else if (j == 1)
                                {
                                    z = _daliAnswer.AnswerData[0];
                                }
                            }
                            else
                            {
                                // A failed byte leaves its part at 0 and adds p to
                                // missingParaList; the combined value is still stored.
                                missingParaList.Add(p);
                            }
                        }
                        // The first byte is the high byte: answers 0x01 then 0x2C give 0x012C =
                        // 300.
                        daliDevice.Paras[p.SectionName + p.Name].Value = (uint)(y | z);
                    }
                    else if (p.ByteLength.Count == 3)
                    {
                        // Same DTR tracking as the two-byte case, applied to three bytes that are
                        // kept apart instead of combined.
                        for (int j = 0; j < p.ByteLength.Count; j++)
                        {
                            if (h1 != p.ByteLength[0] / 1000 || p.ByteLength[j] % 1000 != h2 + 1)
                            {
                                h1 = p.ByteLength[0] / 1000;
                                if (daliDevice.IsCgDevice)
                                {
                                    daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr1, (uint)p.ByteLength[j] / 1000);
                                    daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr0, (uint)p.ByteLength[j] % 1000);
                                }
                                else
                                {
                                    daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr1, (uint)p.ByteLength[j] / 1000);
                                    daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)p.ByteLength[j] % 1000);
                                }
                            }
                            h2 = p.ByteLength[j] % 1000;
                            _daliAnswer = _readCommands[_commandsToRead[paraA[i]]].
                                Read(daliClient, p, daliDevice, daliDevice.belongto_ch, daliDevice.short_address, daliDevice.isNewCg, 0, 0, 0, 0);

                            if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                            {
                                if (j == 0)
                                {
                                    x = _daliAnswer.AnswerData[0];
                                }
                                else if (j == 1)
                                {
                                    y = _daliAnswer.AnswerData[0];
                                }
                                else if (j == 2)
                                {
                                    z = _daliAnswer.AnswerData[0];
                                }
                            }
                            else
                            {
                                missingParaList.Add(p);
                            }
                        }

                        // For SBA devices a SCENE parameter also keeps its first byte as
                        // SceneActive; the same byte is stored as Value below.
                        if (daliDevice.IsSba)
                        {
                            if (p.Name.Contains("SCENE"))
                            {
                                daliDevice.Paras[p.SectionName + p.Name].SceneActive = x;
                            }
                        }

                        // The first byte goes to Value, the second to BlindValue, the third to
                        // SlatValue; a failed byte leaves 0 in its place.
                        daliDevice.Paras[p.SectionName + p.Name].Value = (uint)x;
                        daliDevice.Paras[p.SectionName + p.Name].BlindValue = y;
                        daliDevice.Paras[p.SectionName + p.Name].SlatValue = z;
                    }
                    else if (p.ByteLength.Count == 4)
                    {
                        // The first three bytes are preset and overwritten by the first three
                        // answers; a failed answer keeps its preset byte, and byte 3 always stays
                        // 0.
                        byte[] toRgb = { 0xFE, 0xFE, 0xFE, 0x00 };

                        for (int j = 0; j < p.ByteLength.Count; j++)
                        {
                            if (h1 != p.ByteLength[0] / 1000 || p.ByteLength[j] % 1000 != h2 + 1)
                            {
                                h1 = p.ByteLength[0] / 1000;

                                if (daliDevice.IsCgDevice)
                                {
                                    daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr1, (uint)p.ByteLength[j] / 1000);
                                    daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr0, (uint)p.ByteLength[j] % 1000);
                                }
                                else
                                {
                                    daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr1, (uint)p.ByteLength[j] / 1000);
                                    daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)p.ByteLength[j] % 1000);
                                }

                            }
                            h2 = p.ByteLength[j] % 1000;
                            _daliAnswer = _readCommands[_commandsToRead[paraA[i]]].
                                Read(daliClient, p, daliDevice, daliDevice.belongto_ch, daliDevice.short_address, daliDevice.isNewCg, 0, 0, 0, 0);

                            if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                            {
                                // The fourth answer is not part of the RGB integer; it goes to
                                // WValue.
                                if (j == 3)
                                {
                                    z = _daliAnswer.AnswerData[0];
                                }
                                else
                                {
                                    toRgb[j] = _daliAnswer.AnswerData[0];
                                }
                            }
                            else
                            {
                                missingParaList.Add(p);
                            }
                        }
                        daliDevice.Paras[p.SectionName + p.Name].WValue = z;
                        // BitConverter uses the machine's byte order; on a little-endian machine
                        // toRgb[0] is the lowest byte, so answers 0x10, 0x20, 0x30 give
                        // 0x00302010.
                        daliDevice.Paras[p.SectionName + p.Name].RgbValue = BitConverter.ToInt32(toRgb, 0);
                    }
                }
                else if (p.SectionName == "LNG_PARAM_EMERGENCY_LIGHTING" && p.Name != "LNG_PARAM_EMLEVEL")
                {
                    ReadEmLight(daliClient, daliDevice, p);
                }
                else
                {
                    // Single-byte parameters use the same DTR tracking as the multi-byte case; a
                    // ByteLength[0] of 2000 or less sends no DTR here.
                    if (p.ByteLength[0] > 2000 && p.ByteLength.Count == 1)
                    {
                        if (h1 != p.ByteLength[0] / 1000 || p.ByteLength[0] % 1000 != h2 + 1)
                        {
                            h1 = p.ByteLength[0] / 1000;
                            if (daliDevice.IsCgDevice)
                            {
                                daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr1, (uint)p.ByteLength[0] / 1000);
                                daliClient?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr0, (uint)p.ByteLength[0] % 1000);
                            }
                            else
                            {
                                daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr1, (uint)p.ByteLength[0] / 1000);
                                daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)p.ByteLength[0] % 1000);
                            }
                        }
                    }
                    else if ((daliDevice.device_type >= 123 && daliDevice.device_type <= 126) && (daliDevice.DevMajorVersion < 1 && (p.SectionName != "LNG_PARAM_COMMON_PARAMETERS")))
                    {
                        int c = int.Parse(Regex.Replace(p.SectionName, "[^0-9]+", ""));//取LNG_PARAM_SCENE1最后的数字

                        // DTR0 is set to the section's number minus one, so LNG_PARAM_SCENE1 gives
                        // 0. All digits in the section name are joined, so a name with two
                        // separate numbers gives their concatenation.
                        daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)(c - 1));
                    }

                    // h2 is set for every parameter in this branch, including ones that sent no
                    // DTR.
                    h2 = p.ByteLength[0] % 1000;
                    // Only the answer's type is checked here; its data is not used in this method.
                    _daliAnswer = _readCommands[_commandsToRead[p]].
                        Read(daliClient, p, daliDevice, daliDevice.belongto_ch, daliDevice.short_address, daliDevice.isNewCg, 0, 0, 0, 0);

                    if (_daliAnswer.AnswerType != DaliAnswerType.Answer_Received_Normal)
                    {
                        missingParaList.Add(p);
                    }
                }

                // For SBA devices this runs after every branch except the skipped motion report
                // time.
                if (daliDevice.IsSba)
                {
                    if (p.Name.Contains("LNG_PARAM_SCENE"))
                    {
                        // idxA comes from the section's digits and is 1-based; idxB comes from the
                        // name's digits and indexes SceneItems directly: section digit 2 and name
                        // LNG_PARAM_SCENE5 set ItemMultiChannelDevice[1].SceneItems[5].
                        int idxA = int.Parse(Regex.Replace(p.SectionName, "[^0-9]+", ""));
                        int idxB = int.Parse(Regex.Replace(p.Name, "[^0-9]+", ""));
                        daliDevice.ItemMultiChannelDevice[idxA - 1].SceneItems[idxB].IsActive = p.SceneActive == 1;
                    }
                }
            }

            // The second pass walks daliDevice.Paras, not _commandsToRead, so it also covers
            // parameters the first loop skipped.
            var b = daliDevice.Paras.Keys.ToArray();
            string tmpStr = "";

            for (int i = 0; i < b.Length; i++)
            {
                var p = daliDevice.Paras[b[i]];

                // Colour-control devices send every parameter to ReadCrLight, with a cancel check
                // before each one.
                if (daliDevice.IsColorControl)
                {
                    if (!IsWritingReading)
                    {
                        StopDaliDeviceReadTimer();
                        daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
                        daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);

                        SaveBackUpFile();

                        ProgressIndeterminate = false;

                        return false;
                    }

                    ReadCrLight(daliClient, daliDevice, p);
                }
                else if (!daliDevice.IsCgDevice)
                {
                    // tmpStr holds the previous entry's Name, so adjacent entries sharing a Name
                    // call ReadCdInstance once, while equal names that are not adjacent are read
                    // again. CG devices that are not colour-control skip this step.
                    if (tmpStr != p.Name)
                    {
                        if (!IsWritingReading)
                        {
                            StopDaliDeviceReadTimer();
                            daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
                            daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);

                            SaveBackUpFile();

                            ProgressIndeterminate = false;

                            return false;
                        }

                        tmpStr = p.Name;
                        ReadCdInstance(daliClient, daliDevice, p);
                    }
                }

                // Values 101 and 255 mark a scene inactive, any other value marks it active; the
                // index is all digits of the name joined, so LNG_PARAM_SCENE3 sets SceneItems[3].
                if (p.SectionName == "LNG_PARAM_SCENE")
                {
                    int idx = int.Parse(Regex.Replace(p.Name, "[^0-9]+", ""));
                    if (p.Value == 101 || p.Value == 255)
                    {
                        daliDevice.SceneItems[idx].IsActive = false;
                    }
                    else
                    {
                        daliDevice.SceneItems[idx].IsActive = true;
                    }
                }
            }

            // GenerateGroupStr runs only when the device has at least one parameter.
            if (daliDevice.Paras.Count > 0)
            {
                GenerateGroupStr(daliDevice);
            }

            // The normal end sends only the stop commands; it does not stop the read timer, save
            // the backup file or reset ProgressIndeterminate.
            daliClient?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0);
            daliClient?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, true);
            return true;
        }

        /// <summary>
        /// Reads one parameter of a control device's instances, chosen by its Name: the group
        /// parameter is filled from four group queries, ALARM_TYPE, ALARM_HYSTERSIS and other ALARM
        /// names are decoded from measurement-variable reads, and any other INSTANCE_ parameter
        /// with a ReadType is passed to that read command. Other names, and INSTANCE_ parameters
        /// with an empty ReadType, send only the ExtendDalIQueryTime command.
        /// </summary>
        void ReadCdInstance(DaliClient daliClient, DaliDevice daliDevice, Parameter p)
        {
            daliClient?.WriteToControl(daliDevice.belongto_ch, ControlCmd.ExtendDalIQueryTime, 0);

            // isReadGroup is set before the queries and is not cleared here, so while it stays
            // true later calls for the group parameter fall through both branches and send nothing
            // more.
            if (!isReadGroup && p.Name == "LNG_PARAM_INSTANCE_GROUP")
            {
                isReadGroup = true;
                CDDevCmd[] groupCmds = { CDDevCmd.QueryGroup_0_7, CDDevCmd.QueryGroup_8_15, CDDevCmd.QueryGroup_16_23, CDDevCmd.QueryGroup_24_31 };
                for (int i = 0; i < groupCmds.Length; i++)
                {
                    _daliAnswer = daliClient?.WriteToCDDevice(daliDevice.belongto_ch,
                        (CDAddr)(byte)daliDevice.short_address, groupCmds[i], 0);

                    // If a query fails, its byte stays whatever p.Value held before, and the
                    // parameter is recorded as missing. An answered byte replaces its own byte.
                    if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    {
                        // Each answer replaces byte i of p.Value: answers 0x05, 0x00, 0x00, 0x80
                        // give 0x80000005. For i = 0 the shift is 0, so the two assignments do the
                        // same thing.
                        if (i == 0)
                        {
                            p.Value = (p.Value & ~0xFFu) | _daliAnswer.AnswerData[0];
                        }
                        else
                        {
                            p.Value = (p.Value & ~(0xFFu << 8 * i)) | Convert.ToUInt32(_daliAnswer.AnswerData[0]) << 8 * i;
                        }
                    }
                    else
                    {
                        missingParaList.Add(p);
                    }
                }
                // The result is also written to the Paras entry keyed by SectionName + Name.
                daliDevice.Paras[p.SectionName + p.Name].Value = p.Value;
            }
            else if (p.Name != "LNG_PARAM_INSTANCE_GROUP" && p.Name.Contains("LNG_PARAM_INSTANCE_"))
            {
                // idx is the digit of the last character of Name, so the name is expected to end
                // in a digit; a name ending in 3 gives 3. The final else below may replace it with
                // a two-digit number.
                int idx = int.Parse(Regex.Replace(p.Name.Last().ToString(), "[^0-9]+", ""));//取最后的字母，然后只留数组
                if (p.ReadType.Length > 0)
                {
                    byte oneB = 0;
                    byte twoB = 0;
                    byte threeB = 0;

                    // Order matters: ALARM_TYPE and ALARM_HYSTERSIS names also contain ALARM, so
                    // they must be tested before the general ALARM branch.
                    if (p.Name.Contains("ALARM_TYPE"))
                    {
                        int fill = 0;
                        // fill is the first digit anywhere in Name, or 0 when there is none.
                        var vA = Regex.Match(p.Name, @"\d");

                        if (vA.Success)
                            fill = int.Parse(vA.Value);

                        // DTR0 is set to 1 before a single read; bit fill of the answer gives
                        // Value, so fill 2 and answer 0b00000100 give 1.
                        daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, 1);

                        _daliAnswer = _readCommands["CD_COM_QUERY_MESUREMENT_VARIABLE"].Read(daliClient, p, daliDevice, daliDevice.belongto_ch,
                            daliDevice.short_address, true, idx, 0);

                        // A failed read leaves p.Value unchanged.
                        if (_daliAnswer.AnswerType != DaliAnswerType.Answer_Received_Normal)
                        {
                            missingParaList.Add(p);
                        }
                        else
                        {
                            if ((_daliAnswer.AnswerData[0] & (1 << fill)) != 0)
                            {
                                p.Value = 1;
                            }
                            else
                            {
                                p.Value = 0;
                            }
                        }
                    }
                    else if (p.Name.Contains("ALARM_HYSTERSIS"))
                    {
                        int fill = 0;
                        var vA = Regex.Match(p.Name, @"\d");

                        if (vA.Success)
                            fill = int.Parse(vA.Value);

                        // DTR0 = fill * 3 + 15, so fill 0 gives 15 and fill 2 gives 21; DTR0 is
                        // written once and three reads follow.
                        fill = fill * 3 + 15;

                        daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)fill);

                        for (int f = 0; f < 3; f++)
                        {
                            _daliAnswer = _readCommands["CD_COM_QUERY_MESUREMENT_VARIABLE"].Read(daliClient, p, daliDevice, daliDevice.belongto_ch,
                                 daliDevice.short_address, false, idx, 0);

                            // Each failed byte adds p to missingParaList again and leaves that
                            // byte 0.
                            if (_daliAnswer.AnswerType != DaliAnswerType.Answer_Received_Normal)
                            {
                                missingParaList.Add(p);
                            }
                            else
                            {
                                if (f == 0)
                                {
                                    oneB = _daliAnswer.AnswerData[0];
                                }
                                else if (f == 1)
                                {
                                    twoB = _daliAnswer.AnswerData[0];
                                }
                                else if (f == 2)
                                {
                                    threeB = _daliAnswer.AnswerData[0];
                                }
                            }
                        }

                        try
                        {
                            // Only the middle byte is kept as Value; the first and third bytes are
                            // read but not used.
                            p.Value = twoB;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else if (p.Name.Contains("ALARM") && !p.Name.Contains("LNG_PARAM_INSTANCE_ALARM_REPORT_TIME"))
                    {
                        int fill = 0;
                        var vA = Regex.Match(p.Name, @"\d");

                        if (vA.Success)
                            fill = int.Parse(vA.Value);

                        // fill 0 starts at DTR0 = 3 and fill 1 at 6; as above, three bytes are
                        // read after one DTR0 write.
                        fill = fill * 3 + 3;

                        daliClient?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)fill);

                        for (int c = 0; c < 3; c++)
                        {
                            _daliAnswer = _readCommands["CD_COM_QUERY_MESUREMENT_VARIABLE"].Read(daliClient, p, daliDevice, daliDevice.belongto_ch,
                                 daliDevice.short_address, false, idx, 0);

                            if (_daliAnswer.AnswerType != DaliAnswerType.Answer_Received_Normal)
                            {
                                missingParaList.Add(p);
                            }
                            else
                            {
                                if (c == 0)
                                {
                                    oneB = _daliAnswer.AnswerData[0];
                                }
                                else if (c == 1)
                                {
                                    twoB = _daliAnswer.AnswerData[0];
                                }
                                else if (c == 2)
                                {
                                    threeB = _daliAnswer.AnswerData[0];
                                }
                            }
                        }

                        try
                        {
                            //无论什么型号，传感器的精度都是一样的。应该只有一位小数
                            int agbValue = (oneB << 16) | (twoB << 8) | threeB;
                            // agbLength is the count of significant bits of the 24-bit value, so
                            // the shifts below keep its top a bits: bytes 0x00, 0x12, 0x34 give
                            // 0x1234 = 4660, which is 13 bits long.
                            int agbLength = Convert.ToString(agbValue, 2).Length;
                            // a starts as the normalFontSize field, used as the number of bits
                            // kept for every idx other than 8 and 9.
                            int a = normalFontSize;

                            // idx 8 keeps the top 9 bits and idx 9 the top 7 bits: with 4660 these
                            // give 4660 >> 4 = 291 and 4660 >> 6 = 72.
                            if (idx == 8)
                            {
                                a = 9;
                                p.Value = (uint)(agbValue >> (agbLength - a));
                            }
                            else if (idx == 9)
                            {
                                a = 7;
                                p.Value = (uint)(agbValue >> (agbLength - a));
                            }
                            else
                            {
                                int rTmp = agbValue >> (agbLength - a);

                                // Other instances subtract 2047 from the kept bits and divide by
                                // 10 with integer division, dropping the remainder; an exception
                                // anywhere in this block leaves p.Value as it was.
                                p.Value = (uint)((rTmp - 2047) / 10);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        // When the second-last character is also a digit, idx becomes the last two
                        // digits, so a name ending in 12 uses 12 rather than 2.
                        if (p.Name.Length > 1 && Regex.IsMatch(p.Name[p.Name.Length - 2].ToString(), @"\d"))
                        {
                            string numberPart = Regex.Match(p.Name, @"\d{2}$").Value;

                            idx = int.Parse(numberPart);
                        }

                        // The answer of this read is not checked, so this path never adds p to
                        // missingParaList.
                        _readCommands[p.ReadType].Read(daliClient, p, daliDevice, daliDevice.belongto_ch,
                            daliDevice.short_address, false, idx, 0);
                    }
                }
            }
        }
    }
}

/*
 * Writes one DALI device's edited parameters over the connected communication link in two phases.
 * The first phase walks every available parameter and resolves its write command. Some parameters
 * are sent at once: colour scene, power-on and system-failure levels, instance filters, groups and
 * instance settings. The rest are queued in _commandsToWrite, and unchanged values are skipped
 * unless a full write is asked for. The second phase runs only while IsWritingReading is set and
 * _replaceCancellationToken is not cancelled; it drains the queue, addressing memory-bank bytes
 * through DTR0/DTR1 and sending emergency test delay and interval as pairs. A full write also runs
 * a one-second timer that is stopped when the pass ends or is aborted, and isParaChanged compares
 * a parameter with its backup copy to decide what counts as edited.
 */
using AcceptanceTest;
using MireNia;
using MireNia.ClassContent;
using MireNia.ViewModel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.IO.DaliClient;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace MireNia.ViewModel
{
	public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
	{
		/// <summary>
		/// With isWriteAll set, every available parameter is sent and the timer is started;
		/// otherwise only parameters that isParaChanged reports as different from ParasBackUp are
		/// sent. Every command is addressed to the device's belongto_ch channel and its
		/// short_address.
		/// </summary>
		private void WriteToSingleDevice(DaliDevice daliDevice, bool isWriteAll)
		{
			// Invoke blocks until the UI thread has run this at idle priority, so the wait text,
			// currentDeviceName and the timer are set up before any bus traffic starts.
			Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, (System.Action)delegate
			{
				CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING") + ": \r\n" + daliDevice.DisplayName;
				currentDeviceName = daliDevice.DisplayName;
				if (isWriteAll)
				{
					// The timer exists only on a full write; StopDaliDeviceWriteTimer, at the end
					// of the pass or on abort, is its counterpart, and timerDaliDeviceWrite_Tick
					// runs every 1000 ms until then.
					CalculateWriteTime(daliDevice.device_type);
					timerDaliDeviceWrite = new System.Timers.Timer();
					timerDaliDeviceWrite.Interval = 1000.0;
					timerDaliDeviceWrite.Elapsed += timerDaliDeviceWrite_Tick;
					timerDaliDeviceWrite.Start();
				}
			});
			AcceptanceTest.Comm.ConnectedComm?.WriteToControl(daliDevice.belongto_ch, ControlCmd.ExtendDalIQueryTime, 0u);
			string lastInstanceName = "";
			// The keys are copied to an array first, so the loop works on a fixed snapshot while
			// the parameter objects are modified inside it.
			string[] paraKeys = Enumerable.ToArray(daliDevice.Paras.Keys);
			foreach (string paraKey in paraKeys)
			{
				Parameter interfacePara = daliDevice.Paras[paraKey];
				// A parameter skipped here or by any later continue keeps its IsChanged flag,
				// because the reset at the end of the loop body is not reached.
				if (!interfacePara.IsAvailable)
				{
					continue;
				}
				// A WriteType of the form key=name,key=name fills writeCmdSwitch, e.g. "0=X,1=Y"
				// maps switch 0 to _writeCommands["X"]; a single name sets writeCmd. Each key must
				// parse as an int and each name must exist in _writeCommands, or the lookup
				// throws.
				if (interfacePara.WriteType.Contains(","))
				{
					string[] writeTypes = interfacePara.WriteType.Split(',');
					for (int j = 0; j < writeTypes.Length; j++)
					{
						string[] parts = writeTypes[j].Split('=');
						interfacePara.writeCmdSwitch[int.Parse(parts[0])] = _writeCommands[parts[1]];
					}
				}
				else if (interfacePara.WriteType != null && interfacePara.WriteType.Length > 0)
				{
					interfacePara.writeCmd = _writeCommands[interfacePara.WriteType];
				}
				// Whatever was assigned above, writeCmd ends up as GetWriteCommand's result; a
				// null result means the parameter has nothing to write.
				interfacePara.writeCmd = interfacePara.GetWriteCommand();
				if (interfacePara.writeCmd == null)
				{
					continue;
				}
				// setWriteData runs for every parameter that has a command, before the change test
				// and whether or not the parameter is then sent.
				setWriteData(interfacePara);
				// Because of the short-circuit, isParaChanged is not called at all on a full
				// write.
				if (isWriteAll || isParaChanged(daliDevice, paraKey, isWriteAll))
				{
					if (interfacePara.Name == "LNG_PARAM_MOTION_REPORT_TIME")
					{
						continue;
					}
					// Colour-control scene, power-on and system-failure levels bypass the queue
					// and are sent immediately, each preceded by the colour value that the level
					// is stored with.
					if (daliDevice.IsColorControl && ((interfacePara.Name.Contains("LNG_PARAM_SCENE_") || interfacePara.Name == "LNG_PARAM_POWERON_LEVEL") || interfacePara.Name == "LNG_PARAM_SYSFAIL_LEVEL"))
					{
						uint colorTemperature = 0u;
						// Feature mask 2 selects the colour-temperature path; otherwise mask 0xE0
						// selects the RGB path. With neither bit set, nothing is sent for these
						// parameters.
						if ((daliDevice.feature & 2) != 0)
						{
							byte[] tcBytes = new byte[4];
							// A TcValue of 15 or null becomes 0xFFFF. Any other value becomes
							// 1,000,000 / TcValue, stored low byte first with the upper two bytes
							// zero; e.g. 2700 gives 370 (0x0172), which BitConverter reads back as
							// 370 on a little-endian machine.
							if (interfacePara.TcValue == 15 || !interfacePara.TcValue.HasValue)
							{
								tcBytes[0] = (tcBytes[1] = byte.MaxValue);
							}
							else
							{
								int tcValue = ((!interfacePara.TcValue.HasValue) ? 15 : interfacePara.TcValue.Value);
								int mirek = 1000000 / tcValue;
								tcBytes[0] = (byte)(mirek & 0xFF);
								tcBytes[1] = (byte)(mirek >> 8);
							}
							tcBytes[2] = (tcBytes[3] = 0);
							colorTemperature = BitConverter.ToUInt32(tcBytes, 0);
							if (interfacePara.Name.Contains("LNG_PARAM_SCENE_"))
							{
								// The scene number is all digits of the name joined together, e.g.
								// a name ending SCENE_3 gives 3. A Value of 255 or 101 then sends
								// opcode 80 + 3 = 83 with no level; any other Value sends the
								// colour temperature and then opcode 64 + 3 = 67 with
								// PercentToDACP[Value].
								int sceneNumber = int.Parse(Regex.Replace(interfacePara.Name, "[^0-9]+", ""));
								if (interfacePara.Value == 255 || interfacePara.Value == 101)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, (CGStdCmd)(80 + sceneNumber), 0u);
								}
								else
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGColorLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.Set_Temp_TC, colorTemperature);
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, (CGStdCmd)(64 + sceneNumber), AcceptanceBase.PercentToDACP[(int)interfacePara.Value]);
								}
							}
							else if (interfacePara.Name == "LNG_PARAM_POWERON_LEVEL")
							{
								// Values 255 and 101 are sent as 0xFF; any other Value is used as
								// an index into PercentToDACP, and the colour temperature is set
								// before the level is stored.
								uint powerOnLevel = (((int)interfacePara.Value != 255 && (int)interfacePara.Value != 101) ? ((uint)AcceptanceBase.PercentToDACP[(int)interfacePara.Value]) : byte.MaxValue);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGColorLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.Set_Temp_TC, colorTemperature);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.StoreTheDtrAsPowerOnLevel, powerOnLevel);
							}
							else if (interfacePara.Name == "LNG_PARAM_SYSFAIL_LEVEL")
							{
								uint sysFailLevel = (((int)interfacePara.Value != 255 && (int)interfacePara.Value != 101) ? ((uint)AcceptanceBase.PercentToDACP[(int)interfacePara.Value]) : byte.MaxValue);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGColorLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.Set_Temp_TC, colorTemperature);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.StoreTheDtrAsSysFailLevel, sysFailLevel);
							}
						}
						else if ((daliDevice.feature & 0xE0) != 0)
						{
							// RGB devices get the RGB level first. The count held in feature bits
							// 5–7 adds a WAF level only above 3, e.g. feature 0x80 gives 4 and
							// sends it, while 0x60 gives 3 and does not.
							AcceptanceTest.Comm.ConnectedComm?.WriteToCGColorLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.Set_RGB_Level, (uint)interfacePara.RgbValue);
							if (((daliDevice.feature & 0xE0) >> 5) > 3)
							{
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGColorLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_cr_cmd.Set_WAF_Level, (uint)interfacePara.WValue);
							}
							// Scene opcodes are chosen as in the colour-temperature branch, but
							// without a preceding colour-temperature command.
							if (interfacePara.Name.Contains("LNG_PARAM_SCENE_"))
							{
								int sceneNumber = int.Parse(Regex.Replace(interfacePara.Name, "[^0-9]+", ""));
								if (interfacePara.Value == 101 || interfacePara.Value == 255)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, (CGStdCmd)(80 + sceneNumber), 0u);
								}
								else
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, (CGStdCmd)(64 + sceneNumber), AcceptanceBase.PercentToDACP[(int)interfacePara.Value]);
								}
							}
							else if (interfacePara.Name == "LNG_PARAM_POWERON_LEVEL")
							{
								// As in the colour-temperature branch, a value of 255 or 101 is sent
								// as 0xFF.
								uint powerOnLevel = (((int)interfacePara.Value != 255 && (int)interfacePara.Value != 101) ? ((uint)AcceptanceBase.PercentToDACP[(int)interfacePara.Value]) : byte.MaxValue);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.StoreTheDtrAsPowerOnLevel, powerOnLevel);
							}
							else if (interfacePara.Name == "LNG_PARAM_SYSFAIL_LEVEL")
							{
								uint sysFailLevel = (((int)interfacePara.Value != 255 && (int)interfacePara.Value != 101) ? ((uint)AcceptanceBase.PercentToDACP[(int)interfacePara.Value]) : byte.MaxValue);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.StoreTheDtrAsSysFailLevel, sysFailLevel);
							}
						}
					}
					else if (interfacePara.Name.Contains("LNG_PARAM_INSTANCE_"))
					{
						// The filter command is sent directly, before the DcaAvaliable check, so
						// it goes out even for parameters that the check then skips.
						if (interfacePara.Name.Contains("LNG_PARAM_INSTANCE_FILTER"))
						{
							// The filter value is 7 in motion sections, 1 in light sections and 0
							// otherwise, and it is also written back into Value. The data word is
							// (filter << 8) | instance, e.g. motion instance 2 gives 0x0702.
							int instanceNumber = int.Parse(Regex.Replace(interfacePara.Name, "[^0-9]+", ""));
							int filterValue = 0;
							if (interfacePara.SectionName.Contains("LNG_PARAM_MOTION_PARAMETERS"))
							{
								interfacePara.Value = 7u;
								filterValue = 7;
							}
							else if (interfacePara.SectionName.Contains("LNG_PARAM_LIGHT_PARAMETERS"))
							{
								interfacePara.Value = 1u;
								filterValue = 1;
							}
							interfacePara.writeCmd._writeData = new List<uint> { (uint)((filterValue << 8) | instanceNumber) };
							interfacePara.writeCmd.Write(interfacePara.writeCmd._writeData, daliDevice.belongto_ch, daliDevice.short_address, isCgBeg: false);
						}
						if (!interfacePara.DcaAvaliable)
						{
							continue;
						}
						// Only the first of consecutive parameters sharing a Name gets through; an
						// immediate repeat is skipped, but any other Name in between lets it
						// through again.
						if (lastInstanceName != interfacePara.Name)
						{
							lastInstanceName = interfacePara.Name;
							if (interfacePara.Name == "LNG_PARAM_INSTANCE_GROUP")
							{
								uint addGroupsLow = 0u;
								uint addGroupsHigh = 0u;
								uint removeGroupsLow = 0u;
								uint removeGroupsHigh = 0u;
								// Bits 0–15 of Value go to the low masks and bits 16–31 to the
								// high masks; set bits are added and clear bits removed. E.g.
								// 0x00010003 gives add-low 0x0003, add-high 0x0001, remove-low
								// 0xFFFC and remove-high 0xFFFE, and only nonzero masks are sent.
								for (int k = 0; k < 32; k++)
								{
									if ((interfacePara.Value & (1 << k)) != 0)
									{
										if (k < 16)
										{
											addGroupsLow |= (uint)(1 << k);
										}
										else
										{
											addGroupsHigh |= (uint)(1 << k - 16);
										}
									}
									if ((interfacePara.Value & (1 << k)) == 0)
									{
										if (k < 16)
										{
											removeGroupsLow |= (uint)(1 << k);
										}
										else
										{
											removeGroupsHigh |= (uint)(1 << k - 16);
										}
									}
								}
								if (addGroupsLow != 0)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.AddToGroup0_15, addGroupsLow);
								}
								if (addGroupsHigh != 0)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.AddToGroup16_31, addGroupsHigh);
								}
								if (removeGroupsLow != 0)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.RemoveFromGroup0_15, removeGroupsLow);
								}
								if (removeGroupsHigh != 0)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.RemoveFromGroup16_31, removeGroupsHigh);
								}
							}
							else if (daliDevice.Paras.ContainsKey(interfacePara.SectionName + interfacePara.Name))
							{
								// The instance index is the name's last digit, or its last two
								// digits when the second-to-last character is also a digit: a name
								// ending TYPE3 gives 3, one ending TYPE12 gives 12.
								int instanceIndex = int.Parse(Regex.Replace(Enumerable.Last<char>(interfacePara.Name).ToString(), "[^0-9]+", ""));
								if (interfacePara.Name.Length > 1 && Regex.IsMatch(interfacePara.Name[interfacePara.Name.Length - 2].ToString(), "\\d"))
								{
									string digits = Regex.Match(interfacePara.Name, "\\d{2}$").Value;
									instanceIndex = int.Parse(digits);
								}
								int paraValue = (int)daliDevice.Paras[interfacePara.SectionName + interfacePara.Name].Value;
								// For the alarm-type command, the value is rebuilt from four
								// per-instance alarm-type parameters, each equal to 1 setting bits
								// 0 to 3; e.g. types 1,0,1,0 give 5. All four keys must exist in
								// Paras.
								if (interfacePara.writeCmd._name == "CD_COM_SET_ALARM_TYPE")
								{
									paraValue = 0;
									int alarmType0 = (int)daliDevice.Paras[interfacePara.SectionName + "LNG_PARAM_INSTANCE_0ALARM_TYPE" + instanceIndex].Value;
									int alarmType1 = (int)daliDevice.Paras[interfacePara.SectionName + "LNG_PARAM_INSTANCE_1ALARM_TYPE" + instanceIndex].Value;
									int alarmType2 = (int)daliDevice.Paras[interfacePara.SectionName + "LNG_PARAM_INSTANCE_2ALARM_TYPE" + instanceIndex].Value;
									int alarmType3 = (int)daliDevice.Paras[interfacePara.SectionName + "LNG_PARAM_INSTANCE_3ALARM_TYPE" + instanceIndex].Value;
									if (alarmType0 == 1)
									{
										paraValue |= 1;
									}
									if (alarmType1 == 1)
									{
										paraValue |= 2;
									}
									if (alarmType2 == 1)
									{
										paraValue |= 4;
									}
									if (alarmType3 == 1)
									{
										paraValue |= 8;
									}
								}
								// The data word packs the value above the index, e.g. value 5 for
								// instance 3 gives (5 << 8) | 3 = 1283.
								interfacePara.writeCmd._writeData = new List<uint> { (uint)((paraValue << 8) | instanceIndex) };
								// These two commands need DTR2 loaded first, by default with the
								// first digit found anywhere in the name. For the hysteresis
								// command, the fixed bytes replace both the DTR2 value and the
								// data value.
								if (interfacePara.writeCmd._name == "CD_COM_SET_ALARM" || interfacePara.writeCmd._name == "CD_COM_SET_ALARM_HYSTERSIS")
								{
									int dtr2Value = 0;
									Match match = Regex.Match(interfacePara.Name, "\\d");
									if (match.Success)
									{
										dtr2Value = int.Parse(match.Value);
									}
									if (interfacePara.writeCmd._name == "CD_COM_SET_ALARM_HYSTERSIS")
									{
										byte[] hysteresisBytes = new byte[3] { 6, 67, 33 };
										dtr2Value = hysteresisBytes[0];
										paraValue = (hysteresisBytes[1] << 8) | hysteresisBytes[2];
										interfacePara.writeCmd._writeData = new List<uint> { (uint)((paraValue << 8) | instanceIndex) };
									}
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr2, (uint)dtr2Value);
								}
								interfacePara.writeCmd.Write(interfacePara.writeCmd._writeData, daliDevice.belongto_ch, daliDevice.short_address, isCgBeg: false);
							}
						}
					}
					else if ((daliDevice.device_type != 19 && daliDevice.device_type != 24) || interfacePara.IsAvailable)
					{
						// A parameter is queued unless the queue already holds a parameter from
						// the same section whose command is the very same object and has BEG in
						// its name, so such a shared command is queued once per section.
						bool alreadyQueued = false;
						foreach (KeyValuePair<Parameter, ModDaliCommand> entry in _commandsToWrite)
						{
							Parameter queuedPara = entry.Key;
							// SBA combo parameters carry three values, Value, BlindValue and
							// SlatValue; this is set while scanning the queue, so it happens only
							// when the queue already holds entries.
							if (daliDevice.IsSba && interfacePara.UiType == "COMBOVALUE")
							{
								interfacePara.writeCmd._writeData = new List<uint> { interfacePara.Value, (uint)interfacePara.BlindValue, (uint)interfacePara.SlatValue };
							}
							if (queuedPara.SectionName == interfacePara.SectionName && queuedPara.writeCmd._name.Contains("BEG") && ReferenceEquals(queuedPara.writeCmd, interfacePara.writeCmd))
							{
								alreadyQueued = true;
								break;
							}
						}
						if (!alreadyQueued && interfacePara.IsAvailable)
						{
							// The queue is keyed by Parameter, so queueing the same parameter
							// again replaces its command rather than adding an entry.
							_commandsToWrite[interfacePara] = interfacePara.writeCmd;
						}
					}
				}
				interfacePara.IsChanged = false;
			}
			// The queue is drained only while the write is still active and not cancelled;
			// otherwise the else branch at the end stops the timer and the bus activity.
			if (IsWritingReading && !_replaceCancellationToken.IsCancellationRequested)
			{
				int memoryBank = 0;
				int lastOffset = 0;
				Parameter[] parasToWrite = Enumerable.ToArray(_commandsToWrite.Keys);
				bool ftWritten = false;
				bool dtWritten = false;
				foreach (Parameter parameter in parasToWrite)
				{
					// Cancellation is checked before each queued parameter. Aborting sends the
					// same stop commands as the final else branch and returns without terminating
					// the memory bank.
					if (!IsWritingReading || _replaceCancellationToken.IsCancellationRequested)
					{
						StopDaliDeviceWriteTimer();
						AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0u);
						AcceptanceTest.Comm.ConnectedComm?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, isWritedata: true);
						ProgressIndeterminate = false;
						return;
					}
					// IndexOf finds this parameter's own position, so modDaliCommand and
					// interfacePara2 are the queued command and the parameter itself.
					ModDaliCommand modDaliCommand = _commandsToWrite[parasToWrite[Array.IndexOf(parasToWrite, parameter)]];
					Parameter interfacePara2 = parasToWrite[Array.IndexOf(parasToWrite, parameter)];
					// ByteLength values above 2000 encode bank * 1000 + offset, e.g. 3005 is bank
					// 3, offset 5. The bank is unlocked once, when the first byte of a parameter
					// moves to a different bank.
					if (interfacePara2.ByteLength[0] > 2000 && memoryBank != interfacePara2.ByteLength[0] / 1000)
					{
						memoryBank = interfacePara2.ByteLength[0] / 1000;
						UnlockMemoryBank(daliDevice.belongto_ch, daliDevice.short_address, daliDevice.IsCgDevice, (uint)memoryBank);
						// Unlocking wrote the lock byte at offset 2, so the device now points at
						// offset 3 of the new bank.
						lastOffset = 2;
					}
					// Multi-byte memory-bank parameters are written one byte at a time, each
					// taking the byte at the same position in the data from setWriteData.
					if (interfacePara2.ByteLength[0] > 2000 && interfacePara2.ByteLength.Count > 1)
					{
						setWriteData(interfacePara2);
						List<uint> writeData = interfacePara2.writeCmd._writeData;
						for (int m = 0; m < interfacePara2.ByteLength.Count; m++)
						{
							interfacePara2.writeCmd._writeData = new List<uint> { writeData[m] };
							// DTR1/DTR0 are reloaded only when a byte does not directly follow the
							// last one written, because the device moves on to the next offset
							// itself. E.g. after an unlock (lastOffset 2), bytes 3005 and 3006
							// load bank 3, offset 5 once, and 3006 then follows on.
							if (memoryBank != interfacePara2.ByteLength[0] / 1000 || interfacePara2.ByteLength[m] % 1000 != lastOffset + 1)
							{
								memoryBank = interfacePara2.ByteLength[0] / 1000;
								if (daliDevice.IsCgDevice)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr1, (uint)(interfacePara2.ByteLength[m] / 1000));
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr0, (uint)(interfacePara2.ByteLength[m] % 1000));
								}
								else
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr1, (uint)(interfacePara2.ByteLength[m] / 1000));
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)(interfacePara2.ByteLength[m] % 1000));
								}
							}
							lastOffset = interfacePara2.ByteLength[m] % 1000;
							modDaliCommand.Write(interfacePara2.writeCmd._writeData, daliDevice.belongto_ch, daliDevice.short_address, daliDevice.isNewCg);
							// The control command is repeated after every memory-bank byte as well
							// as once at the start of the pass.
							AcceptanceTest.Comm.ConnectedComm?.WriteToControl(daliDevice.belongto_ch, ControlCmd.ExtendDalIQueryTime, 0u);
						}
					}
					else
					{
						// A single memory-bank byte takes its value from the stored parameter
						// under section + name, or DefaultValue if there is none; the bank and
						// offset registers follow the same contiguity rule as multi-byte writes.
						if (interfacePara2.ByteLength[0] > 2000 && interfacePara2.ByteLength.Count == 1)
						{
							if (daliDevice.Paras.ContainsKey(interfacePara2.SectionName + interfacePara2.Name))
							{
								interfacePara2.writeCmd._writeData = new List<uint> { daliDevice.Paras[interfacePara2.SectionName + interfacePara2.Name].Value };
							}
							else
							{
								interfacePara2.writeCmd._writeData = new List<uint> { (uint)interfacePara2.DefaultValue };
							}
							if (memoryBank != interfacePara2.ByteLength[0] / 1000 || interfacePara2.ByteLength[0] % 1000 != lastOffset + 1)
							{
								memoryBank = interfacePara2.ByteLength[0] / 1000;
								if (daliDevice.IsCgDevice)
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr1, (uint)(interfacePara2.ByteLength[0] / 1000));
									AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, CGStdCmd.SetDtr0, (uint)(interfacePara2.ByteLength[0] % 1000));
								}
								else
								{
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr1, (uint)(interfacePara2.ByteLength[0] / 1000));
									AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)(interfacePara2.ByteLength[0] % 1000));
								}
							}
							lastOffset = interfacePara2.ByteLength[0] % 1000;
						}
						else if (daliDevice.device_type >= 123 && daliDevice.device_type <= 126 && daliDevice.DevMajorVersion < 1 && interfacePara2.SectionName != "LNG_PARAM_COMMON_PARAMETERS")
						{
							// For device types 123–126 below major version 1, outside the common
							// section, DTR0 is set to the digits in the section name minus one,
							// e.g. section digit 2 gives DTR0 = 1. The data from the first phase
							// is used unchanged.
							int sectionNumber = int.Parse(Regex.Replace(interfacePara2.SectionName, "[^0-9]+", ""));
							AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, (CDAddr)(byte)daliDevice.short_address, CDDevCmd.SetDtr0, (uint)(sectionNumber - 1));
						}
						else
						{
							setWriteData(interfacePara2);
						}
						// Delay and interval are written together on the first of the pair seen.
						// The partner's value is taken from its queued data if it was queued,
						// otherwise from the device's stored parameter in the same section, which
						// must then exist.
						if (interfacePara2.Name == "LNG_PARAM_FTDELAY" || interfacePara2.Name == "LNG_PARAM_FTINTERVAL")
						{
							// ftWritten makes the pair go out once per pass, so the second
							// parameter of the pair is then skipped and its own command is not
							// sent.
							if (!ftWritten)
							{
								uint ftDelay = 0u;
								uint ftInterval = 0u;
								if (interfacePara2.Name == "LNG_PARAM_FTDELAY")
								{
									ftDelay = interfacePara2.writeCmd._writeData[0];
									Parameter intervalPara = Enumerable.FirstOrDefault(Enumerable.Where(parasToWrite, (Parameter a) => a.Name == "LNG_PARAM_FTINTERVAL"));
									if (intervalPara != null)
									{
										ftInterval = intervalPara.writeCmd._writeData[0];
									}
									else
									{
										ftInterval = daliDevice.Paras[interfacePara2.SectionName + "LNG_PARAM_FTINTERVAL"].Value;
									}
								}
								else if (interfacePara2.Name == "LNG_PARAM_FTINTERVAL")
								{
									ftInterval = interfacePara2.writeCmd._writeData[0];
									Parameter delayPara = Enumerable.FirstOrDefault(Enumerable.Where(parasToWrite, (Parameter a) => a.Name == "LNG_PARAM_FTDELAY"));
									if (delayPara != null)
									{
										ftDelay = delayPara.writeCmd._writeData[0];
									}
									else
									{
										ftDelay = daliDevice.Paras[interfacePara2.SectionName + "LNG_PARAM_FTDELAY"].Value;
									}
								}
								// The delay is stored with the same DelayTime_LB command in both
								// the FT and DT pairs; only the interval command differs.
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGEmLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_em_cmd.Store_DTR_As_DelayTime_LB, ftDelay);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGEmLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_em_cmd.Store_DTR_As_FT_Interval, ftInterval);
								ftWritten = true;
							}
						}
						else if (interfacePara2.Name == "LNG_PARAM_DTDELAY" || interfacePara2.Name == "LNG_PARAM_DTINTERVAL")
						{
							if (!dtWritten)
							{
								uint dtDelay = 0u;
								uint dtInterval = 0u;
								if (interfacePara2.Name == "LNG_PARAM_DTDELAY")
								{
									dtDelay = interfacePara2.writeCmd._writeData[0];
									Parameter intervalPara = Enumerable.FirstOrDefault(Enumerable.Where(parasToWrite, (Parameter a) => a.Name == "LNG_PARAM_DTINTERVAL"));
									if (intervalPara != null)
									{
										dtInterval = intervalPara.writeCmd._writeData[0];
									}
									else
									{
										dtInterval = daliDevice.Paras[interfacePara2.SectionName + "LNG_PARAM_DTINTERVAL"].Value;
									}
								}
								else if (interfacePara2.Name == "LNG_PARAM_DTINTERVAL")
								{
									dtInterval = interfacePara2.writeCmd._writeData[0];
									Parameter delayPara = Enumerable.FirstOrDefault(Enumerable.Where(parasToWrite, (Parameter a) => a.Name == "LNG_PARAM_DTDELAY"));
									if (delayPara != null)
									{
										dtDelay = delayPara.writeCmd._writeData[0];
									}
									else
									{
										dtDelay = daliDevice.Paras[interfacePara2.SectionName + "LNG_PARAM_DTDELAY"].Value;
									}
								}
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGEmLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_em_cmd.Store_DTR_As_DelayTime_LB, dtDelay);
								AcceptanceTest.Comm.ConnectedComm?.WriteToCGEmLight(daliDevice.belongto_ch, (CGAddr)(byte)daliDevice.short_address, cg_em_cmd.Store_DTR_As_DT_Interval, dtInterval);
								dtWritten = true;
							}
						}
						else
						{
							// All remaining queued parameters, including single memory-bank bytes,
							// are sent with their own command.
							modDaliCommand.Write(interfacePara2.writeCmd._writeData, daliDevice.belongto_ch, daliDevice.short_address, daliDevice.isNewCg);
						}
					}
				}
				// Once the queue is drained, the device is flagged as changed and the memory-bank
				// session is terminated, for both CG and CD devices.
				daliDevice.hasParaChanged = true;
				TerminateMemoryBank(daliDevice.belongto_ch, daliDevice.short_address, daliDevice.IsCgDevice);
				if (isWriteAll)
				{
					StopDaliDeviceWriteTimer();
				}
			}
			else
			{
				// Reached when the write was stopped or cancelled before the queue phase: the
				// timer is stopped, stop commands are broadcast on the device's channel, and the
				// progress bar returns to determinate mode.
				StopDaliDeviceWriteTimer();
				AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(daliDevice.belongto_ch, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode, 0u);
				AcceptanceTest.Comm.ConnectedComm?.WriteToMiriVan(daliDevice.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Stop, isWritedata: true);
				ProgressIndeterminate = false;
			}
		}

		/// <summary>
		/// Returns false when the key is missing from either Paras or ParasBackUp, so such
		/// parameters count as unchanged. The fields compared depend on the device kind; isWriteAll
		/// plays no part in the result.
		/// </summary>
		private bool isParaChanged(DaliDevice daliDevice, string key, bool isWriteAll)
		{
			bool result = false;
			if (daliDevice.Paras.ContainsKey(key) && daliDevice.ParasBackUp.ContainsKey(key))
			{
				if (daliDevice.IsColorControl)
				{
					// Colour-control devices count as changed when the level, colour temperature,
					// RGB or W value differs from the backup.
					if (daliDevice.Paras[key].Value != daliDevice.ParasBackUp[key].Value || daliDevice.Paras[key].TcValue != daliDevice.ParasBackUp[key].TcValue || daliDevice.Paras[key].RgbValue != daliDevice.ParasBackUp[key].RgbValue || daliDevice.Paras[key].WValue != daliDevice.ParasBackUp[key].WValue)
					{
						result = true;
					}
				}
				else if (daliDevice.IsSba)
				{
					// SBA devices compare the level, the scene-active flag and the slat and blind
					// positions.
					if (daliDevice.Paras[key].Value != daliDevice.ParasBackUp[key].Value || daliDevice.Paras[key].SceneActive != daliDevice.ParasBackUp[key].SceneActive || daliDevice.Paras[key].SlatValue != daliDevice.ParasBackUp[key].SlatValue || daliDevice.Paras[key].BlindValue != daliDevice.ParasBackUp[key].BlindValue)
					{
						result = true;
					}
				}
				else if (daliDevice.Paras[key].UiType == "COLOR" && (daliDevice.Paras[key].RgbValue != daliDevice.ParasBackUp[key].RgbValue || daliDevice.Paras[key].WValue != daliDevice.ParasBackUp[key].WValue))
				{
					// A COLOR parameter whose RGB and W values match the backup is not final: it
					// falls through to the plain Value comparison below.
					result = true;
				}
				else if (daliDevice.Paras[key].Value != daliDevice.ParasBackUp[key].Value)
				{
					// Every other parameter is compared on Value alone.
					result = true;
				}
			}
			return result;
		}
	}
}

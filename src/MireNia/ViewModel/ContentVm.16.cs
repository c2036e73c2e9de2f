/*
 * Writes edited DALI device parameters to the hardware and keeps a backup copy of what was
 * written. WriteDaliDeviceParameters sets the busy flags and makes sure a connection exists. On a
 * worker task it then puts the selected channel into quiescent mode and writes every checked
 * non-virtual device in DeviceList, or the selected device alone when none is checked. It copies
 * each written parameter into ParasBackUp and saves the backup file. Afterward it reloads device
 * numbers, sends stop-quiescent broadcasts and clears the progress state, while the static fields
 * carry the selected device and the busy and changed flags across all instances of the view model.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO.Compression;
using System.IO.DaliClient;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using MireNia.ClassContent;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using AcceptanceTest;
using PropertyTools.Wpf;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every ContentVm instance shares this selection; the write routine puts it
        /// back after reloading device numbers.
        /// </summary>
        public static DaliDevice selectDaliDeviceItem;
        /// <summary>
        /// True while a write runs; it is set before the connection check and cleared on each exit
        /// path.
        /// </summary>
        public static Boolean IsWritingReading;
        public static Boolean IsDcaProjectChanged;
        public bool ParaNotWrittenChecked { get; set; }
        /// <summary>
        /// Raises change notification, so a bound progress bar can switch between indeterminate and
        /// fixed mode.
        /// </summary>
        public bool ProgressIndeterminate
        {
            get { return _progressIndeterminate; }
            set
            {
                _progressIndeterminate = value;
                OnPropertyChanged(o => o.ProgressIndeterminate);
            }
        }
        /// <summary>
        /// Reset to 0 when a write finishes or fails.
        /// </summary>
        public int Progressing
        {
            get { return _progressing; }
            set
            {
                _progressing = value;
                OnPropertyChanged(o => o.Progressing);
            }
        }
        public String CanvasTextWait { get; set; }

        /// <summary>
        /// This is async void, so callers can't await it, and failures are caught here and shown in
        /// a message box rather than thrown. isWriteAll is passed on to WriteToSingleDevice for
        /// each device.
        /// </summary>
        private async void WriteDaliDeviceParameters(bool isWriteAll)
        {
            try
            {
                // Falls back to an empty string when the language dictionary has no entry for the
                // key.
                CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_CONNETTING") != null ? LanguageSwitch.XmlLangDictionary.Get("LNG_CONNETTING") : "";
                // Set before the connection check, so it stays true even when the connection
                // fails.
                IsDcaProjectChanged = true;
                ProgressIndeterminate = true;
                IsWritingReading = true;
                // On a failed connection only the progress and busy flags are reset, and the wait
                // text stays at the connecting label.
                if (!await CheckAndCreatConnection())
                {
                    ProgressIndeterminate = false;
                    IsWritingReading = false;
                    return;
                }
                CanvasTextWait = LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING") != null ? LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING") : "";
                await StopAllDevicesIdentify();
                await StopAllGroupsIdentify();
                _commandsToWrite.Clear();
                var selectDeviceNum = 0;
                // Captures the selection so it can be restored after DownLoadDeviceNum runs.
                var currentDevice = selectDaliDeviceItem;
                // The device loop runs on a thread-pool task, and the outer method resumes once
                // that task completes.
                await Task.Run(async () =>
                {
                    // With no channel selected, channel 0 is used.
                    byte selectChannelId = selectDaliChannel is null ? (byte)0 : selectDaliChannel.Id;
                    Boolean hasChangedChannel = false;
                    // Both quiescent-start broadcasts go to the selected channel before any device
                    // is written; the null-conditional skips them when no connection object
                    // exists.
                    Comm.ConnectedComm?.WriteToCDDevice(selectChannelId, CDAddr.Broadcast, CDDevCmd.Start_Quiescent_Mode);
                    Comm.ConnectedComm?.WriteToMiriVan(selectChannelId, CGAddr.Broadcast, MiriVan.BraviVo_Start);
                    
                    // Takes a snapshot of the keys, so the loop indexes a fixed list.
                    var deviceId = DeviceList.Keys.ToList();
                    for (var i = 0; i < deviceId.Count; i++)
                    {
                        var temp = DeviceList[deviceId[i]];
                        // Unchecked and virtual devices are skipped and don't count toward
                        // selectDeviceNum.
                        if (!temp.IsChecked || temp.isVirtual)
                        {
                            continue;
                        }
                        // A device on another channel also sends the quiescent-start broadcasts to
                        // that channel. This repeats for every such device, and the flag triggers
                        // the extra cleanup after the loop.
                        if (temp.belongto_ch != selectChannelId)
                        {
                            hasChangedChannel = true;
                            Comm.ConnectedComm?.WriteToCDDevice(temp.belongto_ch, CDAddr.Broadcast, CDDevCmd.Start_Quiescent_Mode);
                            Comm.ConnectedComm?.WriteToMiriVan(temp.belongto_ch, CGAddr.Broadcast, MiriVan.BraviVo_Start);
                        }
                        // Cleared for each device so every write starts from an empty command
                        // list.
                        _commandsToWrite.Clear();
                        selectDeviceNum++;
                        currentDeviceName = temp.DisplayName;
                        WriteToSingleDevice(temp, isWriteAll);
                        // The parameters are serialized again after the write, so the stored JSON
                        // matches what was sent.
                        temp.parameters = DaliDeviceParasToJson(temp);
                        GenerateDeviceSceneList(temp);
                        // Only keys already present in ParasBackUp are copied; keys missing there
                        // are not added.
                        var keyList = temp.Paras.Keys.ToList();
                        for (int j = 0; j < keyList.Count; j++)
                        {
                            if (temp.ParasBackUp.ContainsKey(keyList[j]))
                            {
                                temp.ParasBackUp[keyList[j]].Value = temp.Paras[keyList[j]].Value;
                                temp.ParasBackUp[keyList[j]].TcValue = temp.Paras[keyList[j]].TcValue;
                                temp.ParasBackUp[keyList[j]].RgbValue = temp.Paras[keyList[j]].RgbValue;
                                temp.ParasBackUp[keyList[j]].WValue = temp.Paras[keyList[j]].WValue;
                                temp.ParasBackUp[keyList[j]].SceneActive = temp.Paras[keyList[j]].SceneActive;
                                temp.ParasBackUp[keyList[j]].SlatValue = temp.Paras[keyList[j]].SlatValue;
                                temp.ParasBackUp[keyList[j]].BlindValue = temp.Paras[keyList[j]].BlindValue;
                            }
                        }
                        // Saved after every device, so if a later device fails the backup already
                        // holds the devices written so far.
                        SaveBackUpFile();
                    }
                    // Fallback when nothing was checked: it writes the selected device alone, if
                    // it isn't virtual, and reloads its number with DownLoadDeviceNumSingle
                    // instead of the channel-wide reload.
                    if (selectDeviceNum == 0 && selectDaliDeviceItem != null && !selectDaliDeviceItem.isVirtual)
                    {
                        currentDeviceName = selectDaliDeviceItem.DisplayName;
                        WriteToSingleDevice(selectDaliDeviceItem, isWriteAll);
                        selectDaliDeviceItem.parameters = DaliDeviceParasToJson(selectDaliDeviceItem);
                        GenerateDeviceSceneList(selectDaliDeviceItem);
                        await DownLoadDeviceNumSingle(selectDaliDeviceItem);
                        var keyList = selectDaliDeviceItem.Paras.Keys.ToList();
                        for (int j = 0; j < keyList.Count; j++)
                        {
                            if (selectDaliDeviceItem.ParasBackUp.ContainsKey(keyList[j]))
                            {
                                selectDaliDeviceItem.ParasBackUp[keyList[j]].Value = selectDaliDeviceItem.Paras[keyList[j]].Value;
                                selectDaliDeviceItem.ParasBackUp[keyList[j]].TcValue = selectDaliDeviceItem.Paras[keyList[j]].TcValue;
                                selectDaliDeviceItem.ParasBackUp[keyList[j]].RgbValue = selectDaliDeviceItem.Paras[keyList[j]].RgbValue;
                                selectDaliDeviceItem.ParasBackUp[keyList[j]].WValue = selectDaliDeviceItem.Paras[keyList[j]].WValue;
                                selectDaliDeviceItem.ParasBackUp[keyList[j]].SceneActive = selectDaliDeviceItem.Paras[keyList[j]].SceneActive;
                                selectDaliDeviceItem.ParasBackUp[keyList[j]].SlatValue = selectDaliDeviceItem.Paras[keyList[j]].SlatValue;
                                selectDaliDeviceItem.ParasBackUp[keyList[j]].BlindValue = selectDaliDeviceItem.Paras[keyList[j]].BlindValue;
                            }
                        }
                    }
                    // The channel-wide reload runs only when the loop wrote at least one device,
                    // and the captured selection is then restored.
                    if (selectDeviceNum != 0)
                    {
                        await DownLoadDeviceNum(selectChannelId);
                        selectDaliDeviceItem = currentDevice;
                    }
                    // Ends quiescent mode on the selected channel.
                    Comm.ConnectedComm?.WriteToCDDevice(selectChannelId, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode);
                    Comm.ConnectedComm?.WriteToMiriVan(selectChannelId, CGAddr.Broadcast, MiriVan.BraviVo_Stop);
                    if (hasChangedChannel)
                    {
                        // Toggles between channels 0 and 1. With selected channel 0 the cleanup
                        // runs on channel 1, and with any other id it runs on channel 0.
                        selectChannelId = selectChannelId == 0 ? (byte)1 : (byte)0;
                        await DownLoadDeviceNum(selectChannelId);
                        Comm.ConnectedComm?.WriteToCDDevice(selectChannelId, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode);
                        Comm.ConnectedComm?.WriteToMiriVan(selectChannelId, CGAddr.Broadcast, MiriVan.BraviVo_Stop);
                    }
                });
                // Replaced with a new empty list after every successful write.
                missingParaList = new List<Parameter>();
                // When the option is on, every displayed property is recolored dark blue after the
                // write.
                if (ParaNotWrittenChecked)
                {
                    foreach (var property in PropertyCollection)
                    {
                        property.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                    }
                }
                // Saved once more after the worker task, which also covers the single-device
                // fallback path because that path doesn't save inside the task.
                SaveBackUpFile();
                Progressing = 0;
                ProgressIndeterminate = false;
                // IsWritingReading is cleared here, after a failed connection and in the catch
                // block.
                IsWritingReading = false;
            }
            catch (Exception e)
            {
                // The error is shown with the writing label in front of the exception message. The
                // progress state is reset, and the stop-quiescent broadcasts are sent to the
                // channels the write may have started: the selected one and each checked device's.
                MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_WRITING") + ": " + e.Message);
                Progressing = 0;
                ProgressIndeterminate = false;
                IsWritingReading = false;
                // Distinct keeps a channel shared by several devices, or equal to the selected
                // one, from receiving the stop more than once.
                foreach (byte channel in DeviceList.Values.Where(d => d.IsChecked && !d.isVirtual).Select(d => d.belongto_ch)
                             .Concat(new[] { selectDaliChannel is null ? (byte)0 : selectDaliChannel.Id }).Distinct())
                {
                    StopQuiescent(channel);
                }
            }
        }
    }
}

/*
 * Runs a repeating "group identify" routine for DALI devices and handles the content view's load
 * command. SwitchGroupIdentify stops any identify already running and gathers the short addresses
 * of the group's devices. It then starts a background loop that resends start messages every
 * second and arms a three-minute timer that calls StopAllGroupsIdentify. Start and stop share
 * class state: isGroupIdentifyStart, currentGroupNum, GroupOnOff, cdIndex, emIndex and two
 * cancellation sources, one of them guarded by _lockObject. The load command starts database
 * loading on a worker, and if setup throws it builds a default project so the tree and DeviceList
 * still have content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MireNia.ClassContent;
using MireNia.Properties;
using MireNia.View;
using Knx.Ets.Sdk.AddIns.AddInViews;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the short addresses of the group's non-CG devices in tree order, or an empty
        /// list for a null group. Example: a group node holding one CG device and devices with
        /// addresses 3 and 30 yields [3, 30].
        /// </summary>
        private List<int> GroupMsList(int? groupNum)
        {
            var result = new List<int>();
            if (!groupNum.HasValue)
                return result;
            // groupNum indexes TreeViewGroupItems directly, so it must lie within that
            // collection's range.
            foreach (DaliDevice dev in TreeViewGroupItems[groupNum.Value].Items)
            {
                if (dev.IsCgDevice)
                {
                    continue;
                }
                result.Add(dev.short_address);
            }
            return result;
        }

        /// <summary>
        /// The steps run in a fixed order. The old timeout timer is cancelled first so it cannot
        /// fire and stop the group being started. The running group is stopped next, and a null
        /// group ends the call there. Otherwise the new group is started and a fresh timer is
        /// armed.
        /// </summary>
        public async Task SwitchGroupIdentify(int? groupNum)
        {
            lock (_lockObject)
            {
                // The lock matches StartGroupIdentifyTimeoutTimer, which replaces this same field.
                _groupIdentifyTimeoutTimer?.Cancel();
            }
            // A currentGroupNum of -1 means no group is active, so no stop messages are sent.
            if (isGroupIdentifyStart && currentGroupNum != -1)
            {
                await StopGroupIdentify(currentGroupNum);
            }
            if (!groupNum.HasValue)
            {
                return;
            }

            var result = GroupMsList(groupNum);
            // Recorded before starting so that a later stop or timeout targets this group.
            currentGroupNum = groupNum.Value;
            await StartGroupIdentify(groupNum, result);
            StartGroupIdentifyTimeoutTimer();
        }

        /// <summary>
        /// Resets the per-run state that SendGroupStartMessages reads: GroupOnOff false, cdIndex 7
        /// and emIndex 5, which bound its outer loops. The returned task completes once the loop is
        /// launched, not when identify ends.
        /// </summary>
        private async Task StartGroupIdentify(int? groupNum, List<int> cdList)
        {
            if (!groupNum.HasValue) return;
            isGroupIdentifyStart = true;
            GroupOnOff = false;
            cdIndex = 7;
            emIndex = 5;
            _groupIdentifyCancellationTokenSource = new CancellationTokenSource();
            var token = _groupIdentifyCancellationTokenSource.Token;

            // The loop is not awaited. It runs until StopGroupIdentify cancels the token, and the
            // TaskCanceledException thrown by the delay is swallowed to end it quietly.
            _ = Task.Run(async () =>
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        // SendGroupStartMessages removes entries from the list it is given, so
                        // each round gets its own copy of cdList.
                        await SendGroupStartMessages(groupNum, new List<int>(cdList));
                        await Task.Delay(1000, token);
                    }
                }
                catch (TaskCanceledException)
                {
                }
            }, token);
        }

        /// <summary>
        /// Cancelling only prevents further rounds; a round already inside SendGroupStartMessages
        /// keeps going unless isGroupIdentifyStart is cleared. The stop messages go out after the
        /// cancel.
        /// </summary>
        private async Task StopGroupIdentify(int? groupNum)
        {
            _groupIdentifyCancellationTokenSource?.Cancel();
            await SendGroupStopMessages(groupNum).ConfigureAwait(false);
        }

        /// <summary>
        /// The flag is cleared first so a running start round returns at its next check.
        /// currentGroupNum is set back to -1 afterwards, so a second call sends no second stop.
        /// </summary>
        public async Task StopAllGroupsIdentify()
        {
            isGroupIdentifyStart = false;
            lock (_lockObject)
            {
                _groupIdentifyTimeoutTimer?.Cancel();
            }
            // ConfigureAwait(false) down to the stop messages: DisconnectDaliComm waits for this on
            // the UI thread.
            if (currentGroupNum != -1)
            {
                await StopGroupIdentify(currentGroupNum).ConfigureAwait(false);
                currentGroupNum = -1;
            }
        }

        /// <summary>
        /// Without options, ContinueWith runs even when the delay is cancelled, so the continuation
        /// checks the token itself. Only an uncancelled three-minute wait stops identify.
        /// </summary>
        private void StartGroupIdentifyTimeoutTimer()
        {
            lock (_lockObject)
            {
                _groupIdentifyTimeoutTimer = new CancellationTokenSource();
                var token = _groupIdentifyTimeoutTimer.Token;

                Task.Delay(TimeSpan.FromMinutes(3), token).ContinueWith(async t =>
                {
                    if (!token.IsCancellationRequested)
                    {
                        await StopAllGroupsIdentify();
                    }
                });
            }
        }

        /// <summary>
        /// Sends one round of start messages on a worker thread. Each step toggles GroupOnOff and
        /// sends two GroupMs calls with opposite last arguments (2 and 3). Each step also shifts
        /// the two counters by 2^i, and the fourth argument is (counter + channel) % 254. With more
        /// than one DALI channel, a 64-step sweep runs on channel offset+0 only, because the j loop
        /// runs once. Otherwise the addresses in cdList are sent and removed from it.
        /// </summary>
        private async Task SendGroupStartMessages(int? groupNum, List<int> cdList)
        {
            await Task.Run(() =>
            {
                try
                {
                    int i;
                    int group16777215 = 16777215;
                    int group16777248 = 16777248;
                    byte dali_channel;

                    int j = 0;
                    int k = 0;


                    if (selectMainEquipItem.ItemDaliChannel.Count > 1)
                    {
                        for (i = 0; i < 64; i++)
                        {
                            // Trace: at i=0 the counters become 16777214 and 16777249, and at i=1
                            // they become 16777212 and 16777251.
                            group16777215 = group16777215 - (int)Math.Pow(2, i);
                            group16777248 = group16777248 + (int)Math.Pow(2, i);
                            GroupOnOff = !GroupOnOff;


                            for (j = 0; j < 1; j++)
                            {
                                dali_channel = (byte)(j + Settings.Default.DaliChanelsOffset);

                                // Example with channel 0 after i=0: 16777214 % 254 = 6, and
                                // GroupOnOff has just toggled to true, so this call gets 2 and the
                                // next gets 3.
                                GroupMs(dali_channel, 0, group16777215, (byte)((group16777215 + dali_channel) % 254),
                                    (byte)(GroupOnOff ? 2 : 3));
                                GroupMs(dali_channel, 1, group16777248, (byte)((group16777248 + dali_channel) % 254),
                                    (byte)(GroupOnOff ? 3 : 2));
                            }
                        }
                    }
                    else
                    {
                        // This branch runs when the list has addresses, or for group 16 while
                        // GroupOnOff is true. GroupOnOff carries over from the previous round, so
                        // group 16 takes this path only on alternate parities.
                        if ((GroupOnOff && groupNum == 16) || cdList.Any())
                        {
                            if (GroupOnOff && groupNum == 16)
                            {
                                // Group 16 adds address 255 and allows up to 16 outer steps
                                // instead of 7.
                                cdList.Add(255);
                                cdIndex = 16;
                            }

                            // Each outer step tries up to 10 candidates. For k < 9 the candidate
                            // is cdList[0] + 27·k, and for k = 9 it is cdList[0] itself, with
                            // cdList[0] reread after every removal. Example with [2, 29, 40]: k=0
                            // sends 2; k=1 to 8 try 56 up to 245 and skip them; k=9 sends 29. The
                            // next outer step sends 40 and then stops on the empty list.
                            for (i = 0; i < cdIndex; i++)
                            {
                                if (cdList.Count() == 0)
                                {
                                    break;
                                }

                                group16777215 = group16777215 - (int)Math.Pow(2, i);
                                group16777248 = group16777248 + (int)Math.Pow(2, i);
                                GroupOnOff = !GroupOnOff;
                                for (k = 0; k < 10; k++)
                                {
                                    if (cdList.Count() == 0)
                                    {
                                        break;
                                    }

                                    // Leaves mid-round once StopAllGroupsIdentify has cleared the
                                    // flag, so no more start messages go out after a stop.
                                    if (!isGroupIdentifyStart)
                                    {
                                        return;
                                    }

                                    if (k == 9)
                                    {
                                        j = cdList[0];
                                    }
                                    else if (k < 9)
                                    {
                                        j = cdList[0] + k * 27;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                    // An address is sent only when it is still in the list and is
                                    // removed as it is sent, so no address goes twice in one
                                    // round.
                                    if (!cdList.Contains(j))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        cdList.Remove(j);
                                    }

                                    // The target channel is the device address plus the configured
                                    // offset, cast to byte.
                                    dali_channel = (byte)(j + Settings.Default.DaliChanelsOffset);
                                    GroupMs(dali_channel, 0, group16777215,
                                        (byte)((group16777215 + dali_channel) % 254),
                                        (byte)(GroupOnOff ? 2 : 3));
                                    GroupMs(dali_channel, 1, group16777248,
                                        (byte)((group16777248 + dali_channel) % 254),
                                        (byte)(GroupOnOff ? 3 : 2));
                                }
                            }
                        }
                        //em
                        else
                        {
                            for (i = 0; i < emIndex; i++)
                            {
                                if (cdList.Count() == 0)
                                {
                                    break;
                                }

                                group16777215 = group16777215 - (int)Math.Pow(2, i);
                                group16777248 = group16777248 + (int)Math.Pow(2, i);
                                GroupOnOff = !GroupOnOff;


                                if (!isGroupIdentifyStart)
                                {
                                    return;
                                }

                                byte n = 0;
                                if (cdList.Any())
                                {
                                    n = (byte)cdList.First();
                                }


                                dali_channel = (byte)(n + Settings.Default.DaliChanelsOffset);
                                GroupMs(dali_channel, 0, group16777215, (byte)((group16777215 + dali_channel) % 254),
                                    (byte)(GroupOnOff ? 2 : 3));
                                GroupMs(dali_channel, 1, group16777248, (byte)((group16777248 + dali_channel) % 254),
                                    (byte)(GroupOnOff ? 3 : 2));
                                byte n3 = 127;
                                if (cdList.Any())
                                {
                                    n3 = (byte)cdList.Last();
                                }

                                dali_channel = (byte)(n3 + Settings.Default.DaliChanelsOffset);
                                GroupMs(dali_channel, 0, group16777215, (byte)((group16777215 + dali_channel) % 254),
                                    (byte)(GroupOnOff ? 2 : 3));
                                GroupMs(dali_channel, 1, group16777248, (byte)((group16777248 + dali_channel) % 254),
                                    (byte)(GroupOnOff ? 3 : 2));
                            }
                        }
                    }

                    Thread.Sleep(1);
                }
                catch (Exception exception)
                {
                    // The exception is logged and swallowed, so one failing round does not end the
                    // identify loop.
                    WriteLog.WritingLog("SendGroupStopMessages____Exception:", exception.ToString());
                }
            });
        }


        /// <summary>
        /// With more than one channel, runs the same 64-step sweep as the start, on channel
        /// 64+offset, or on 0 when the offset is 0. Example: offset 2 gives channel 66. For any
        /// channel count it then sends DaliGroupOff for the group, resets the DaliGroup property
        /// and restores cdIndex.
        /// </summary>
        private async Task SendGroupStopMessages(int? groupNum)
        {
            await Task.Run(() =>
            {
                int i;
                int group16777215 = 16777215;
                int group16777248 = 16777248;
                byte dali_channel;
                if (selectMainEquipItem.ItemDaliChannel.Count > 1)
                {
                    for (i = 0; i < 64; i++)
                    {
                        group16777215 = group16777215 - (int)Math.Pow(2, i);
                        group16777248 = group16777248 + (int)Math.Pow(2, i);
                        GroupOnOff = !GroupOnOff;

                        dali_channel = (byte)((Settings.Default.DaliChanelsOffset == 0 ? 0 : 64) +
                                              Settings.Default.DaliChanelsOffset);
                        GroupMs(dali_channel, 0, group16777215,
                            (byte)((group16777215 + dali_channel) % 254),
                            GroupOnOff ? (byte)2 : (byte)3);
                        GroupMs(dali_channel, 1, group16777248,
                            (byte)((group16777248 + dali_channel) % 254),
                            GroupOnOff ? (byte)3 : (byte)2);
                    }
                }

                // Runs whatever the channel count, unlike the sweep above.
                SetDaliProperties(StandardPropertyLists.DaliGroupOff,
                    new List<PropertyToSet> { new PropertyToSet(PropertyInstances.DaliGroup, 0) }, groupNum);
                Thread.Sleep(0);
                try
                {
                    // When the reset throws, it is only logged, and cdIndex below is still
                    // restored.
                    EtsService.ConnectFeatureService.ConnectFeatureService.ConnectedDevice.PropertiesService.Reset(
                        new List<IPropertyInstance> { PropertyInstances.DaliGroup }, 2);
                }
                catch (Exception exception)
                {
                    // No gateway connected (the stop that follows a disconnect): nothing to reset.
                    WriteLog.WritingLog("SendGroupStopMessages____Exception:", exception.ToString());
                }
                // Restores the same default that StartGroupIdentify sets, undoing the rise to 16
                // for group 16.
                cdIndex = 7;
            }).ConfigureAwait(false);
        }

        public Visibility ContextMenuGroupIdentifyVisibility
        {
            get { return _contextMenuGroupIdentifyVisibility; }
            set
            {
                // PropertyChanged is raised only on a real change, so bindings are not refreshed
                // for repeated identical sets.
                if (_contextMenuGroupIdentifyVisibility != value)
                {
                    _contextMenuGroupIdentifyVisibility = value;
                    this.OnPropertyChanged<Visibility>(o => o.ContextMenuGroupIdentifyVisibility);
                }
            }
        }

        public Visibility ContextMenuGroupDeleteVisibility
        {
            get { return _contextMenuGroupDeleteVisibility; }
            set
            {
                if (_contextMenuGroupDeleteVisibility != value)
                {
                    _contextMenuGroupDeleteVisibility = value;
                    this.OnPropertyChanged<Visibility>(o => o.ContextMenuGroupDeleteVisibility);
                }
            }
        }

        /// <summary>
        /// The command is built once and cached. Each run creates a new cancellation source, clears
        /// the holiday and special-day collections and starts LoadDatabase without awaiting it. The
        /// outer catch therefore only sees exceptions thrown before or while the task is queued,
        /// not those inside LoadDatabase.
        /// </summary>
        public ICommand ContentViewLoaded
        {
            get
            {
                return _contentViewLoaded ?? (_contentViewLoaded = new RelayCommand(o =>
                {
                    try
                    {
                        isLoadingData = true;
                        IsDcaProjectChanged = false;
                        LoadUiCancellationCts = new CancellationTokenSource();
                        _loadUiCancellationToken = LoadUiCancellationCts.Token;
                        ProgressIndeterminate = true;
                        TimerHolidayCollection.Clear();
                        TimerSpecialDayCollection.Clear();
                        try
                        {
                            Task.Run(() =>
                            {
                                LoadDatabase(_loadUiCancellationToken);
                            }, _loadUiCancellationToken);
                        }
                        catch (OperationCanceledException)
                        {
                            LoadUiCancellationCts.Dispose();
                            return;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Fallback: a fresh project with Id 0, named from the localized "Project"
                        // label plus the id, for example "Project 0". In DCA mode it gets one main
                        // equipment from DcaAddMainEquipment(0, 0). The first equipment and
                        // channel then become the selection.
                        TreeViewItemsProject.Clear();
                        var project = new ProjectItem { Id = 0, Date = DateTime.Now };
                        project.Name = string.Format("{0} {1}",
                            LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_PROJECT", "Project"), project.Id);
                        if (Settings.Default.IsDca)
                        {
                            project.ItemMainEquipments.Add(DcaAddMainEquipment(0, 0));
                        }
                        selectProjItem = project;
                        TreeViewItemsProject.Add(selectProjItem);
                        selectMainEquipItem = selectProjItem.ItemMainEquipments[0];
                        selectDaliChannel = selectMainEquipItem.ItemDaliChannel[0];
                        DeviceList.Clear();
                        // selectDaliChannel.Id is used as an index into ItemDaliChannel.
                        // DeviceList is keyed by device id, so the first CG entry's devices are
                        // added first, then those of the first CD entry if one exists; Add throws
                        // on a repeated id.
                        foreach (DaliDevice device in selectMainEquipItem.ItemDaliChannel[(int)selectDaliChannel.Id].ItemCgDevice[0].ItemDaliDevice)
                        {
                            DeviceList.Add(device.id, device);
                        }
                        if (selectMainEquipItem.ItemDaliChannel[(int)selectDaliChannel.Id].ItemCdDevice.Count > 0)
                        {
                            foreach (DaliDevice device in selectMainEquipItem.ItemDaliChannel[(int)selectDaliChannel.Id].ItemCdDevice[0].ItemDaliDevice)
                            {
                                DeviceList.Add(device.id, device);
                            }
                        }
                        // Only the exception message is logged; the fallback project stays in
                        // place.
                        WriteLog.WritingLog("Load content view fail", exception.Message);
                    }
                }));
            }
        }
    }
}

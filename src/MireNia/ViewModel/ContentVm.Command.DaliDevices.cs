/*
 * Commands that move DALI devices between the searched list (ItemSearchedDaliDevices) and the
 * project tree (ItemTreeDaliDevices), and that drive identify flashing. Selecting a searched row,
 * directly or with Up/Down, sets daliDeviceDiscover on the dispatcher at background priority,
 * checks that row, and re-evaluates Add and Bind through hasOneDeviceCheck and
 * AreDevicesCanReplace. Add copies checked or selected searched devices into the tree with fresh
 * ids. Bind makes the searched device take over a virtual or not-yet-existing tree entry, keeping
 * that entry's id and settings. Unbind returns the hardware identity to the searched list and
 * turns the tree entry back into a virtual placeholder. Identify start and stop share
 * isStartIdentify with the selection commands, which move the flash while it is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MireNia.ViewModel;
using MireNia.ClassContent;
using System.Linq;

namespace MireNia.ViewModel
{
    public partial class ContentVm
    {
        /// <summary>
        /// Stops any identify flash first, then adds to the tree either every checked searched
        /// device (multi-check mode) or only daliDeviceDiscover.
        /// </summary>
        public ICommand DaliDeviceAddCommand
        {
            get { return _daliDeviceAddCommand ?? (_daliDeviceAddCommand = new RelayCommand(o =>
            {
                try
                {
                    // Blocks until flashing has stopped, so no device added below is still being
                    // identified.
                    SearchViewStopIdentify().Wait();
                    // ds collects only the devices actually added.
                    List<DaliDevice> ds = new List<DaliDevice>();
                    List<int> sdaList = new List<int>();
                    int newId = 0;
                    // sdaList and newId come from the tree as it was before this command. newId is
                    // the largest id, for example 5 for ids 1, 2 and 5, or 0 for an empty tree.
                    foreach (var d1 in ItemTreeDaliDevices)
                    {
                        sdaList.Add(d1.short_address);
                        if (d1.id > newId) newId = d1.id;
                    }
                    if(IsSearchedDeviceMultiChecked)
                    {
                        for (int i = 0; i < ItemSearchedDaliDevices.Count; i++)
                        {
                            if (ItemSearchedDaliDevices[i].IsChecked == true)
                            {
                                // Only clashes with devices already in the tree count, because
                                // sdaList is not extended inside the loop. Yes adds the device
                                // anyway and No skips it.
                                if (sdaList.Contains(ItemSearchedDaliDevices[i].short_address))
                                {
                                    if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_SAME_SHORT_ADDRESS"), "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                                    {
                                        ds.Add(ItemSearchedDaliDevices[i]);
                                        // The device gets the next id (for example 6 after 5) and
                                        // is marked as existing, non-virtual and unchecked before
                                        // it joins the tree.
                                        ItemSearchedDaliDevices[i].id = newId+1;
                                        ItemSearchedDaliDevices[i].isExisting = true;
                                        ItemSearchedDaliDevices[i].isVirtual = false;
                                        ItemSearchedDaliDevices[i].IsChecked = false;
                                        ItemTreeDaliDevices.Add(ItemSearchedDaliDevices[i]);
                                    }
                                }
                                else
                                {
                                    ds.Add(ItemSearchedDaliDevices[i]);
                                    ItemSearchedDaliDevices[i].id = newId+1;
                                    ItemSearchedDaliDevices[i].isExisting = true;
                                    ItemSearchedDaliDevices[i].isVirtual = false;
                                    ItemSearchedDaliDevices[i].IsChecked = false;
                                    ItemTreeDaliDevices.Add(ItemSearchedDaliDevices[i]);
                                }
                                // Refreshes newId from the tree so the next added device gets the
                                // following id, for example 7. When the user answered No, the
                                // value does not change.
                                foreach (var d1 in ItemTreeDaliDevices)
                                {
                                    if (d1.id > newId) newId = d1.id;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In single mode nothing happens without a selected searched device, and
                        // the Add button state is left as it is.
                        if (daliDeviceDiscover == null) return;
                        if (sdaList.Contains(daliDeviceDiscover.short_address))
                        {
                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_SAME_SHORT_ADDRESS"), "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                            {
                                ds.Add(daliDeviceDiscover);
                                // Same id rule as multi-check mode: one above the largest tree id.
                                daliDeviceDiscover.id = newId + 1;
                                daliDeviceDiscover.isExisting = true;
                                daliDeviceDiscover.isVirtual = false;
                                daliDeviceDiscover.IsChecked = false;
                                ItemTreeDaliDevices.Add(daliDeviceDiscover);
                            }
                        }
                        else
                        {
                            ds.Add(daliDeviceDiscover);
                            daliDeviceDiscover.id = newId + 1;
                            daliDeviceDiscover.isExisting = true;
                            daliDeviceDiscover.isVirtual = false;
                            daliDeviceDiscover.IsChecked = false;
                            ItemTreeDaliDevices.Add(daliDeviceDiscover);
                        }
                        foreach (var d1 in ItemTreeDaliDevices)
                        {
                            if (d1.id > newId) newId = d1.id;
                        }
                    }
                    // Added devices are removed only after the loop, because removing them inside
                    // the indexed loop would shift the indexes still to visit.
                    foreach (var d in ds) ItemSearchedDaliDevices.Remove(d);
                    // Add stays enabled only while some searched device is still checked.
                    ButtonAddDaliDeviceEnabled = hasOneDeviceCheck();
                }
                catch (Exception ex)
                {
                    isChanged = false;
                    // Failures are logged with the current selection and collections, and not
                    // rethrown.
                    WriteLog.WritingLog(string.Format("DaliDeviceAddCommand,{0}, {1}, {2}, {3}", selectMainEquipItem, ItemTreeDaliDevices, ItemSearchedDaliDevices, daliDeviceDiscover), ex.Message);
                }
            }));
            }
        }

        /// <summary>
        /// Async handler. isChanged is raised for the whole rewrite, so the tree selection commands
        /// ignore events while the tree entry is swapped.
        /// </summary>
        public ICommand DaliDeviceBindingCommand
        {
            get
            {
                return _daliDeviceBindingCommand ?? (_daliDeviceBindingCommand = new RelayCommand(async (o) =>
                {
                    try
                    {
                        isChanged = true;
                        if (daliDeviceIsBind != null && daliDeviceDiscover != null)
                        {
                            // Only a virtual or not-yet-existing tree entry can be replaced.
                            // Otherwise the command just clears the selection and button states
                            // below.
                            if (daliDeviceIsBind.isVirtual || !daliDeviceIsBind.isExisting)
                            {
                                for (var d = 0; d < ItemTreeDaliDevices.Count; d++)
                                {
                                    if (ItemTreeDaliDevices[d].id == daliDeviceIsBind.id)
                                    {
                                        // Saves the placeholder's id, location, parameters, device
                                        // number, group and scene strings and scene items before
                                        // daliDeviceIsBind is pointed at the searched device.
                                        int id = daliDeviceIsBind.id;
                                        string location = daliDeviceIsBind.location;
                                        Dictionary<string, Parameter> parameters = daliDeviceIsBind.Paras;
                                        int deviceNum = daliDeviceIsBind.device_number;
                                        string groupStr = daliDeviceIsBind.group_str;
                                        string sceneStr = daliDeviceIsBind.scene_str;
                                        List<SceneDataItem> sceneItems = daliDeviceIsBind.SceneItems;
                                        // From here the searched device object itself becomes the
                                        // bind target and, below, the tree entry, and it takes
                                        // over the placeholder's id.
                                        daliDeviceIsBind = daliDeviceDiscover;
                                        daliDeviceIsBind.id = id;
                                        daliDeviceIsBind.short_address = daliDeviceDiscover.short_address;
                                        // Only parameter keys present on both devices are carried
                                        // over, field by field. Keys the searched device lacks are
                                        // dropped, and its own extra keys keep their values.
                                        List<string> keyList = parameters.Keys.ToList();
                                        for (int i = 0; i < keyList.Count; i++)
                                        {
                                            string key = keyList[i];
                                            if (daliDeviceIsBind.Paras.ContainsKey(key))
                                            {
                                                daliDeviceIsBind.Paras[key].Value = parameters[key].Value;
                                                daliDeviceIsBind.Paras[key].TcValue = parameters[key].TcValue;
                                                daliDeviceIsBind.Paras[key].RgbValue = parameters[key].RgbValue;
                                                daliDeviceIsBind.Paras[key].WValue = parameters[key].WValue;
                                                daliDeviceIsBind.Paras[key].SceneActive = parameters[key].SceneActive;
                                                daliDeviceIsBind.Paras[key].SlatValue = parameters[key].SlatValue;
                                                daliDeviceIsBind.Paras[key].BlindValue = parameters[key].BlindValue;
                                                daliDeviceIsBind.Paras[key].RadioValue = parameters[key].RadioValue;
                                            }
                                        }
                                        // A null or empty placeholder location leaves the searched
                                        // device's own location in place.
                                        if (location != null && location != "")
                                        {
                                            daliDeviceIsBind.location = location;
                                        }
                                        daliDeviceIsBind.device_number = deviceNum;
                                        daliDeviceIsBind.group_str = groupStr;
                                        daliDeviceIsBind.scene_str = sceneStr;
                                        daliDeviceIsBind.IsChecked = false;
                                        daliDeviceIsBind.isExisting = true;
                                        daliDeviceIsBind.isVirtual = false;
                                        // Copies scene items by index over the placeholder's
                                        // count, so the searched device needs at least as many
                                        // scene items. An index error goes to the catch and is
                                        // logged.
                                        for (int i = 0; i < sceneItems.Count; i++)
                                        {
                                            daliDeviceIsBind.SceneItems[i].SceneValue = sceneItems[i].SceneValue;
                                            daliDeviceIsBind.SceneItems[i].SceneWValue = sceneItems[i].SceneWValue;
                                            daliDeviceIsBind.SceneItems[i].SceneTcValue = sceneItems[i].SceneTcValue;
                                            daliDeviceIsBind.SceneItems[i].SceneRgbValue = sceneItems[i].SceneRgbValue;
                                            daliDeviceIsBind.SceneItems[i].SceneBlindValue = sceneItems[i].SceneBlindValue;
                                            daliDeviceIsBind.SceneItems[i].SceneSlatValue = sceneItems[i].SceneSlatValue;
                                            daliDeviceIsBind.SceneItems[i].IsActive = sceneItems[i].IsActive;
                                            daliDeviceIsBind.SceneItems[i].IsTcEnabled = sceneItems[i].IsTcEnabled;
                                            daliDeviceIsBind.SceneItems[i].UserName = sceneItems[i].UserName;
                                        }
                                        // Replaces the tree slot with the searched object, then
                                        // records the id as bound and serializes the copied
                                        // parameters into its parameters field with
                                        // DaliDeviceParasToJson.
                                        ItemTreeDaliDevices[d] = daliDeviceIsBind;
                                        bindedDeviceList.Add(id);
                                        daliDeviceIsBind.parameters = DaliDeviceParasToJson(daliDeviceIsBind);
                                        // Marks that a binding and a device-number change have
                                        // happened.
                                        hasBinding = true;
                                        HasDeviceNumChanged = true;
                                        break;
                                    }
                                }
                                // Removes the first searched entry whose id, type and short
                                // address match the device just bound.
                                for (int i = 0; i < ItemSearchedDaliDevices.Count; i++)
                                {
                                    if (ItemSearchedDaliDevices[i].id == daliDeviceDiscover.id && ItemSearchedDaliDevices[i].device_type == daliDeviceDiscover.device_type
                                        && ItemSearchedDaliDevices[i].short_address == daliDeviceDiscover.short_address)
                                    {
                                        ItemSearchedDaliDevices.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                        }

                        // This reset runs even when nothing was replaced: the searched selection
                        // is dropped and Bind and Unbind are disabled.
                        daliDeviceDiscover = null;
                        ButtonBindingEnabled = false;
                        ButtonUnBindingEnabled = false;
                        ButtonAddDaliDeviceEnabled = hasOneDeviceCheck();
                        // isChanged is cleared before the stop is awaited, so selection events
                        // during the stop are handled normally.
                        isChanged = false;
                        await SearchViewStopIdentify();
                    }
                    catch (Exception ex)
                    {
                        isChanged = false;
                        WriteLog.WritingLog(string.Format("DaliDeviceBindingCommand,{0}, {1}", daliDeviceIsBind, daliDeviceDiscover), ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// Only an existing target is unbound. The hardware goes back to the searched list, and the
        /// tree keeps an entry with the same id and settings.
        /// </summary>
        public ICommand DaliDeviceUnbindingCommand
        {
            get
            {
                return _daliDeviceUnbindingCommand ?? (_daliDeviceUnbindingCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (daliDeviceIsBind != null)
                        {
                            if (daliDeviceIsBind.isExisting)
                            {
                                // A new object carrying only the hardware identity (address,
                                // versions, type, part number, serials, randomH/M/L, feature,
                                // isNewCd), so the tree entry's settings stay with the tree.
                                DaliDevice d1 = new DaliDevice
                                {
                                    short_address = daliDeviceIsBind.short_address,
                                    DevMajorVersion = daliDeviceIsBind.DevMajorVersion,
                                    DevMinorVersion = daliDeviceIsBind.DevMinorVersion,
                                    device_type = daliDeviceIsBind.device_type,
                                    part_number = daliDeviceIsBind.part_number,
                                    DevSerialNum0 = daliDeviceIsBind.DevSerialNum0,
                                    DevSerialNum1 = daliDeviceIsBind.DevSerialNum1,
                                    randomH = daliDeviceIsBind.randomH,
                                    randomL = daliDeviceIsBind.randomL,
                                    randomM = daliDeviceIsBind.randomM,
                                    feature = daliDeviceIsBind.feature,
                                    isNewCd = daliDeviceIsBind.isNewCd,
                                    isExisting = true,
                                    isVirtual = false
                                };
                                ItemSearchedDaliDevices.Add(d1);

                                for (int d = 0; d < ItemTreeDaliDevices.Count; d++)
                                {
                                    // Matched on id, short address and type together, and only the
                                    // first match is rewritten.
                                    if (ItemTreeDaliDevices[d].id == daliDeviceIsBind.id && ItemTreeDaliDevices[d].short_address == daliDeviceIsBind.short_address
                                        && ItemTreeDaliDevices[d].device_type == daliDeviceIsBind.device_type)
                                    {
                                        ItemTreeDaliDevices[d].isExisting = false;
                                        ItemTreeDaliDevices[d].isVirtual = true;
                                        // Short address 255, version "0.0" and zero serials clear
                                        // the hardware identity, while the entry's parameters,
                                        // scenes and location are kept.
                                        ItemTreeDaliDevices[d].short_address = 255;
                                        ItemTreeDaliDevices[d].version = "0.0";
                                        ItemTreeDaliDevices[d].DevSerialNum0 = 0;
                                        ItemTreeDaliDevices[d].DevSerialNum1 = 0;
                                        HasDeviceNumChanged = true;
                                        // Drops the id from bindedDeviceList, undoing what
                                        // DaliDeviceBindingCommand records.
                                        if (bindedDeviceList.Contains(ItemTreeDaliDevices[d].id))
                                        {
                                            bindedDeviceList.Remove(ItemTreeDaliDevices[d].id);
                                        }
                                        break;
                                    }
                                }
                                ButtonBindingEnabled = false;
                                ButtonUnBindingEnabled = false;
                                // The returned device is unchecked, so Add depends on the other
                                // searched rows.
                                ButtonAddDaliDeviceEnabled = hasOneDeviceCheck();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        isChanged = false;
                        WriteLog.WritingLog(string.Format("DaliDeviceUnbindingCommand, {0}, {1}, {2}", ItemTreeDaliDevices, daliDeviceIsBind, daliDeviceDiscover), ex.Message);
                    }
                }));
            }
        }
                    

        /// <summary>
        /// The parameter is the selected DaliDevice. The work is queued at Background priority and
        /// runs after higher-priority dispatcher work, so the try below only guards the queuing,
        /// and an exception inside the delegate is not caught here.
        /// </summary>
        public ICommand SearchedDaliDevicesSelectionChangedCommand
        {
            get { return _searchedDaliDevicesSelectionChangedCommand ?? (_searchedDaliDevicesSelectionChangedCommand = new RelayCommand(o =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new NoArgDelegate(() =>
                    {
                        if (isChanged) return;
                        DaliDevice dd = null;


                        // A parameter that is not a DaliDevice gives null here instead of an
                        // error.
                        DaliDevice d = o as DaliDevice;
                        if (d != null) dd = d;



                        // Moves an active flash only when the new searched device differs by id
                        // from the previous one.
                        if (isStartIdentify && daliDeviceDiscover != null && dd != null && (daliDeviceDiscover.id != dd.id))
                        {
                            SwitchDeviceIdentify(dd);
                        }
                        daliDeviceDiscover = dd;

                        // With no selection, isDeviceDiscoverSelected and the buttons are left
                        // unchanged.
                        if (daliDeviceDiscover == null) return;

                        isDeviceDiscoverSelected = true;
                        // Selecting a searched row also checks it, so hasOneDeviceCheck returns
                        // true and Add is enabled.
                        daliDeviceDiscover.IsChecked = true;

                        ButtonAddDaliDeviceEnabled = hasOneDeviceCheck();

                        if (daliDeviceDiscover != null && daliDeviceIsBind != null)
                        {
                            // Bind is re-evaluated only when a tree target exists.
                            ButtonBindingEnabled = AreDevicesCanReplace(daliDeviceIsBind, daliDeviceDiscover);
                        }
                    }));
                }
                catch(Exception ex)
                {
                    isChanged = false;
                    WriteLog.WritingLog(string.Format("SearchedDaliDevicesSelectionChangedCommand, {0}", daliDeviceDiscover), ex.Message);
                }
            }));}
        }

        /// <summary>
        /// Moves the searched grid one row up inside the same queued delegate, then applies the
        /// selection-changed logic. The parameter is the DataGrid.
        /// </summary>
        public ICommand SearchedDaliDevicesUpCommand
        {
            get { return _searchedDaliDevicesUpCommand ?? (_searchedDaliDevicesUpCommand = new RelayCommand(o =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new NoArgDelegate(() =>
                    {
                        if (isChanged) return;
                        DaliDevice dd = null;
                        DataGrid _dataGrid =  o as DataGrid;
                        if(_dataGrid != null)
                        {
                            // The index stays at row 0 or at -1 (no selection), and in the latter
                            // case dd is null.
                            if(_dataGrid.SelectedIndex>0) _dataGrid.SelectedIndex--;
                            dd = (DaliDevice)_dataGrid.SelectedItem;
                        }

                        if (isStartIdentify && daliDeviceDiscover != null && dd != null && (daliDeviceDiscover.id!= dd.id))
                        {
                            SwitchDeviceIdentify(dd);
                        }
                        daliDeviceDiscover = dd;
                        // Set before the null check, so even with no row the start-identify
                        // command looks at daliDeviceDiscover.
                        isDeviceDiscoverSelected = true;

                        if (daliDeviceDiscover == null) return;
                        if (daliDeviceDiscover != null) daliDeviceDiscover.IsChecked = true;

                        ButtonAddDaliDeviceEnabled = hasOneDeviceCheck();

                        if (daliDeviceDiscover != null && daliDeviceIsBind != null)
                        {
                            ButtonBindingEnabled = AreDevicesCanReplace(daliDeviceIsBind, daliDeviceDiscover);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    isChanged = false;
                    WriteLog.WritingLog(string.Format("SearchedDaliDevicesSelectionChangedCommand, {0}", daliDeviceDiscover), ex.Message);
                }
            }));}
        }

        /// <summary>
        /// Counterpart of the Up command that moves one row down.
        /// </summary>
        public ICommand SearchedDaliDevicesDownCommand
        {
            get { return _searchedDaliDevicesDownCommand ?? (_searchedDaliDevicesDownCommand = new RelayCommand(o =>
            {
                try
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new NoArgDelegate(() =>
                    {
                        if (isChanged) return;
                        DaliDevice dd = null;
                        DataGrid _dataGrid = o as DataGrid;
                        if (_dataGrid != null)
                        {
                            // On the last row the index stays put. From -1 it goes to row 0 if the
                            // grid has rows.
                            if (_dataGrid.SelectedIndex < _dataGrid.Items.Count - 1) _dataGrid.SelectedIndex++;
                            dd = (DaliDevice)_dataGrid.SelectedItem;
                        }

                        if (isStartIdentify && daliDeviceDiscover != null && dd != null && (daliDeviceDiscover.id != dd.id))
                        {
                            SwitchDeviceIdentify(dd);
                        }
                        daliDeviceDiscover = dd;
                        isDeviceDiscoverSelected = true;

                        if (daliDeviceDiscover == null) return;
                        if (daliDeviceDiscover != null) daliDeviceDiscover.IsChecked = true;

                        ButtonAddDaliDeviceEnabled = hasOneDeviceCheck();

                        if (daliDeviceDiscover != null && daliDeviceIsBind != null)
                        {
                            ButtonBindingEnabled = AreDevicesCanReplace(daliDeviceIsBind, daliDeviceDiscover);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    isChanged = false;
                    WriteLog.WritingLog(string.Format("SearchedDaliDevicesSelectionChangedCommand, {0}", daliDeviceDiscover), ex.Message);
                }
            }));}
        }

        /// <summary>
        /// Identifies the searched device when that list was used last (isDeviceDiscoverSelected),
        /// otherwise the tree target.
        /// </summary>
        public ICommand SearchViewStartIdentifyCommand
        {
            get
            {
                return _startSearchViewIdentifyCommand ?? (_startSearchViewIdentifyCommand = new RelayCommand(async o =>
                {
                    try
                    {
                        DaliDevice dd;
                        if (isDeviceDiscoverSelected) dd = daliDeviceDiscover;
                        else dd = daliDeviceIsBind;
                        // Virtual devices have no real hardware to flash. A project device may be
                        // identified before any search has connected.
                        if (dd == null || dd.isVirtual || !await CheckAndCreatConnection()) return;
                        // Set before the first switch so that the selection commands keep moving
                        // the flash to each newly selected device.
                        isStartIdentify = true;
                        SwitchDeviceIdentify(dd);
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                    }
                }));
            }
        }

        public ICommand SearchViewStopIdentifyCommand
        {
            get
            {
                return _stopSearchViewIdentifyCommand ?? (_stopSearchViewIdentifyCommand = new RelayCommand(o =>
                {
                    try
                    {
                        // The returned task is not awaited, so this returns at once and
                        // isStartIdentify stays true until StopAllDevicesIdentify completes.
                        SearchViewStopIdentify();
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                    }
                }));
            }
        }

        /// <summary>
        /// Awaited by Bind, waited on by Add, and started without waiting by the stop command.
        /// </summary>
        private async System.Threading.Tasks.Task SearchViewStopIdentify()
        {
            // ConfigureAwait(false): DaliDeviceAddCommand waits for this on the UI thread.
            await StopAllDevicesIdentify().ConfigureAwait(false);
            // Cleared only after StopAllDevicesIdentify completes. Because of
            // ConfigureAwait(false), this line may run off the UI thread.
            isStartIdentify = false;
        }

        /// <summary>
        /// Returns true as soon as any searched device is checked. An empty list gives false.
        /// </summary>
        private bool hasOneDeviceCheck()
        {
            bool flag = false;
            foreach (var g1 in ItemSearchedDaliDevices)
            {
                if (g1.IsChecked)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
    }
}

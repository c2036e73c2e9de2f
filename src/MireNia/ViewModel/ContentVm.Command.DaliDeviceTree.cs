/*
 * Three commands make a row of the project device tree the bind target, daliDeviceIsBind. The
 * selection-changed command receives the device itself, while the Up and Down commands receive the
 * DataGrid, move its SelectedIndex by one row and read the SelectedItem. Each then recomputes
 * which device numbers are taken, decides whether the device-number box is editable, moves an
 * active identify flash to the new device, rebuilds the device-number choices and re-evaluates the
 * Bind and Unbind buttons against the searched device in daliDeviceDiscover. All three return at
 * once while isChanged is set, which DaliDeviceBindingCommand does while it rewrites the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MireNia.ViewModel;
using MireNia.ClassContent;

namespace MireNia.ViewModel
{
    public partial class ContentVm
    {
        /// <summary>
        /// Built on first read and cached in its field. The parameter is the selected DaliDevice,
        /// or null when the selection is cleared.
        /// </summary>
        public ICommand TreeDaliDevicesSelectionChangedCommand
        {
            get { return _treeDaliDevicesSelectionChangedCommand ?? (_treeDaliDevicesSelectionChangedCommand = new RelayCommand(o =>
            {
                try
                {
                    // Skips selection events raised while DaliDeviceBindingCommand has isChanged
                    // set, so a tree entry being swapped does not overwrite the bind state.
                    if (isChanged) return;
                    ObservableCollection<string> addrS = new ObservableCollection<string>();
                    // Rebuilt from scratch on every call. A device_number of 0 means no number,
                    // and any other value n occupies zero-based slot n-1, so numbers 1 and 3 give
                    // the list {0, 2}. Duplicate numbers are added twice.
                    DeviceNumOccupyList = new List<int>();
                    foreach (var dn in ItemTreeDaliDevices)
                    {
                        if (dn.device_number != 0)
                        {
                            DeviceNumOccupyList.Add(dn.device_number - 1);
                        }
                    }
                    // A non-null argument that is not a DaliDevice throws here, and the catch only
                    // resets isChanged, leaving all selection state as it was.
                    DaliDevice dd = (DaliDevice)o;
                    if (dd != null)
                    {
                        // Only lights and devices whose type is in DaliMs, DaliMs2Lux or
                        // DaliMs4Pir get an editable device number.
                        if (dd.IsLight || ClassConstant.DaliMs.Contains(dd.device_type) || ClassConstant.DaliMs2Lux.Contains(dd.device_type) || ClassConstant.DaliMs4Pir.Contains(dd.device_type))
                        {
                            dd.DeviceNumEnabled = true;
                        }
                        else
                        {
                            dd.DeviceNumEnabled = false;
                        }
                    }
                    
                    // Compares against the previous target before it is overwritten below. While
                    // identify is running, picking a different id moves the flash to the new
                    // device. Reselecting the same id, or having no previous target, leaves the
                    // flash alone.
                    if (isStartIdentify && daliDeviceIsBind != null && dd != null && (daliDeviceIsBind.id != dd.id))
                    {
                        SwitchDeviceIdentify(dd);
                    }
                    daliDeviceIsBind = dd;
                    // Tells SearchViewStartIdentifyCommand to identify the tree device rather than
                    // the searched one.
                    isDeviceDiscoverSelected = false;

                    // Unbind is offered only for a non-virtual target, and a null target disables
                    // it.
                    if (daliDeviceIsBind != null && !daliDeviceIsBind.isVirtual)
                    {
                        ButtonUnBindingEnabled = true;
                    }
                    else
                    {
                        ButtonUnBindingEnabled = false;
                    }
                    if (daliDeviceIsBind != null)
                    {
                        // The target's own current address is kept separately because the loop
                        // below skips it as occupied. Number 0 shows "?" and number 3 shows "D2".
                        string s = daliDeviceIsBind.device_number == 0 ? "?" : string.Format("D{0}", daliDeviceIsBind.device_number - 1);
                        addrS.Add("?");
                        // Offers "?" first, then every slot from D0 to D63 that is not in
                        // DeviceNumOccupyList, in ascending order.
                        for (int i = 0; i < 64; i++)
                        {
                            if (!DeviceNumOccupyList.Contains(i))
                            {
                                addrS.Add(string.Format("D{0}", i));
                            }
                        }
                        // Appends the target's own address at the end so the box can still show
                        // it. With numbers 1 and 3 in the tree and the target holding 3, the list
                        // is ?, D1, D3 to D63, D2. An address above D63 is appended the same way.
                        if(!addrS.Contains(s))
                        {
                            addrS.Add(s);
                        }
                        // A new collection is assigned each time rather than the old one being
                        // edited.
                        daliDeviceIsBind.DeviceNumItems = addrS;
                    }
                    if (daliDeviceDiscover != null && daliDeviceIsBind != null)
                    {
                        // Reset to false first, then set true by the first matching rule. When
                        // either device is null, the button keeps its previous state.
                        ButtonBindingEnabled = false;
                        // Every rule requires isExisting to be false on the target. Rule one: both
                        // types lie anywhere in the DaliMs, DaliMs2Lux or DaliMs4Pir sets, in any
                        // mix, for example a DaliMs2Lux target with a DaliMs4Pir searched device.
                        if ((!daliDeviceIsBind.isExisting) && (ClassConstant.DaliMs.Contains(daliDeviceDiscover.device_type) 
                            || ClassConstant.DaliMs2Lux.Contains(daliDeviceDiscover.device_type) 
                            || ClassConstant.DaliMs4Pir.Contains(daliDeviceDiscover.device_type)
                            ) 
                            && (ClassConstant.DaliMs.Contains(daliDeviceIsBind.device_type) 
                            || ClassConstant.DaliMs2Lux.Contains(daliDeviceIsBind.device_type)
                            || ClassConstant.DaliMs4Pir.Contains(daliDeviceIsBind.device_type)
                            ))
                        {
                            ButtonBindingEnabled = true;
                        }
                        else if ((!daliDeviceIsBind.isExisting) && (ClassConstant.DaliMsBms.Contains(daliDeviceDiscover.device_type) && ClassConstant.DaliMsBms.Contains(daliDeviceIsBind.device_type)))
                        {
                            ButtonBindingEnabled = true;
                        }
                        else if((!daliDeviceIsBind.isExisting) && daliDeviceDiscover.device_type == daliDeviceIsBind.device_type)
                        {
                            ButtonBindingEnabled = true;
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Any failure, such as a cast error, ends the handler here with isChanged
                    // cleared and nothing logged.
                    isChanged = false;
                }
            }));
            }
        }

        /// <summary>
        /// Moves the tree grid selection one row up, then applies the same bind-target update as
        /// TreeDaliDevicesSelectionChangedCommand. The parameter is the DataGrid.
        /// </summary>
        public ICommand TreeDaliDevicesUpCommand
        {
            get { return _treeDaliDevicesUpCommand ?? (_treeDaliDevicesUpCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (isChanged) return;
                        ObservableCollection<string> addrS = new ObservableCollection<string>();
                        DeviceNumOccupyList = new List<int>();
                        foreach (var dn in ItemTreeDaliDevices)
                        {
                            if (dn.device_number != 0)
                            {
                                DeviceNumOccupyList.Add(dn.device_number - 1);
                            }
                        }
                        DaliDevice dd = null;
                        DataGrid _dataGrid = o as DataGrid;
                        if (_dataGrid != null)
                        {
                            // At row 0 the index stays at 0. With no selection (-1) it stays at
                            // -1, SelectedItem is null and the bind target is cleared below.
                            if (_dataGrid.SelectedIndex > 0) _dataGrid.SelectedIndex--;
                            // Reads the item after the index change, so dd is the row now
                            // selected; a row that is not a DaliDevice throws into the catch.
                            dd = (DaliDevice)_dataGrid.SelectedItem;
                        }

                        if (dd != null)
                        {
                            if (dd.IsLight || ClassConstant.DaliMs.Contains(dd.device_type) || ClassConstant.DaliMs2Lux.Contains(dd.device_type) || ClassConstant.DaliMs4Pir.Contains(dd.device_type))
                            {
                                dd.DeviceNumEnabled = true;
                            }
                            else
                            {
                                dd.DeviceNumEnabled = false;
                            }
                        }

                        // The previous target is still in daliDeviceIsBind here, so an active
                        // flash follows the move to a different id.
                        if (isStartIdentify && daliDeviceIsBind != null && dd != null && (daliDeviceIsBind.id != dd.id))
                        {
                            SwitchDeviceIdentify(dd);
                        }
                        daliDeviceIsBind = dd;
                        isDeviceDiscoverSelected = false;


                        if (daliDeviceIsBind != null && !daliDeviceIsBind.isVirtual)
                        {
                            ButtonUnBindingEnabled = true;
                        }
                        else
                        {
                            ButtonUnBindingEnabled = false;
                        }
                        if (daliDeviceIsBind != null)
                        {
                            // Same address-list rule as the selection command: the target's own
                            // address is appended after the free slots.
                            string s = daliDeviceIsBind.device_number == 0 ? "?" : string.Format("D{0}", daliDeviceIsBind.device_number - 1);
                            addrS.Add("?");
                            for (int i = 0; i < 64; i++)
                            {
                                if (!DeviceNumOccupyList.Contains(i))
                                {
                                    addrS.Add(string.Format("D{0}", i));
                                }
                            }
                            if (!addrS.Contains(s))
                            {
                                addrS.Add(s);
                            }
                            daliDeviceIsBind.DeviceNumItems = addrS;
                        }
                        if (daliDeviceDiscover != null && daliDeviceIsBind != null)
                        {
                            ButtonBindingEnabled = false;
                            // Same three binding rules as the selection command, checked in the
                            // same order.
                            if ((!daliDeviceIsBind.isExisting) && (ClassConstant.DaliMs.Contains(daliDeviceDiscover.device_type)
                            || ClassConstant.DaliMs2Lux.Contains(daliDeviceDiscover.device_type)
                            || ClassConstant.DaliMs4Pir.Contains(daliDeviceDiscover.device_type)
                            )
                            && (ClassConstant.DaliMs.Contains(daliDeviceIsBind.device_type)
                            || ClassConstant.DaliMs2Lux.Contains(daliDeviceIsBind.device_type)
                            || ClassConstant.DaliMs4Pir.Contains(daliDeviceIsBind.device_type)
                            ))
                            {
                                ButtonBindingEnabled = true;
                            }
                            else if ((!daliDeviceIsBind.isExisting) && (ClassConstant.DaliMsBms.Contains(daliDeviceDiscover.device_type) && ClassConstant.DaliMsBms.Contains(daliDeviceIsBind.device_type)))
                            {
                                ButtonBindingEnabled = true;
                            }
                            else if ((!daliDeviceIsBind.isExisting) && daliDeviceDiscover.device_type == daliDeviceIsBind.device_type)
                            {
                                ButtonBindingEnabled = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        isChanged = false;
                    }
            }));
            }
        }

        /// <summary>
        /// Mirror of the Up command that moves one row down, with the DataGrid as parameter.
        /// </summary>
        public ICommand TreeDaliDevicesDownCommand
        {
            get { return _treeDaliDevicesDownCommand ?? (_treeDaliDevicesDownCommand = new RelayCommand(o =>
                {
                    try
                    {
                        if (isChanged) return;
                        ObservableCollection<string> addrS = new ObservableCollection<string>();
                        DeviceNumOccupyList = new List<int>();
                        foreach (var dn in ItemTreeDaliDevices)
                        {
                            if (dn.device_number != 0)
                            {
                                DeviceNumOccupyList.Add(dn.device_number - 1);
                            }
                        }
                        DaliDevice dd = null;
                        DataGrid _dataGrid = o as DataGrid;
                        if (_dataGrid != null)
                        {
                            // On the last row the index stays put. With no selection and at least
                            // one row, -1 becomes 0 and the first row is chosen. On an empty grid
                            // dd stays null.
                            if (_dataGrid.SelectedIndex < _dataGrid.Items.Count - 1) _dataGrid.SelectedIndex++;
                            dd = (DaliDevice)_dataGrid.SelectedItem;
                        }

                        if (dd != null)
                        {
                            if (dd.IsLight || ClassConstant.DaliMs.Contains(dd.device_type) || ClassConstant.DaliMs2Lux.Contains(dd.device_type) || ClassConstant.DaliMs4Pir.Contains(dd.device_type))
                            {
                                dd.DeviceNumEnabled = true;
                            }
                            else
                            {
                                dd.DeviceNumEnabled = false;
                            }
                        }

                        if (isStartIdentify && daliDeviceIsBind != null && dd != null && (daliDeviceIsBind.id != dd.id))
                        {
                            SwitchDeviceIdentify(dd);
                        }
                        // Assigned after the identify switch so that the comparison above still
                        // sees the old target.
                        daliDeviceIsBind = dd;
                        isDeviceDiscoverSelected = false;


                        if (daliDeviceIsBind != null && !daliDeviceIsBind.isVirtual)
                        {
                            ButtonUnBindingEnabled = true;
                        }
                        else
                        {
                            ButtonUnBindingEnabled = false;
                        }
                        if (daliDeviceIsBind != null)
                        {
                            // "?" for number 0, otherwise D(n-1), appended below if the free-slot
                            // list lacks it.
                            string s = daliDeviceIsBind.device_number == 0 ? "?" : string.Format("D{0}", daliDeviceIsBind.device_number - 1);
                            addrS.Add("?");
                            for (int i = 0; i < 64; i++)
                            {
                                if (!DeviceNumOccupyList.Contains(i))
                                {
                                    addrS.Add(string.Format("D{0}", i));
                                }
                            }
                            if (!addrS.Contains(s))
                            {
                                addrS.Add(s);
                            }
                            daliDeviceIsBind.DeviceNumItems = addrS;
                        }
                        if (daliDeviceDiscover != null && daliDeviceIsBind != null)
                        {
                            ButtonBindingEnabled = false;
                            // The same three binding rules, all needing a target whose isExisting
                            // is false.
                            if ((!daliDeviceIsBind.isExisting) && (ClassConstant.DaliMs.Contains(daliDeviceDiscover.device_type)
                            || ClassConstant.DaliMs2Lux.Contains(daliDeviceDiscover.device_type)
                            || ClassConstant.DaliMs4Pir.Contains(daliDeviceDiscover.device_type)
                            )
                            && (ClassConstant.DaliMs.Contains(daliDeviceIsBind.device_type)
                            || ClassConstant.DaliMs2Lux.Contains(daliDeviceIsBind.device_type)
                            || ClassConstant.DaliMs4Pir.Contains(daliDeviceIsBind.device_type)
                            ))
                            {
                                ButtonBindingEnabled = true;
                            }
                            else if ((!daliDeviceIsBind.isExisting) && (ClassConstant.DaliMsBms.Contains(daliDeviceDiscover.device_type) && ClassConstant.DaliMsBms.Contains(daliDeviceIsBind.device_type)))
                            {
                                ButtonBindingEnabled = true;
                            }
                            else if ((!daliDeviceIsBind.isExisting) && daliDeviceDiscover.device_type == daliDeviceIsBind.device_type)
                            {
                                ButtonBindingEnabled = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        isChanged = false;
                    }
                }));
            }
        }
    }
}

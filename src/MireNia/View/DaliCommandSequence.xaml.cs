/*
 * Builds and sends single DALI commands and runs editable command sequences over the connection
 * held by AcceptanceTest.Comm. The constructor fills the command combo box, and the selected
 * command decides which address, instance and value controls are active. A send first reads those
 * controls into _sendingCmd, _daliAddr and _dtrValue through DaliCommandSendingInfo.
 * DaliCommandSend then picks the write method by command type and shows the answer; a repeat does
 * the same from a timer every 100 ms. Sequences are rows of a DataTable shown in the grid: rows
 * are added from the current controls, reordered by drag and drop, saved to and loaded from a
 * JSON-like text, and replayed by StartCmd or one at a time through SingleStepSendCommand. While a
 * run is active, each answer is written into the Answer column of the row being sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.DaliClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;

namespace MireNia.View
{
/// <summary>
/// DaliCommandSequence.xaml 的交互逻辑
/// </summary>

public partial class DaliCommandSequence : UserControl
{
    /// <summary>
    /// Repeats the current send while running. Its Elapsed handler is attached once in
    /// Window_Loaded. It is stopped by the Unloaded handler, by a Send without Repeat checked, and
    /// by checkBox_DaliRepeat_Checked.
    /// </summary>
    private readonly Timer _timerRepeat = new Timer();
        /// <summary>
        /// Unfiltered copy of the combo box commands, taken once in Window_Loaded. The type-ahead
        /// filter rebuilds the combo box from it, and loading a sequence file looks command names
        /// up in it.
        /// </summary>
        private List<DaliCmdT> _listDaliCmdSource = new List<DaliCmdT>();
        /// <summary>
        /// Answer of the most recent write call that stores one; DaliCommandSend reads its
        /// AnswerType when the command expects an answer.
        /// </summary>
        private DaliAnswer _daliAnswer = new DaliAnswer();
        
        /// <summary>
        /// True from the constructor until the end of the first Window_Loaded. The selection and
        /// radio-button handlers return early while it is set, because the controls are not
        /// configured yet.
        /// </summary>
        bool isLoading  = false ;
        /// <summary>
        /// Command, address and value of the next send. DaliCommandSendingInfo fills them on the UI
        /// thread, and both the Send button and the repeat timer read them.
        /// </summary>
        DaliCmdT _sendingCmd ;
        byte _daliAddr ;
        /// <summary>
        /// For instance commands the low byte holds the instance selector and the next byte the
        /// data value; otherwise it is the plain data value, or 0.
        /// </summary>
        uint _dtrValue;
        /// <summary>
        /// Bus number passed to every write call, set from the channel combo box's selected index.
        /// </summary>
        private byte _busNo = 0;
        /// <summary>
        /// DaliCmdType of the selected command, kept so radioButtonDaliInsCheck can decide whether
        /// the instance type number is fixed.
        /// </summary>
        private int _commandSelectType = 0;

        /// <summary>
        /// Scratch list reused by selectCombobox for the matches of each filter pass.
        /// </summary>
        private List<DaliCmdT> listNew = new List<DaliCmdT>();

        /// <summary>
        /// Backing store of the sequence grid. Its columns are created in Window_Loaded, and the
        /// grid shows its DefaultView, so row order in the table is row order on screen.
        /// </summary>
        private DataTable _cmdSequenceDataTable = new DataTable();
        /// <summary>
        /// Position where AddFrame inserts the next row.
        /// </summary>
        private int _rowIndex = 0;
        /// <summary>
        /// True while a sequence run is active. DataRowAnswerString writes answers into the table
        /// only then, and Stop clears it.
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// Delay in milliseconds of the row just sent, set by SingleStepSendCommand and awaited by
        /// StartCmd before the next row.
        /// </summary>
        private int _delayTime;
        /// <summary>
        /// Row currently being sent during a run. DataRowAnswerString writes the answer to this
        /// row, so it must equal the row index passed to SingleStepSendCommand at send time.
        /// </summary>
        int _index = 0;
        /// <summary>
        /// Set when a left press lands on a grid row and cleared by ResetDragDrop; mouse moves show
        /// the drag popup only while it is set.
        /// </summary>
        bool IsDragging;                  
        
        /// <summary>
        /// Grid index of the row picked up on the left press (the source) and, below, the index
        /// selected when the button is released (the target).
        /// </summary>
        int indexOfItemUnderMouseToDrag = -1;
        int indexOfItemUnderMouseToDrop = -1;            
        /// <summary>
        /// Fills the command combo box from the command tables in a fixed order. That order carries
        /// into _listDaliCmdSource, so it is also the order of filter results and the order
        /// searched when a file is loaded, where the first matching name wins.
        /// </summary>
        public DaliCommandSequence()
        {
           // Set before InitializeComponent so that handlers fired while the XAML builds, or by
           // the item changes below, return early.
           isLoading = true ;
           
           InitializeComponent();
           // A repeat runs on its own timer: it stops when the view is unloaded (tab left, window closed).
           Unloaded += (sender, e) => _timerRepeat.Stop();
           // Start is enabled and Stop disabled until a sequence run begins.
           button_CmdStart.IsEnabled = true;
           button_CmdStop.IsEnabled = false;

           // The checkbox stays hidden until a command of type 20 or 21 is selected.
           checkBoxMiriVanForCd.Visibility = Visibility.Hidden;
           comboBox_DaliCmds.Items.Clear();
            foreach (DaliCmdT t in DaliCmdCgStd.DaliCgStdCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }

            foreach (DaliCmdT t in DaliCmdMiriVan.DaliMiriVan)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdBegValue.DaliBegValueCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCgEmLight.DaliCgEmLightCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }

            foreach (DaliCmdT t in DaliCmdCgConvertor.DaliCgConverterCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCgLedModule.DaliCgLedModuleCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCgSwitch.DaliCgSwitchCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCgColorLight.DaliCgCrLightCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCdDev.DaliCdDeviceCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCdInstance.DaliCdInstanceCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCdInstancePb.DaliCdInstancePbCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCdInstanceMotion.DaliCdInstanceMsCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCdInstanceLight.DaliCdInstanceLsCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCdInstanceSwitch.DaliCdInstanceSwCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdCdInstanceCom.DaliCdInstanceComCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
            foreach (DaliCmdT t in DaliCmdControl.DaliControlCmd)
            {
                comboBox_DaliCmds.Items.Add(t);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded comes again each time the tab is shown; the list, the table and the timer
            // are set up once, on the first.
            if (!isLoading) return;
            // The combo box holds the full command list at this point, so the copy is the
            // unfiltered source for later filtering.
            _listDaliCmdSource = getComboboxItems(comboBox_DaliCmds);
            _cmdSequenceDataTable = new DataTable();
            _cmdSequenceDataTable.Columns.Add("Addr", typeof(string));
            _cmdSequenceDataTable.Columns.Add("Instance", typeof(string));
            // The Command column holds the DaliCmdT object itself. SingleStepSendCommand casts it
            // back, and saving writes its ToString text.
            _cmdSequenceDataTable.Columns.Add("Command", typeof(DaliCmdT));
            _cmdSequenceDataTable.Columns.Add("Value", typeof(string));
            // Delay is an int column; SingleStepSendCommand unboxes it directly with (int).
            _cmdSequenceDataTable.Columns.Add("Delay", typeof(int));
            _cmdSequenceDataTable.Columns.Add("Answer", typeof(string));
            dataGridView_CmdSequence.ItemsSource = _cmdSequenceDataTable.DefaultView; 
            dataGridView_CmdSequence.GridLinesVisibility = DataGridGridLinesVisibility.All;

            // Attaching here, behind the isLoading guard, keeps Elapsed from gaining a second
            // handler each time Loaded is raised.
            _timerRepeat.Interval = 100;
            _timerRepeat.Elapsed += timerRepeat_Tick;

           // Cleared before SelectedIndex is set so that SelectionChanged runs fully for the first
           // command and sets up the address, instance and value controls.
           isLoading  = false;
           comboBox_DaliCmds.SelectedIndex = 0;
        }


        private void button_DaliCommandsSend_Click(object sender, RoutedEventArgs e)
        {
            // Typing in the command box to filter it clears the selection; nothing is sent then.
            if (comboBox_DaliCmds.SelectedItem == null) return;
            // With Repeat checked the send is left entirely to the timer, whose first send comes
            // one interval (100 ms) later. Without it, any running repeat is stopped and one send
            // is made now.
            if (checkBox_DaliRepeat.IsChecked.GetValueOrDefault())
            {
                _timerRepeat.Start();
            }
            else
            {
                _timerRepeat.Stop();
                // Fills _sendingCmd, _daliAddr and _dtrValue from the controls before the send
                // below uses them.
                DaliCommandSendingInfo();
                // Type 21 takes three separate bytes: Byte2 goes in the dtrValue slot, and Byte1
                // and Byte0 go in the last two arguments. The timer and SingleStepSendCommand use
                // the same layout.
                if (_sendingCmd.DaliCmdType == 21)
                {
                    DaliCommandSend(_busNo, _sendingCmd, _daliAddr, (byte)numericUpDown_Byte2.Value, (byte)numericUpDown_Byte1.Value,
                    (byte)numericUpDown_Byte0.Value);
                }
                else
                {
                    DaliCommandSend(_busNo, _sendingCmd, _daliAddr, _dtrValue);
                }

                    
            }
            
        }


        private void comboBox_DaliCmds_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isLoading ) return ;
            if(comboBox_DaliCmds.SelectedItem == null ) return;
            var tmpObject = comboBox_DaliCmds.SelectedItem as DaliCmdT;

            _sendingCmd = tmpObject;
            // Every control group is reset first, so each selection starts from the same state and
            // only the checks below re-enable what this command needs.
            groupBox_DaliAddr.IsEnabled =false;
            groupBox_DaliCmDataValue.IsEnabled =false;
            groupBox_DaliCmdDAPCPercent.Visibility = Visibility.Hidden;
            groupBox_DaliIns.IsEnabled =false;
           
            groupBox_SpecialCmd.Visibility = Visibility.Hidden;
            groupBox_BegParaValue.Visibility = Visibility.Hidden;
            groupBox_DaliCommandValue.Visibility = Visibility.Visible;
            hScrollBar_DaliCmdValue.Visibility = Visibility.Visible;
            checkBoxMiriVanForCd.Visibility = Visibility.Hidden;
            label_DaliValue.Content = "Value";
            // Kept for radioButtonDaliInsCheck, which is called just below and from the instance
            // radio handler.
            _commandSelectType = tmpObject.DaliCmdType ;
            // Instance commands enable the instance group with the group and type number boxes
            // disabled; radioButtonDaliInsCheck then fixes the type number for types 102 to 105.
            if (tmpObject.DaliCmdType >= 101 && tmpObject.DaliCmdType <= 109)   //Instance
            {
                groupBox_DaliIns.IsEnabled =true;
                numericUpDown_DaliInsGroup.IsEnabled = false;
                numericUpDown_DaliInsType.IsEnabled = false;
                radioButtonDaliInsCheck();
            }
            if (tmpObject.DaliNeedAddress)
            {
                groupBox_DaliAddr.IsEnabled = true;
            }
            if (tmpObject.DaliNeedValue)
            {
                groupBox_DaliCmDataValue.IsEnabled =true;
            }
            // Only DAPC (type 0, number 256) shows the percent box that the two value handlers
            // fill.
            if (tmpObject.DaliCmdType ==0 && tmpObject.DaliCmdNumber == 256 )  //IEC DAPC i20
            {
                groupBox_DaliCmdDAPCPercent.Visibility = Visibility.Visible;
            }
            // Numbers 125 to 127 use a second value box, labelled here. DaliCommandSend reads that
            // box for these numbers and sends them through WriteToCDDevice whatever their type.
            if (tmpObject.DaliCmdNumber == 125)
            {
                groupBox_SpecialCmd.Visibility = Visibility.Visible;
                label_SpecialCmd.Content = "Offset ";
            }
            if (tmpObject.DaliCmdNumber  == 126)
            {
                groupBox_SpecialCmd.Visibility = Visibility.Visible;
                label_SpecialCmd.Content = "DTR1 ";
                label_DaliValue.Content = "DTR0 ";
            }
            if (tmpObject.DaliCmdNumber == 127)
            {
                groupBox_SpecialCmd.Visibility = Visibility.Visible;
                label_SpecialCmd.Content = "DTR2 ";
                label_DaliValue.Content = "DTR1 ";
            }
             if (tmpObject.DaliCmdType == 20)
            {
                 checkBoxMiriVanForCd.Visibility = Visibility.Visible;

             }
             // Type 21 swaps the single value slider for the three byte boxes.
             if (tmpObject.DaliCmdType == 21)
             {
                 groupBox_BegParaValue.Visibility = Visibility.Visible;
                 groupBox_DaliCommandValue.Visibility = Visibility.Hidden;
                 hScrollBar_DaliCmdValue.Visibility = Visibility.Hidden;
                 checkBoxMiriVanForCd.Visibility = Visibility.Visible;

             }
            // The value range follows the command: 16 bits (0 to 65535) for type 100 numbers 25 to
            // 28 and type 8 numbers 0, 1 and 7. Type 8 numbers 10, 11, 12, 16 and 18 get 24 bits
            // (0 to 16777215), and everything else one byte.
            if ((tmpObject.DaliCmdType == 100 && tmpObject.DaliCmdNumber >= 25 && tmpObject.DaliCmdNumber <= 28 )
            || (tmpObject.DaliCmdType == 8 && (tmpObject.DaliCmdNumber == 0 || tmpObject.DaliCmdNumber == 1 || tmpObject.DaliCmdNumber == 7
            )))   // IEC  16bit
            {
                hScrollBar_DaliCmdValue.Maximum = 65535;
                numericUpDown_DaliCmdDataValue.Maximum = 65535;
            }
            else if (tmpObject.DaliCmdType == 8 && (tmpObject.DaliCmdNumber == 11 || tmpObject.DaliCmdNumber == 12 || tmpObject.DaliCmdNumber == 10 || tmpObject.DaliCmdNumber == 18 || tmpObject.DaliCmdNumber == 16
            ))
            {
                hScrollBar_DaliCmdValue.Maximum = 16777215;
                numericUpDown_DaliCmdDataValue.Maximum = 16777215;
            }
            else
            {
                // Every other command is limited to one byte; a larger value entered earlier is
                // brought down to the new maximum.
                hScrollBar_DaliCmdValue.Maximum = 255;
                numericUpDown_DaliCmdDataValue.Maximum = 255;
            }


        }
        
        /// <summary>
        /// Keeps the number box in step with the slider. The number box handler then writes the
        /// same value back, which changes nothing, so the two handlers do not loop.
        /// </summary>
        private void hScrollBar_DaliCmdValue_Scroll(object sender, ScrollEventArgs e)
        {
            numericUpDown_DaliCmdDataValue.Value = (int) hScrollBar_DaliCmdValue.Value;
            // The percent text is updated only when DAPC is selected. A value of 255 shows "MASK"
            // instead of a table lookup.
            if (comboBox_DaliCmds.SelectedItem is DaliCmdT dapc && dapc.DaliCmdType == 0 && dapc.DaliCmdNumber == 256)
            {
                if (hScrollBar_DaliCmdValue.Value == 255)
                {
                    textBox_DaliDacpPercent.Text = "MASK";
                }
                else
                {
                    // DapcToPercent is indexed by the level 0 to 254. DAPC falls under the
                    // one-byte maximum of 255, and 255 is handled above.
                    textBox_DaliDacpPercent.Text = DaliCmd.DapcToPercent[(int) hScrollBar_DaliCmdValue.Value] +"%";
                }

            }
        }

        private void numericUpDown_DaliCmdDataValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // The scroll bar can still be null if this fires while InitializeComponent is setting
            // initial values, before the slider exists; the handler then does nothing.
            if (hScrollBar_DaliCmdValue == null )
            {
                
            }
            else
            {
                // Mirror of hScrollBar_DaliCmdValue_Scroll for typed values: copies the number to
                // the slider and refreshes the DAPC percent text.
                hScrollBar_DaliCmdValue.Value = (int) numericUpDown_DaliCmdDataValue.Value;
                if (comboBox_DaliCmds.SelectedItem is DaliCmdT dapc && dapc.DaliCmdType == 0 && dapc.DaliCmdNumber == 256)
                {
                    if (hScrollBar_DaliCmdValue.Value == 255)
                    {
                        textBox_DaliDacpPercent.Text = "MASK";
                    }
                    else
                    {
                        textBox_DaliDacpPercent.Text = DaliCmd.DapcToPercent[(int) hScrollBar_DaliCmdValue.Value] +"%";
                    }

                }
                
            }
        }

        /// <summary>
        /// Enables only the address box that the chosen mode uses. Broadcast gives 254, and group 5
        /// gives 5 | 0x80 = 133. DaliCommandSendingInfo computes _daliAddr the same way again
        /// before each send.
        /// </summary>
        private void radioButton_DaliAddrBroadcast_Checked(object sender, RoutedEventArgs e)
        {
            if (isLoading ) return ;
            if (radioButton_DaliAddrBroadcast.IsChecked.GetValueOrDefault())
            {
                numericUpDown_DaliGroup.IsEnabled = false;
                numericUpDown_DaliAddr.IsEnabled = false;
                _daliAddr = 254;
            }
            else if (radioButton_DaliAddrGroup.IsChecked.GetValueOrDefault())
            {
                numericUpDown_DaliGroup.IsEnabled = true;
                numericUpDown_DaliAddr.IsEnabled = false;
                _daliAddr =  (byte) ( ((byte)numericUpDown_DaliGroup.Value) | 0x80);
            }
            else
            {
               numericUpDown_DaliGroup.IsEnabled = false;
                numericUpDown_DaliAddr.IsEnabled =  true;
                _daliAddr =  (byte) numericUpDown_DaliAddr.Value;
            }
        }

        /// <summary>
        /// Enables only the instance box that the chosen selector uses; with the Type selector,
        /// radioButtonDaliInsCheck decides whether the type number may be edited.
        /// </summary>
        private void radioButton_DaliIns_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (isLoading) return;
            if (radioButton_DaliInsNum.IsChecked.GetValueOrDefault())
            {
                numericUpDown_DaliInsNum.IsEnabled = true;
                numericUpDown_DaliInsGroup.IsEnabled = false;
                numericUpDown_DaliInsType.IsEnabled = false;
            }
            else if (radioButton_DaliInsGroup.IsChecked.GetValueOrDefault())
            {
                numericUpDown_DaliInsGroup.IsEnabled = true;
                numericUpDown_DaliInsNum.IsEnabled = false;
                numericUpDown_DaliInsType.IsEnabled = false;
            }
            else if (radioButton_DaliInsType.IsChecked.GetValueOrDefault())
            {
                radioButtonDaliInsCheck();
                
                numericUpDown_DaliInsGroup.IsEnabled = false;
                numericUpDown_DaliInsNum.IsEnabled = false;
            }
            else if (radioButton_DaliInsBroadcast.IsChecked.GetValueOrDefault() )
            {
                numericUpDown_DaliInsGroup.IsEnabled = false;
                numericUpDown_DaliInsNum.IsEnabled = false;
                numericUpDown_DaliInsType.IsEnabled = false;
            }
        }

        /// <summary>
        /// Instance types 102, 103, 104 and 105 each force a fixed type number (1, 3, 4 and 2 in
        /// that order) and lock the box. For other commands the box is editable only while the Type
        /// selector is checked.
        /// </summary>
        private void radioButtonDaliInsCheck()
        {
            if (_commandSelectType == 102)
            {
                numericUpDown_DaliInsType.IsEnabled = false;
                numericUpDown_DaliInsType.Value = 1;
            }
            else if (_commandSelectType == 103)
            {
                numericUpDown_DaliInsType.IsEnabled = false;
                numericUpDown_DaliInsType.Value = 3;
            }
            else if (_commandSelectType == 104)
            {
                numericUpDown_DaliInsType.IsEnabled = false;
                numericUpDown_DaliInsType.Value = 4;
            }
            else if (_commandSelectType == 105)
            {
                numericUpDown_DaliInsType.IsEnabled = false;
                numericUpDown_DaliInsType.Value = 2;
            }
            else
            {
                if (radioButton_DaliInsType.IsChecked.GetValueOrDefault())
                {
                    numericUpDown_DaliInsType.IsEnabled = true;
                }
            }
            
        }


        /// <summary>
        /// Each key press clears the selection, refilters the list from the full source using the
        /// current text and opens the drop-down to show the matches. With the selection null, Send
        /// and Add do nothing until an item is picked.
        /// </summary>
        private void comboBox_DaliCmds_KeyDown(object sender, KeyEventArgs e)
        {
            comboBox_DaliCmds.SelectedItem = null;
            selectCombobox(comboBox_DaliCmds, _listDaliCmdSource);
            comboBox_DaliCmds.IsDropDownOpen = true;
        }

        /// <summary>
        /// Same refiltering for text input, without opening the drop-down.
        /// </summary>
        private void comboBox_DaliCmds_TextInput(object sender, TextCompositionEventArgs e)
        {
            comboBox_DaliCmds.SelectedItem = null;
            selectCombobox(comboBox_DaliCmds, _listDaliCmdSource);
        }
        /// <summary>
        /// 获取ComboBox里面的Items
        /// </summary>
        /// <param name="cb"></param>
        /// <returns></returns>
        private List<DaliCmdT> getComboboxItems(ComboBox cb)
        {
            // Copies the items in order; any item that is not a DaliCmdT becomes null.
            List<DaliCmdT> li = new List<DaliCmdT>();
            for (int i = 0; i < cb.Items.Count; i++)
            {
                li.Add(cb.Items[i] as DaliCmdT);
            }

            return li;
        }
        
        /// <summary>
        /// 筛选ComboBox里面的Item
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="listOnit"></param>
        private void selectCombobox(ComboBox cb, List<DaliCmdT> listOnit)
        {
            // The combo box is emptied and rebuilt from listOnit on every call, so the filter
            // always starts from the full list. An item matches if its text contains the typed
            // text, ignoring case, once blanks are removed from both, or once colons are removed
            // from both. Example: typing "dapc" keeps an item whose text holds "DAPC".
            cb.Items.Clear();
            listNew.Clear();
            //遍历列表
            foreach (DaliCmdT li in listOnit)
            {
                //用ComboBox的Text和列表li进行匹配 忽略大小写匹配
                if (li.ToString().Replace(" ","").ToUpper().Contains(cb.Text.Replace(" ", "").ToUpper()) || li.ToString().Replace(":","").ToUpper().Contains(cb.Text.Replace(":","").ToUpper()))
                {
                    // ReSharper disable once CommentTypo
                    //符合匹配对象添加到字符群listnew
                    listNew.Add(li);
                }
            }
            //将字符串数组listnew添加到ComboBox里面
            foreach (DaliCmdT li in listNew)
            {
                cb.Items.Add(li);
            }

        }

        private void DaliCommandSendingInfo()
        {
            // Runs on the UI thread through the dispatcher because the repeat timer calls this
            // from a pool thread. Invoke waits for the delegate, so the fields are set by the time
            // this returns.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                _sendingCmd = comboBox_DaliCmds.SelectedItem as DaliCmdT;
                // Typing in the command box clears the selection; a repeat then sends nothing.
                if (_sendingCmd == null) return;
                // Address byte: broadcast gives 254, a group gives its number OR 0x80 (group 3
                // gives 131), and a short address is used as is.
                if (radioButton_DaliAddrBroadcast.IsChecked.GetValueOrDefault())
                {
                    _daliAddr = 254;
                }
                else if (radioButton_DaliAddrGroup.IsChecked.GetValueOrDefault())
                {
                    _daliAddr = (byte) (((byte) numericUpDown_DaliGroup.Value) | 0x80);
                }
                else
                {
                    _daliAddr = (byte) numericUpDown_DaliAddr.Value;
                }

                // For instance commands the low byte selects the instance: 255 for broadcast, the
                // number as is, the group OR 0x80, or the type OR 0xC0. A needed data value goes
                // in the next byte. Example: group 3 with value 10 gives (10 << 8) | 131 = 2691.
                if (_sendingCmd.DaliCmdType >= 101 && _sendingCmd.DaliCmdType <= 109) //Instance
                {
                    if (radioButton_DaliInsBroadcast.IsChecked.GetValueOrDefault())
                    {
                        _dtrValue = 255;
                    }
                    else if (radioButton_DaliInsNum.IsChecked.GetValueOrDefault())
                    {
                        _dtrValue = (byte) numericUpDown_DaliInsNum.Value;
                    }
                    else if (radioButton_DaliInsGroup.IsChecked.GetValueOrDefault())
                    {
                        _dtrValue = ((byte) numericUpDown_DaliInsGroup.Value) | 0x80u;
                    }
                    else if (radioButton_DaliInsType.IsChecked.GetValueOrDefault())
                    {
                        _dtrValue = ((byte) numericUpDown_DaliInsType.Value) | 0xc0u;
                    }

                    if (_sendingCmd.DaliNeedValue) _dtrValue = ((uint) (byte) numericUpDown_DaliCmdDataValue.Value) << 8 | _dtrValue;
                }
                else
                {
                    // Other commands send the data value, up to 24 bits given the maximum set on
                    // selection, or 0.
                    if (_sendingCmd.DaliNeedValue) _dtrValue = (uint) numericUpDown_DaliCmdDataValue.Value;
                    else _dtrValue = 0;
                }
            } ));

        } 
        /// <summary>
        /// Clears the answer boxes and sends selected through the connected interface. Commands
        /// without an address use their own DaliCmdAddr. Numbers 125 to 127 go to WriteToCDDevice
        /// with the special value, type 21 goes to WriteToBEGValue, and other types are dispatched
        /// on DaliCmdType. If the command expects an answer, _daliAnswer is shown as status text
        /// and hex bytes.
        /// </summary>
        private void DaliCommandSend(byte busNo, DaliCmdT selected, byte daliAddr, uint dtrValue,byte byte1 = 0, byte byte0 = 0)
        {
            var getAnswer = false;
            SafeSetText(textBox_DaliCommandsResponse, "");
            SafeSetText(textBox_DaliCommandsResponseHex, "");


            // With no connection, or a closed one, nothing is sent and the answer boxes stay
            // empty. During a run, the two SafeSetText calls above have already set that row's
            // Answer to empty.
            if (AcceptanceTest.Comm.ConnectedComm == null || !AcceptanceTest.Comm.ConnectedComm.IsConnected())
                return;

            // Commands that take no address carry a fixed one in DaliCmdAddr, which replaces
            // whatever the controls gave.
            if (!selected.DaliNeedAddress)
            {
                daliAddr = selected.DaliCmdAddr;
            }

            // Read before the write, so the answer display below depends only on the command's
            // flag.
            getAnswer = selected.DaliNeedAnswer;
            if (selected.DaliCmdNumber >= 125 && selected.DaliCmdNumber <= 127) //special command
            {
                // The controls are read on the UI thread: the repeat timer sends from a pool thread.
                AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(busNo, (CDAddr)daliAddr, (CDDevCmd)selected.DaliCmdNumber, dtrValue,
                    Dispatcher.Invoke(() => (byte) numericUpDown_SpecialValue.Value));
            }
            else if (selected.DaliCmdType == 21) //special command
            {
                AcceptanceTest.Comm.ConnectedComm?.WriteToBEGValue(busNo, (CGAddr)daliAddr, (BEGValueType)selected.DaliCmdNumber, (byte)dtrValue,
                    byte1, byte0, Dispatcher.Invoke(() => checkBoxMiriVanForCd.IsChecked.GetValueOrDefault()));
            }
            else
            {
                // Six zero bytes passed to WriteToControlBytes for type 1000.
                var controlBytes = new byte[] { 0x00, 0x00, 0x00,0x00,0x00,0x00};
                // A type with no case here sends nothing and leaves _daliAnswer as it was.
                switch (selected.DaliCmdType)
                {
                    case 20:
                        // Type 20 also passes the state of checkBoxMiriVanForCd, read on the UI
                        // thread.
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToMiriVan(busNo, (CGAddr)daliAddr,
                            (MiriVan)selected.DaliCmdNumber, Dispatcher.Invoke(() => checkBoxMiriVanForCd.IsChecked.GetValueOrDefault()));
                        break;
                    case 100:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCDDevice(busNo, (CDAddr)daliAddr,
                            (CDDevCmd)selected.DaliCmdNumber, dtrValue, 0);
                        break;
                    case 104:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCDInsLightSensor(busNo,
                            (CDAddr)daliAddr, (CDLsInsCmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 103:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCDInsMotionSensor(busNo,
                            (CDAddr)daliAddr, (CDMsInsCmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 102:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCDInsPushButton(busNo,
                            (CDAddr)daliAddr, (CDPbInsCmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 105:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCDInsSwitch(busNo,
                            (CDAddr)daliAddr, (CDSwInsCmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 109:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCDInsComSensor(busNo,
                            (CDAddr)daliAddr, (CDComInsCmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 101:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCDInsStandard(busNo,
                            (CDAddr)daliAddr, (CDInsCmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 8:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCGColorLight(busNo,
                            (CGAddr)daliAddr, (cg_cr_cmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 1:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCGEmLight(busNo,
                            (CGAddr)daliAddr, (cg_em_cmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 6:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCGLedModule(busNo,
                            (CGAddr)daliAddr, (cg_lm_cmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 7:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCGSwitch(busNo,
                            (CGAddr)daliAddr, (cg_sw_cmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 5:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCGConvertor(busNo,
                            (CGAddr)daliAddr, (cg_dc_cmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 0:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(busNo, (CGAddr)daliAddr,
                            (CGStdCmd)selected.DaliCmdNumber, dtrValue);
                        break;
                    case 1000:
                        _daliAnswer = AcceptanceTest.Comm.ConnectedComm?.WriteToControlBytes(busNo,
                            (ControlCmd)selected.DaliCmdNumber, controlBytes);
                        break;
                }
            }


            if (getAnswer)
            {
                switch (_daliAnswer.AnswerType)
                {
                    case DaliAnswerType.Answer_Null:
                        SafeSetText(textBox_DaliCommandsResponse, "Bus Error");
                        break;
                    case DaliAnswerType.Answer_Not_Received:
                        SafeSetText(textBox_DaliCommandsResponse, "No Answer");
                        break;
                    case DaliAnswerType.Answer_Received_Normal:
                        // Answer bytes are written as two-digit hex, each followed by two spaces:
                        // bytes 0x1A and 0x05 give "1A  05  ".
                        var strBuidler = "";
                        for (byte i = 0; i < _daliAnswer.AnswerData.Length; i++)
                        {
                            strBuidler = strBuidler + _daliAnswer.AnswerData[i].ToString("X2") + "  ";
                        }
                        
                        // The hex box is set before the status text. Each SafeSetText also copies
                        // both boxes into the running row, so after the second call the row holds
                        // "Answer OK ; (HEX)1A  05  ".
                        SafeSetText(textBox_DaliCommandsResponseHex, strBuidler);
                        SafeSetText(textBox_DaliCommandsResponse, "Answer OK ");
                        break;
                    case DaliAnswerType.Answer_Invalid_Frame:
                        SafeSetText(textBox_DaliCommandsResponse, "Invalid Frame Answer");
                        break;
                    default:
                        break;
                }
            }
            else
            {
                SafeSetText(textBox_DaliCommandsResponse, "No Answer Expected");
            }

           
           

        }
        
        private delegate void _SafeSetTextCall(string text);
        /// <summary>
        /// Sets a text block's text on the UI thread, which makes it usable from the timer thread.
        /// After each change it copies the answer boxes into the current run row through
        /// DataRowAnswerString.
        /// </summary>
        private void SafeSetText(TextBlock textBox, string text)
        {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                {
                    textBox.Text = text;
                    DataRowAnswerString();
                } ));
        }

        /// <summary>
        /// While a run is active, writes the response text into the Answer column of row _index,
        /// adding "; (HEX)" and the hex text when there is any. An index outside the table is
        /// ignored.
        /// </summary>
        private void DataRowAnswerString()
        {
            if (_isRunning )
            {
                if (_index >= 0 && _index < _cmdSequenceDataTable.Rows.Count)
                {
                    var selecedRow = _cmdSequenceDataTable.Rows[_index];
                    if (textBox_DaliCommandsResponseHex.Text != "")
                    {
                        selecedRow["Answer"] = (textBox_DaliCommandsResponse.Text + "; (HEX)" +
                                                textBox_DaliCommandsResponseHex.Text);

                    }
                    else
                    {
                        selecedRow["Answer"] =  (textBox_DaliCommandsResponse.Text);
                    }
                }
                

            }
        }
        
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread every 100 ms, so the
        /// controls are read through the dispatcher.
        /// </summary>
        private void timerRepeat_Tick(object sender, ElapsedEventArgs e)
        {
            DaliCommandSendingInfo();
            if (_sendingCmd == null) return;
            if (_sendingCmd.DaliCmdType == 21)
            {
                // The three byte boxes are read together in one dispatcher call, in the order
                // Byte2, Byte1, Byte0, which matches the Send button's argument order.
                byte[] begBytes = Dispatcher.Invoke(() => new[] { (byte)numericUpDown_Byte2.Value, (byte)numericUpDown_Byte1.Value, (byte)numericUpDown_Byte0.Value });
                DaliCommandSend(_busNo, _sendingCmd, _daliAddr, begBytes[0], begBytes[1], begBytes[2]);
            }
            else
            {
                DaliCommandSend(_busNo, _sendingCmd, _daliAddr, _dtrValue);
            }
        }

        
        private void button_CmdAddToSequence_Click(object sender, RoutedEventArgs e)
        {
            AddFrame();
        }
        
        /// <summary>
        /// Inserts a sequence row built from the current controls. The row holds the address and
        /// instance as short text, the command object, the value as text in the form
        /// SingleStepSendCommand parses back, the delay and an empty answer.
        /// </summary>
        private void AddFrame()
        {
            string addr = "";
            string instance = "";
            var command = (DaliCmdT) comboBox_DaliCmds.SelectedItem;
            if (command == null) return;
            var value = "";
            // The new row goes just below the selected one. With rows present but none selected,
            // SelectedIndex is -1, so the row goes to the top (index 0).
            if (dataGridView_CmdSequence.Items.Count != 0)
            {
                _rowIndex = (int) dataGridView_CmdSequence.SelectedIndex + 1;
                
            }
            else
            {
                _rowIndex = 0;
            }

            // Address text is "BC", "G" plus the group number, or "A" plus the short address.
            // SingleStepSendCommand turns these back into 254, the group OR 0x80, or the plain
            // digits.
            if (radioButton_DaliAddrBroadcast.IsChecked.GetValueOrDefault())
            {
                addr = "BC";
            }
            else if (radioButton_DaliAddrGroup.IsChecked.GetValueOrDefault())
            {
                addr = "G" + numericUpDown_DaliGroup.Value;
            }
            else if (radioButton_DaliShortAddress.IsChecked.GetValueOrDefault())
            {
                addr = "A" + numericUpDown_DaliAddr.Value;
            }


            // The instance text is only for display. It is filled when the command selection
            // enabled the instance group.
            if (groupBox_DaliIns.IsEnabled)
            {
                if (radioButton_DaliInsBroadcast.IsChecked.GetValueOrDefault())
                {
                    instance = "Broadcast";
                }
                else if (radioButton_DaliInsNum.IsChecked.GetValueOrDefault())
                {
                    instance = "Num" + numericUpDown_DaliInsNum.Value;
                }
                else if (radioButton_DaliInsGroup.IsChecked.GetValueOrDefault())
                {
                    instance = "Group" + numericUpDown_DaliInsGroup.Value;
                }
                else if (radioButton_DaliInsType.IsChecked.GetValueOrDefault())
                {
                    instance = "Type" + numericUpDown_DaliInsType.Value;
                }
            }
            else
            {
                instance = "";    
            }



            // For instance commands Value holds the same number DaliCommandSendingInfo would
            // build. Example: Type selector 2 with data value 7 gives (7 << 8) | 194 = 1986.
            if (command.DaliCmdType >= 101 && command.DaliCmdType <= 109)
            {
                if (radioButton_DaliInsBroadcast.IsChecked.GetValueOrDefault())
                {
                    value = 255.ToString();
                }
                else if (radioButton_DaliInsNum.IsChecked.GetValueOrDefault())
                {
                    value = ((byte) numericUpDown_DaliInsNum.Value).ToString();
                }
                else if (radioButton_DaliInsGroup.IsChecked.GetValueOrDefault())
                {
                    value = (((byte) numericUpDown_DaliInsGroup.Value) | 0x80u).ToString();
                }
                else if (radioButton_DaliInsType.IsChecked.GetValueOrDefault())
                {
                    value = (((byte) numericUpDown_DaliInsType.Value) | 0xc0).ToString();
                }

                if (command.DaliNeedValue)
                {
                 
                    value = (((uint) ((byte)numericUpDown_DaliCmdDataValue.Value) << 8 )| int.Parse(value)).ToString();
                }
            }
            else if (command.DaliCmdType == 21)
            {
                // Type 21 stores its three bytes as "b2;b1;b0"; the semicolon is what tells
                // SingleStepSendCommand to split the value.
                value = numericUpDown_Byte2.Value + ";" + numericUpDown_Byte1.Value + ";" + numericUpDown_Byte0.Value;
            }
            else
            {
                if (command.DaliNeedValue)
                {
                    value = ((int) numericUpDown_DaliCmdDataValue.Value).ToString();   
                }
                else
                {
                    value = "0";
                }
            }

           


            var rows = _cmdSequenceDataTable.NewRow();
            rows["Addr"] = addr;
            rows["Instance"] = instance;
            rows["Command"] = command;
            rows["Value"] = value;
            rows["Delay"] = numericUpDown_CmdDelayTime.Value;
            rows["Answer"] = "";
            // Inserting at _rowIndex and then selecting the row makes the next add go below this
            // one, so rows keep the order in which they were added.
            _cmdSequenceDataTable.Rows.InsertAt(rows, _rowIndex);
            dataGridView_CmdSequence.SelectedIndex = _rowIndex;

        }

        private void button_CmdStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before StartCmd so that answers of this run are written back into the table.
                _isRunning = true;
                // Start stays disabled until the run has ended (StartCmd). The Stop button is
                // enabled only for infinite loops. A single run ends on its own.
                button_CmdStart.IsEnabled = false;
                if (checkBox_CmdInfiniteLoop.IsChecked.GetValueOrDefault())
                {
                    button_CmdStop.IsEnabled = true;
                }
                StartCmd();

            }
            catch (Exception exception)
            {
                // Any error raised while the run starts is shown in a message box.
                MessageBox.Show(exception.ToString());

            }

        }

        private  void button_CmdStop_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag stops answer write-back at once, but an infinite loop still
            // finishes its current pass before ending.
            _isRunning = false;
            button_CmdStop.IsEnabled = false;
           
        }

        /// <summary>
        /// Selects the row the run will send next, wrapping to the first row after the last.
        /// Example: with 4 rows, after row 3 _index becomes 4 and row 0 is selected.
        /// </summary>
        private void SelectNextCmd()
        {
            if ( _index == dataGridView_CmdSequence.Items.Count )
                dataGridView_CmdSequence.SelectedIndex = 0;
            else dataGridView_CmdSequence.SelectedIndex = _index;
        }

        /// <summary>
        /// Replays the table from the selected row, or from row 0 if none is selected, sending each
        /// row and then awaiting that row's delay. It runs on the UI thread, and each await resumes
        /// there.
        /// </summary>
        private async void StartCmd()
        {
            if (dataGridView_CmdSequence.SelectedIndex < 0 )
            {
                dataGridView_CmdSequence.SelectedIndex = 0;
            }
            _index = (int) dataGridView_CmdSequence.SelectedIndex;

            if (checkBox_CmdInfiniteLoop.IsChecked.GetValueOrDefault())
            {
                // _isRunning is checked only after a full pass over the rows; with no rows there
                // is no pass, and no loop.
                while (_isRunning && _cmdSequenceDataTable.Rows.Count > 0)
                {
                    // _index moves in step with i, so during each send _index names the row whose
                    // Answer the reply fills.
                    for (var i = _index; i < _cmdSequenceDataTable.Rows.Count; i++)
                    {
                        SingleStepSendCommand(i);
                        // The delay is awaited, so the UI thread stays free between rows.
                        await System.Threading.Tasks.Task.Delay(_delayTime);
                        _index++;
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            SelectNextCmd();
                        } ));
                    }

                     
                    // Later passes start from the first row rather than from the row the run
                    // started on.
                    _index = 0;
                }

            }
            else
            {
                // The single pass does not move the grid selection, so the selected row stays
                // where the run started.
                for (var i = _index; i < _cmdSequenceDataTable.Rows.Count; i++)
                {
                    SingleStepSendCommand(i);
                    await System.Threading.Tasks.Task.Delay(_delayTime);
                    _index++;
                     

                }
                // The run has ended, so later sends no longer write into its rows.
                _isRunning = false;

            }
            // A loop stopped with Stop ends after its pass; only then can a new run start.
            button_CmdStart.IsEnabled = true;

        }

        
        /// <summary>
        /// Sends the selected row once (row 0 if none) and moves the selection to the next row,
        /// wrapping to the first. Unless a run is active, _isRunning is false, so the answer
        /// appears in the answer boxes but is not written into the table.
        /// </summary>
        private void button_CmdSingleStep_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataGridView_CmdSequence.Items.Count < 1)
                {
                    return;
                }

                if (dataGridView_CmdSequence.SelectedIndex < 0)
                {
                    dataGridView_CmdSequence.SelectedIndex = 0;
                }

                _index = (int) dataGridView_CmdSequence.SelectedIndex;
                SingleStepSendCommand(_index);
                if ((_index + 1) == dataGridView_CmdSequence.Items.Count )
                {
                    dataGridView_CmdSequence.SelectedIndex = 0;
                }
                else
                {
                    dataGridView_CmdSequence.SelectedIndex = _index+1;
                }

            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Turns one table row back into a send by reversing AddFrame's text forms, and sets
        /// _delayTime from the row for StartCmd to await.
        /// </summary>
        private void SingleStepSendCommand(int selectRowIdx)
        {
            
            var selecedRow = _cmdSequenceDataTable.Rows[selectRowIdx];
            byte addr = 0;
            if (selecedRow["Addr"].ToString() == "BC")
            {
                addr = 254;

            }
            else if (selecedRow["Addr"].ToString().Contains("G"))
            {
                // Group text such as "G5" keeps only its digits, giving 5 | 0x80 = 133.
                addr = (byte)( int.Parse(System.Text.RegularExpressions.Regex.Replace(selecedRow["Addr"].ToString(),"[^0-9]+","")) | 0x80);
            }
            else
            {
                // Short address text such as "A12" keeps only its digits and becomes 12.
                addr =  byte.Parse(System.Text.RegularExpressions.Regex.Replace(selecedRow["Addr"].ToString(),"[^0-9]+",""));  
            }
            _delayTime = (int) selecedRow["Delay"];
            // A value with semicolons is a type 21 row; its three parts go to the dtrValue, byte1
            // and byte0 slots in that order.
            if (selecedRow["Value"].ToString().Contains(";"))
            {
                var valueBytes = selecedRow["Value"].ToString().Split(';');
                DaliCommandSend(_busNo, (DaliCmdT)selecedRow["Command"], addr, byte.Parse(valueBytes[0]), byte.Parse(valueBytes[1]),
                    byte.Parse(valueBytes[2]));

            }
            else
            {
                uint valueResult;
                // A value that does not parse as uint is sent as 0xFF.
                var valueint = uint.TryParse(selecedRow["Value"].ToString(), out valueResult) ? (int) valueResult : 0xff;
                DaliCommandSend(_busNo, (DaliCmdT) selecedRow["Command"], addr, (uint)valueint);
            }
        }

        private void button_CmdOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenJsonFile();
        }

        private void button_CmdSave_Click(object sender, RoutedEventArgs e)
        {
            SaveAsJsonFile();
        }

        #region 打开json文件
        /// <summary>
        /// 打开json文件
        /// </summary>
        private void OpenJsonFile()
        {

            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "json Files|*.json";
            fileDialog.Title = "Select a json File";
            fileDialog.CheckFileExists = true;
            // The current rows are cleared only after a file is chosen and read; cancelling the
            // dialog leaves the sequence as it is.
            if (fileDialog.ShowDialog().GetValueOrDefault())
            {
                Stream stream = fileDialog.OpenFile();
                // The file is read as UTF-8, the encoding SaveAsJsonFile writes.
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                string content = sr.ReadToEnd();
                sr.Close();
                _cmdSequenceDataTable.Rows.Clear();
                JsonToDataTable(content);
            }


        }
        #endregion
        #region 保存json文件
        /// <summary>
        /// 保存json文件
        /// </summary>
        private void SaveAsJsonFile()
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "json Files|*.json";
            fileDialog.Title = "Save a json File";

            if (fileDialog.ShowDialog().GetValueOrDefault())
            {
                // Only IOException is caught. It is reported in a message box whose title comes
                // from the language dictionary.
                try
                {
                    Stream stream = fileDialog.OpenFile();
                    // Disposing the writer closes the file even when the write fails.
                    using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8))
                    {
                        sw.Write(DateTableToJson(_cmdSequenceDataTable));
                    }
                }
                catch (IOException ex)
                {
                    MessageBox.Show("Error during saving device info  " + ex.Message, LanguageSwitch.XmlLangDictionary.Get("LNG_DLG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }
        #endregion

        #region 将datatable转换为json字符串
        /// <summary>
        /// 将datatable转换为json字符串
        /// </summary>
        /// <param name="tb"></param>
        /// <returns></returns>
        private string DateTableToJson(DataTable tb)
        {
            // An empty table gives an empty string, so saving an empty sequence writes an empty
            // file, which JsonToDataTable loads as no rows.
            if (tb == null || tb.Rows.Count == 0)
            {
                return "";
            }
            // The output has the form
            // {"CmdSequenceTable":[{Addr:"A3",Instance:"",...,Answer:"",}]}. Column names are
            // unquoted and every value is quoted and followed by a comma; JsonToDataTable splits
            // on this shape.
            string jsonTableName = "CmdSequenceTable";
            StringBuilder jsonString = new StringBuilder();
            jsonString.Append("{");
            jsonString.Append("\"" + jsonTableName + "\":[");
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            for (int j = 0; j < tb.Columns.Count; j++)
            {
                // Column names are kept by position, so fields are written in table column order;
                // JsonToDataTable fills columns by the same position.
                ht.Add(j, tb.Columns[j].ColumnName.Trim());
            }
            for (int i = 0; i < tb.Rows.Count; i++)
            {
                if (i != 0)
                {
                    jsonString.Append(",");
                }
                jsonString.Append("{");
                for (int j = 0; j < tb.Columns.Count; j++)
                {
                    // Commas and colons in a value become full-width "，" and "：" so that splitting
                    // on ',' and ':' when loading does not cut the value; JsonToDataTable turns
                    // them back. Line breaks become "<br />", and the Command cell is written
                    // through DaliCmdT's ToString.
                    jsonString.Append(ht[j] + ":\"" + tb.Rows[i][j].ToString().Replace(",", "，").Replace(":", "：").Replace("\r\n", "<br />") + "\",");
                }
                jsonString.Append("}");
            }
            jsonString.Append("]}");
            return jsonString.ToString();
        }
        #endregion
        #region 将json字符串转换为datatable
        /// <summary>
        /// 将json字符串转换为datatable
        /// </summary>
        /// <param name="strJson"></param>
        private void JsonToDataTable(string strJson)
        {
            //取出表名
            Regex rg = new Regex(@"(?<={)[^:]+(?=:\[)", RegexOptions.IgnoreCase);
            string strName = rg.Match(strJson).Value;
            //去除表名
            strJson = strJson.Substring(strJson.IndexOf("[") + 1);
            // Only the text between the first '[' and the next ']' is kept; without a ']' nothing
            // is loaded.
            if (strJson.IndexOf("]") < 0) return;
            strJson = strJson.Substring(0, strJson.IndexOf("]"));

            //获取数据
            rg = new Regex(@"(?<={)[^}]+(?=})");
            // Each {...} block inside that text is one row.
            MatchCollection mc = rg.Matches(strJson);
            for (int i = 0; i < mc.Count; i++)
            {
                string strRow = mc[i].Value;
                string[] strRows = strRow.Split(',');
                // Pieces equal to the last one are removed; the last piece is the empty text after
                // the final trailing comma.
                strRows = strRows.Where(w => w != strRows.Last()).ToArray();
                // ReSharper disable once UseObjectOrCollectionInitializer
                DataRow dr = _cmdSequenceDataTable.NewRow();
                // Fields other than Command are stored by position j, so they must appear in
                // column order. Each value is the text after the first ':', trimmed, with
                // full-width separators restored and quotes removed.
                for (int j = 0; j < strRows.Length; j++)
                {
                    if (strRows[j].Contains("Command"))
                    {
                        // The command is matched on its name, blanks around it aside, after the
                        // separators are restored. If no name matches, the row's Command stays
                        // DBNull. The combo box text is left showing the last name that was read.
                        comboBox_DaliCmds.Text = strRows[j].Split(':')[1].Trim().Replace("，", ",").Replace("：", ":").Replace("\"", "");
                        foreach (DaliCmdT daliCmd in _listDaliCmdSource)
                        {
                            if (daliCmd.DaliCmdName.Trim() == comboBox_DaliCmds.Text.Trim())
                            {
                                dr["Command"] = daliCmd;
                                break;
                            }
                        }
                    }

                    else
                    {
                        dr[j] = strRows[j].Split(':')[1].Trim().Replace("，", ",").Replace("：", ":").Replace("\"", "");
                    }
                }
                _cmdSequenceDataTable.Rows.Add(dr);
                // AcceptChanges marks the loaded row as unchanged.
                _cmdSequenceDataTable.AcceptChanges();
            }


        }
        #endregion

        private void DataGridView_CmdSequence_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left press on a row starts a drag, and a press outside any row does nothing. The
            // source index is the grid selection at this moment. Capturing the mouse on the row
            // keeps move and release events arriving during the drag.
            var row = UIHelpers.TryFindFromPoint<DataGridRow>(sender as UIElement, e.GetPosition(dataGridView_CmdSequence));
            if (row == null) return;
            IsDragging = true;
            indexOfItemUnderMouseToDrag = dataGridView_CmdSequence.SelectedIndex;
            row.CaptureMouse();            


        }
        
        private void DataGridView_CmdSequence_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsDragging || indexOfItemUnderMouseToDrag < 0) 
                return;
            // The target is the row that the mouse-move handler last selected under the pointer.
            indexOfItemUnderMouseToDrop = dataGridView_CmdSequence.SelectedIndex;

            // The row's values are copied into a new row before the old one is removed.
            var newSwapIndex = _cmdSequenceDataTable.NewRow();
            newSwapIndex.ItemArray = _cmdSequenceDataTable.Rows[indexOfItemUnderMouseToDrag].ItemArray;
            _cmdSequenceDataTable.Rows.RemoveAt(indexOfItemUnderMouseToDrag);
            // Removing the source shifts later rows up by one, so a downward target is reduced by
            // one. Example: dragging row 1 onto row 4 removes row 1 and inserts at 3, just before
            // the old row 4. An upward drag lands the same way: row 4 onto row 1 inserts at 1,
            // before the old row 1.
            if (indexOfItemUnderMouseToDrag < indexOfItemUnderMouseToDrop)
                indexOfItemUnderMouseToDrop--;
            _cmdSequenceDataTable.Rows.InsertAt(newSwapIndex, indexOfItemUnderMouseToDrop);

            ResetDragDrop();
            
            var row = UIHelpers.TryFindFromPoint<DataGridRow>(sender as UIElement, e.GetPosition(dataGridView_CmdSequence));
            if (row != null)                     
                row.ReleaseMouseCapture();

        }

        /// <summary>
        /// Ends the drag and hides the popup. The source index stays set, and the IsDragging check
        /// gates the handlers.
        /// </summary>
        void ResetDragDrop()
        {
            IsDragging = false;
            popup1.IsOpen = false;
        }
        
        private void dataGridView_CommandSequence_MouseMove(object sender, MouseEventArgs e)
        {
            // popup1 is a popup window, here acts like a cursor, which follows the mouse while dragging
            if (indexOfItemUnderMouseToDrag < 0)
                return;
           
            if (!IsDragging || e.LeftButton != MouseButtonState.Pressed)
                return;

            if (!popup1.IsOpen)
            {
                popup1.IsOpen = true;
            }

            var popupSize = new Size(popup1.ActualWidth, popup1.ActualHeight);
            // The popup is placed at the pointer position relative to this control, with its
            // current size.
            popup1.PlacementRectangle = new Rect(e.GetPosition(this), popupSize);

            // Find row and select it
            var pointToWindow = e.GetPosition(dataGridView_CmdSequence);
            // Selecting the row under the pointer marks the drop target that the release handler
            // reads.
            var row = UIHelpers.TryFindFromPoint<DataGridRow>(dataGridView_CmdSequence, pointToWindow); 
            if (row != null)
                dataGridView_CmdSequence.SelectedItem = row.Item;
        }


        private void dataGridView_CmdSequence_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Without a selected row the context menu is not opened.
            if ( dataGridView_CmdSequence.SelectedItem == null)
            {
                e.Handled = true;
            }            
        }

        private void ToolStripMenuItem_Delete_Click(object sender, RoutedEventArgs e)
        {
            // After the removal the previous row is selected; when the first row (index 0) is
            // deleted, the selection is left to the grid.
            var idx = dataGridView_CmdSequence.SelectedIndex;
            _cmdSequenceDataTable.Rows.RemoveAt(idx);
            if ( idx < 1) return ;
            dataGridView_CmdSequence.SelectedIndex = idx - 1;
        }

        private void ToolStripMenuItem_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            _cmdSequenceDataTable.Rows.Clear();
        }

        private void checkBox_DaliRepeat_Checked(object sender, RoutedEventArgs e)
        {
            // When this handler runs, a running repeat stops; it restarts only on the next Send
            // click with Repeat checked.
            if (_timerRepeat.Enabled )
            {
                _timerRepeat.Stop();
            }
        }

        private void ComboBoxChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The channel combo's index is the bus number for every later send.
            _busNo = (byte) ComboBoxChannel.SelectedIndex;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }
}
}

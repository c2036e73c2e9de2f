/*
 * A window that drives one colour-capable lighting device, addressed by a bus number and a short
 * address. Cr_SetCurrentAddr must be called with a device to load its bus, address and feature
 * bits. It then enables the colour-temperature and RGBWAF panels to match those bits and starts an
 * asynchronous read of the actual level. The scrollbars, text boxes and colour picker copy values
 * between each other. The set buttons send the levels through ConnectedComm on a worker thread
 * after StartQuiescent, and the group box stays disabled until the commands finish. Closing the
 * window calls StopQuiescent on the same bus.
 */
using static AcceptanceTest.Comm;
using MireNia.ViewModel;
using MahApps.Metro.Controls;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DaliClient = System.IO.DaliClient;

namespace MireNia.View
{
    /// <summary>
    /// colorfulLightControl.xaml 的交互逻辑
    /// </summary>
    public partial class ColorfulLightControl : Window
    {


        /// <summary>
        /// Holds the last answer from Cr_ReadActLev; each read replaces it, and it becomes null
        /// when ConnectedComm is null.
        /// </summary>
        private DaliClient.DaliAnswer answer = new DaliClient.DaliAnswer();
        private bool _isUpdate = false;
        private string deviceName = "";

        private byte _busNo = 0;
        /// <summary>
        /// 0xff marks that no device is selected, and Cr_ClearDeviceList puts this value back.
        /// </summary>
        private byte _daliCrCurrentAddr = 0xff;
        /// <summary>
        /// Feature bits: bit 1 (0x2) enables the TC panel and bits 5–7 give the colour channel
        /// count, so the default 0x20 means one channel and no TC.
        /// </summary>
        private int _feature = 0x20;
        /// <summary>
        /// Numerator for converting kelvin to mirek: Button_TCSet_Click divides it by the kelvin
        /// value, so 4000 K gives 250.
        /// </summary>
        private readonly int _mirek = 1000000; //公式 TC=1000000 / Mirek

        /// <summary>
        /// Both lists are filled in R, G, B, W order, so index i names the same channel in each;
        /// Cr_GenerateDeviceInfo uses indexes 0–3.
        /// </summary>
        private List<ScrollBar> mCrVsList = new System.Collections.Generic.List<ScrollBar>();
        private List<TextBlock> mCrTxList = new System.Collections.Generic.List<TextBlock>();
        /// <summary>
        /// Channel count read from feature bits 5–7, so 0–7; a value above 3 makes the RGBWAF
        /// button also send the W level.
        /// </summary>
        private byte rgbChNum = 3;
        public ColorfulLightControl()
        {
            InitializeComponent();
            // Cr_GenerateList reads the named controls, so it must run after InitializeComponent.
            Cr_GenerateList();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Topmost = false;
            // deviceName is filled by Cr_SetCurrentAddr, so the title shows it only if that call
            // came before the window loaded.
            Title += "  " + deviceName;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Ends the quiescent state that the set buttons start on _busNo.
            ContentVm.StopQuiescent(_busNo);
        }


        /// <summary>
        /// True when bit number place of var is set; for example var 0x22 with place 1 gives true.
        /// </summary>
        bool ValBit(byte var, byte place)
        {
            return (var & (byte)(1 << place)) > 0 ? true : false;
        }

        /// <summary>
        /// A null device leaves all earlier state in place. Cr_ReadActLev is async void and is not
        /// awaited, so this method returns before the level answer arrives.
        /// </summary>
        public void Cr_SetCurrentAddr(DaliDevice daliDevice)
        {
            _isUpdate = true;

            if (daliDevice != null)
            {
                deviceName = daliDevice.DisplayName;
                // The short address is cast to a byte, which also serves as the command address in
                // the set buttons.
                _daliCrCurrentAddr = (byte)daliDevice.short_address;
                _busNo = daliDevice.belongto_ch;
                _feature = daliDevice.feature;
                Cr_GenerateDeviceInfo(_daliCrCurrentAddr);
                Cr_ReadActLev(_busNo, _daliCrCurrentAddr);
            }
            _isUpdate = false;
        }

        private void Cr_ClearDeviceInfo()
        {
            textBox_CrStatus.Text = "";
        }

        private void Cr_ClearDeviceList()
        {
            _daliCrCurrentAddr = 0xff;
            Cr_ClearDeviceInfo();
        }

        /// <summary>
        /// The fixed R, G, B, W order here is what the channel loop in Cr_GenerateDeviceInfo relies
        /// on.
        /// </summary>
        private void Cr_GenerateList()
        {
            mCrVsList.Add(customScrollbarR);
            mCrVsList.Add(customScrollbarG);
            mCrVsList.Add(customScrollbarB);
            mCrVsList.Add(customScrollbarW);

            mCrTxList.Add(textBox_CrLevR);
            mCrTxList.Add(textBox_CrLevG);
            mCrTxList.Add(textBox_CrLevB);
            mCrTxList.Add(textBox_CrLevW);
        }

        private void Cr_GenerateDeviceInfo(byte addrIdx)
        {
            Cr_ClearDeviceInfo();
            groupBox_CrColorSetRGBWAF.IsEnabled = false;
            groupBox_CrColorSetTC.IsEnabled = false;
            groupBox_CrColorSet.Header = "";
            // Shows the current DAPC scrollbar position as a whole percent, the same format the
            // scroll handler uses.
            label_CrDACP.Text = ((int)hScrollBar_CrDACP.Value).ToString("d") + "%";

            // Bit 1 of the feature field; when it is clear the TC panel stays disabled.
            if ((_feature & 0x2) != 0)  //色温
            {
                groupBox_CrColorSet.Header += "TC Capable;   ";
                groupBox_CrColorSetTC.IsEnabled = true;

                if (customScrollbarTC != null)
                {
                    textBox_CrLevTC.Value = customScrollbarTC.Value;
                }
            }
            else
            {
                groupBox_CrColorSet.Header += "TC Not Capable;   ";
            }



            // Example: feature 0x62 gives (0x62 & 0xE0) >> 5 = 3, so R, G and B are enabled and W
            // is disabled; 0x2 is also set, so TC is enabled as well.
            if ((_feature & (0x07 << 5)) != 0)
            {
                // tmpVal never changes from 0, so each enabled channel is reset to 0 and its text
                // to "0".
                int tmpVal = 0;
                rgbChNum = (byte)((_feature & (0x07 << 5)) >> 5);

                // The loop stops at 4 because each list holds four controls; a channel count of
                // 5–7 simply enables all four.
                for (byte i = 0; i < 4; i++)
                {
                    mCrVsList[i].IsEnabled = false;
                    if (i < rgbChNum)
                    {
                        mCrVsList[i].IsEnabled = true;

                        if (tmpVal == 0xFF)
                        {
                            tmpVal = 0;
                        }
                        mCrVsList[i].Value = tmpVal;
                        mCrTxList[i].Text = tmpVal.ToString();
                    }
                }

                if (rgbChNum > 0)
                {
                    // The picker shows only R, G and B; setting it raises SelectedColorChanged,
                    // which writes the clamped values back to the scrollbars.
                    colorPicker_RGBW.SelectedColor = Color.FromRgb((byte)customScrollbarR.Value, (byte)customScrollbarG.Value, (byte)customScrollbarB.Value);
                }

                groupBox_CrColorSet.Header += "RGBWAF Capable";
                groupBox_CrColorSet.Header += "   ";
                groupBox_CrColorSet.Header += "Channel Num:";
                groupBox_CrColorSet.Header += rgbChNum.ToString();
                groupBox_CrColorSetRGBWAF.IsEnabled = true;
            }
            else
            {
                groupBox_CrColorSet.Header += "RGBWAF Not Capable";
            }
        }


        public async void Cr_ReadActLev(byte _busNo, byte addrIdx)
        {
            // The query runs off the UI thread; the box is filled after the await, back on the UI
            // thread. With no answer it stays empty.
            answer = await Task.Run(() =>
            {
                // The query time is extended on the same bus before the level query is sent.
                ConnectedComm?.WriteToControl(_busNo, DaliClient.ControlCmd.ExtendDalIQueryTime, 0);
                return ConnectedComm?.WriteToCGStandard(_busNo, (DaliClient.CGAddr)addrIdx, DaliClient.CGStdCmd.QueryActualLevel);
            });
            if (answer?.AnswerType == DaliClient.DaliAnswerType.Answer_Received_Normal)
            {
                // The first answer byte is shown as a plain decimal number.
                textBox_CrStatus.Text = "Actual Level:  " + answer.AnswerData[0].ToString() + "  (0-254)";
            }
        }

        private void ColorPicker_RGBW_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            byte bLevelR = colorPicker_RGBW.SelectedColor.Value.R;
            byte bLevelG = colorPicker_RGBW.SelectedColor.Value.G;
            byte bLevelB = colorPicker_RGBW.SelectedColor.Value.B;

            // A channel at 0xff is lowered to 0xfe, so the scrollbars never hold 255; picking pure
            // white gives 254, 254, 254.
            if (bLevelR == 0xff)
            {
                bLevelR = 0xfe;
            }
            if (bLevelG == 0xff)
            {
                bLevelG = 0xfe;
            }
            if (bLevelB == 0xff)
            {
                bLevelB = 0xfe;
            }

            customScrollbarR.Value = bLevelR;
            customScrollbarG.Value = bLevelG;
            customScrollbarB.Value = bLevelB;

            textBox_CrLevR.Text = ((int)customScrollbarR.Value).ToString();
            textBox_CrLevG.Text = ((int)customScrollbarG.Value).ToString();
            textBox_CrLevB.Text = ((int)customScrollbarB.Value).ToString();
        }

        private async void Button_RGBWAFSet_Click(object sender, EventArgs e)
        {
            // R, G and B fill the low three bytes and the top byte is 0; on a little-endian
            // machine, R=10, G=20, B=30 gives 0x001E140A.
            byte[] bytesRGB = {(byte)customScrollbarR.Value , (byte)customScrollbarG.Value , (byte)customScrollbarB.Value , 0 };
            UInt32 dtrValueRGB = (UInt32)BitConverter.ToUInt32(bytesRGB, 0);

            // The group box stays disabled until the worker finishes, so the buttons cannot be
            // pressed again mid-sequence.
            groupBox_CrColorSet.IsEnabled = false;

            // Only W is packed into the low byte; the other bytes stay 0.
            byte[] bytesWAF = { (byte)customScrollbarW.Value , 0, 0, 0  };
            UInt32 dtrValueWAF = (UInt32)BitConverter.ToUInt32(bytesWAF, 0);

            await Task.Run(() =>
            {
                // Quiescent mode is started before the commands; Window_Closing ends it.
                ContentVm.StartQuiescent(_busNo);
                ConnectedComm.WriteToControl(_busNo, DaliClient.ControlCmd.ExtendDalIQueryTime, 0);
                ConnectedComm.WriteToCGColorLight(_busNo, (DaliClient.CGAddr)_daliCrCurrentAddr, DaliClient.cg_cr_cmd.Set_RGB_Level, dtrValueRGB);

                // The W level is sent only when the device reports more than three channels.
                if (rgbChNum > 3)
                {
                    ConnectedComm.WriteToCGColorLight(_busNo, (DaliClient.CGAddr)_daliCrCurrentAddr, DaliClient.cg_cr_cmd.Set_WAF_Level, dtrValueWAF);
                }
                // Activate is sent last, after the levels have been written.
                ConnectedComm.WriteToCGColorLight(_busNo, (DaliClient.CGAddr)_daliCrCurrentAddr, DaliClient.cg_cr_cmd.Activate, 0);
            }
           );
            groupBox_CrColorSet.IsEnabled = true;
        }

        private async void Button_TCSet_Click(object sender, EventArgs e)
        {
            groupBox_CrColorSet.IsEnabled = false;

            // The value is read on the UI thread before Task.Run, because the worker thread cannot
            // touch controls.
            double tcValue = customScrollbarTC.Value;

            await Task.Run(() =>
            {
                ContentVm.StartQuiescent(_busNo);
                ConnectedComm.WriteToControl(_busNo, DaliClient.ControlCmd.ExtendDalIQueryTime, 0);
                // Converts kelvin to mirek by integer truncation; for example 2700 K gives 370.37,
                // which is sent as 370.
                ConnectedComm.WriteToCGColorLight(_busNo, (DaliClient.CGAddr)_daliCrCurrentAddr, DaliClient.cg_cr_cmd.Set_Temp_TC, (uint)(_mirek / tcValue));
                ConnectedComm.WriteToCGColorLight(_busNo, (DaliClient.CGAddr)_daliCrCurrentAddr, DaliClient.cg_cr_cmd.Activate, 0);
            }
            );
            groupBox_CrColorSet.IsEnabled = true;
        }

        private void hScrollBar_CrDACP_Scroll(object sender, ScrollEventArgs e)
        {
            label_CrDACP.Text = ((int)hScrollBar_CrDACP.Value).ToString("d") + "%";
        }

        private void Button_CrDACPSet_Click(object sender, EventArgs e)
        {
            // Sent directly on the UI thread without StartQuiescent. The percent is used as an
            // index into PercentToDapc, so the scrollbar range must fit that table.
            ConnectedComm.WriteToCGStandard(_busNo, (DaliClient.CGAddr)_daliCrCurrentAddr, DaliClient.CGStdCmd.ArcPower, DaliClient.DaliCmd.PercentToDapc[(int)hScrollBar_CrDACP.Value]);
        }

        private void customScrollbarR_Scroll(object sender, EventArgs e)
        {
            textBox_CrLevR.Text = ((int)customScrollbarR.Value).ToString();
            // Each of the R, G and B handlers rebuilds the picker colour from all three
            // scrollbars. This feeds back into SelectedColorChanged, which lowers any 255 to 254.
            colorPicker_RGBW.SelectedColor = Color.FromRgb((byte)customScrollbarR.Value, (byte)customScrollbarG.Value, (byte)customScrollbarB.Value);
        }

        private void customScrollbarB_Scroll(object sender, EventArgs e)
        {
            textBox_CrLevB.Text = ((int)customScrollbarB.Value).ToString();
            colorPicker_RGBW.SelectedColor = Color.FromRgb((byte)customScrollbarR.Value, (byte)customScrollbarG.Value, (byte)customScrollbarB.Value);
        }

        private void customScrollbarG_Scroll(object sender, EventArgs e)
        {
            textBox_CrLevG.Text = ((int)customScrollbarG.Value).ToString();
            colorPicker_RGBW.SelectedColor = Color.FromRgb((byte)customScrollbarR.Value, (byte)customScrollbarG.Value, (byte)customScrollbarB.Value);
        }

        private void customScrollbarW_Scroll(object sender, EventArgs e)
        {
            // W is not part of the picker colour, so only its text is updated.
            textBox_CrLevW.Text = ((int)customScrollbarW.Value).ToString();
        }

        private void customScrollbarTC_Scroll(object sender, EventArgs e)
        {
            // The scrollbar value is truncated to a whole kelvin number before it is shown.
            textBox_CrLevTC.Value = (int)customScrollbarTC.Value;
        }

        private void TextBox_CrLevTC_LostFocus(object sender, RoutedEventArgs e)
        {
            int colorTemper;
            // Text that is not a number is ignored, and the scrollbar keeps its value.
            if (int.TryParse(textBox_CrLevTC.Value?.ToString(), out colorTemper))
            {
                customScrollbarTC.Value = colorTemper;
            }
        }

        private void customScrollbarTC_ValueChanged(object sender, EventArgs e)
        {
        }

        private void customScrollbarTC_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The arrow keys step the temperature by 50, and marking the event handled stops the
            // scrollbar's own small step.
            switch (e.Key)
            {
                case Key.Up:
                    customScrollbarTC.Value += 50;
                    e.Handled = true;
                    break;

                case Key.Down:
                    customScrollbarTC.Value -= 50;
                    e.Handled = true;
                    break;
            }
        }

        private void textBox_CrLevTC_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter applies the typed value the same way leaving the box does.
                case Key.Enter:
                    int colorTemper;
                    if (int.TryParse(textBox_CrLevTC.Value?.ToString(), out colorTemper))
                    {
                        customScrollbarTC.Value = colorTemper;
                    }
                    e.Handled = true;
                    break;
            }
        }

        private void colorPicker_RGBW_DropDownClosed(object sender, EventArgs e)
        {

            byte bLevelR = colorPicker_RGBW.SelectedColor.Value.R;
            byte bLevelG = colorPicker_RGBW.SelectedColor.Value.G;
            byte bLevelB = colorPicker_RGBW.SelectedColor.Value.B;

            // Applies the same lowering of 0xff to 0xfe as SelectedColorChanged, this time when
            // the drop-down closes.
            if (bLevelR == 0xff)
            {
                bLevelR = 0xfe;
            }
            if (bLevelG == 0xff)
            {
                bLevelG = 0xfe;
            }
            if (bLevelB == 0xff)
            {
                bLevelB = 0xfe;
            }

            customScrollbarR.Value = bLevelR;
            customScrollbarG.Value = bLevelG;
            customScrollbarB.Value = bLevelB;

            textBox_CrLevR.Text = ((int)customScrollbarR.Value).ToString();
            textBox_CrLevG.Text = ((int)customScrollbarG.Value).ToString();
            textBox_CrLevB.Text = ((int)customScrollbarB.Value).ToString();
        }
    }
}

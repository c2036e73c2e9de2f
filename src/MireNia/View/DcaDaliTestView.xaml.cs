/*
 * Code-behind for a DALI test panel that sends lamp level, colour temperature, RGB and identify
 * (flash) commands to a bus and address picked in the UI, through `Comm.ConnectedComm`. The
 * address controls and the channel combo box write the static `CommandDaliAddr` and
 * `CommandBusNo`, which every send reads at the moment it runs. Flashing runs as a background loop
 * that sends a command about once per second. `SwitchIdentify` restarts that loop and a
 * three-minute timeout whenever the address changes. `StopAllIdentify` cancels both, turns the
 * lamp off and ends quiescent mode.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MireNia.ViewModel;
using MahApps.Metro.Controls;
using AcceptanceTest;
using System.IO.DaliClient;
using Microsoft.Win32;
using System.Threading;

namespace MireNia.View
{
    /// <summary>
    ///     Interaktionslogik für DcaDaliTestView.xaml
    /// </summary>
    public partial class DcaDaliTestView : UserControl
    {
        /// <summary>
        /// Set while the constructor runs, so address handlers fired by `InitializeComponent` or by
        /// the initial radio check do no work.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Dividend for turning kelvin into mirek, e.g. 1000000 / 6500 = 153 by integer division.
        /// </summary>
        private readonly int _mirek = 1000000;

        /// <summary>
        /// Alternates each identify pass, so the lamp goes off on one pass and to max level on the
        /// next.
        /// </summary>
        private bool identifyOnOff;
        private int cdIndex = 0;
        private int emIndex = 0;

        /// <summary>
        /// These are static and shared by every instance; the constructor resets them, so creating
        /// a new view changes the target for any other view too.
        /// </summary>
        public static byte CommandDaliAddr = 254;
        public static byte CommandBusNo = 0;
        public static bool CommandIdentifyStart = false;
        public static CancellationTokenSource IdentifyCancellationTokenSource;
        public static CancellationTokenSource IdentifyTimeoutTimer;

        private readonly object _lockObject = new object();

        /// <summary>
        /// Address the running identify loop targets; -1 means no flashing is active.
        /// </summary>
        private int currentIdentifyAddr = -1;

        public DcaDaliTestView()
        {
            isLoading = true;
            InitializeComponent();
            CommandIdentifyStart = false;
            CommandDaliAddr = 254;
            CommandBusNo = 0;
            isLoading = false;
            radioButton_Broadcast.IsChecked = true;
        }

        #region Event Handler

        #region Test

        private void ButtonDaliTest_Click(object sender, RoutedEventArgs e)
        {
            Comm.ConnectedComm?.WriteToCGStandard(CommandBusNo, (CGAddr)CommandDaliAddr, CGStdCmd.ArcPower, 254);
        }
        private void ButtonDaliTestStop_Click(object sender, RoutedEventArgs e)
        {
            Comm.ConnectedComm?.WriteToCGStandard(CommandBusNo, (CGAddr)CommandDaliAddr, CGStdCmd.ArcPower, 0);
        }

        private void ButtonSetBrightness_Click(object sender, RoutedEventArgs e)
        {
            // An empty box falls back to 100, and the value is used directly as an index into
            // `PercentToDACP`.
            int brightness = (int)(IntegerUpDownBrighsness.Value ?? 100);
            Comm.ConnectedComm?.WriteToCGStandard(CommandBusNo, (CGAddr)CommandDaliAddr, CGStdCmd.ArcPower, AcceptanceBase.PercentToDACP[brightness]);
        }

        private async void ButtonSetTC_Click(object sender, RoutedEventArgs e)
        {
            // Disabled until the background send finishes, so clicks cannot start overlapping
            // quiescent sequences on the bus.
            ButtonSetTC.IsEnabled = false;

            int temperature = (int)(IntegerUpDownTc.Value ?? 6500);

            await Task.Run(() =>
            {
                ContentVm.StartQuiescent(DcaDaliTestView.CommandBusNo);
                Comm.ConnectedComm?.WriteToControl(DcaDaliTestView.CommandBusNo, ControlCmd.ExtendDalIQueryTime, 0);

                // The UI value in kelvin is sent as mirek, for example 6500 K becomes 153.
                Comm.ConnectedComm?.WriteToCGColorLight(DcaDaliTestView.CommandBusNo, (CGAddr)DcaDaliTestView.CommandDaliAddr, cg_cr_cmd.Set_Temp_TC, (uint)(_mirek / temperature));
                Comm.ConnectedComm?.WriteToCGColorLight(DcaDaliTestView.CommandBusNo, (CGAddr)DcaDaliTestView.CommandDaliAddr, cg_cr_cmd.Activate, 0);

                ContentVm.StopQuiescent(DcaDaliTestView.CommandBusNo);
            });
            ButtonSetTC.IsEnabled = true;
        }

        private async void ButtonSetRgb_Click(object sender, RoutedEventArgs e)
        {
            ButtonSetRgb.IsEnabled = false;

            byte r = ColorCanvasRgb.SelectedColor.Value.R;
            byte g = ColorCanvasRgb.SelectedColor.Value.G;
            byte b = ColorCanvasRgb.SelectedColor.Value.B;
            // Each channel is capped at 254, so a channel value of 255 is never sent.
            if (r == 255) r = 254;
            if (g == 255) g = 254;
            if (b == 255) b = 254;
            byte[] bytesRGB = { r, g, b, 0 };
            // The bytes are packed as R in the lowest byte, then G, then B, with the top byte zero
            // on a little-endian machine; for example R=10, G=20, B=30 gives 0x001E140A.
            uint dtrValueRGB = BitConverter.ToUInt32(bytesRGB, 0);

            await Task.Run(() =>
            {
                ContentVm.StartQuiescent(DcaDaliTestView.CommandBusNo);
                Comm.ConnectedComm?.WriteToControl(DcaDaliTestView.CommandBusNo, ControlCmd.ExtendDalIQueryTime, 0);

                Comm.ConnectedComm?.WriteToCGColorLight(DcaDaliTestView.CommandBusNo, (CGAddr)DcaDaliTestView.CommandDaliAddr, cg_cr_cmd.Set_RGB_Level, dtrValueRGB);
                Comm.ConnectedComm?.WriteToCGColorLight(DcaDaliTestView.CommandBusNo, (CGAddr)DcaDaliTestView.CommandDaliAddr, cg_cr_cmd.Activate, 0);

                ContentVm.StopQuiescent(DcaDaliTestView.CommandBusNo);
            });
            ButtonSetRgb.IsEnabled = true;
        }
        #endregion

        #region Addr
        /// <summary>
        /// Shared by all three address radio buttons. It reads whichever button is checked, so it
        /// works no matter which one raised the event.
        /// </summary>
        private void radioButton_Broadcast_Checked(object sender, RoutedEventArgs e)
        {
            if (isLoading) return;
            if (radioButton_Broadcast.IsChecked == true)
            {
                numericUpDown_Group.IsEnabled = false;
                numericUpDown_Addr.IsEnabled = false;
                CommandDaliAddr = 254;
            }
            else if (radioButton_Group.IsChecked == true)
            {
                numericUpDown_Group.IsEnabled = true;
                numericUpDown_Addr.IsEnabled = false;
                // Group addresses set the top bit, for example group 3 becomes 0x83 (131).
                CommandDaliAddr = (byte)((byte)numericUpDown_Group.Value | 0x80);
            }
            else
            {
                numericUpDown_Group.IsEnabled = false;
                numericUpDown_Addr.IsEnabled = true;
                CommandDaliAddr = (byte)numericUpDown_Addr.Value;
            }
            // If the lamp is flashing, the flashing moves to the newly chosen address at once.
            if (CommandIdentifyStart)
            {
                SwitchIdentify();
            }
        }
        #endregion

        #region interface

        private void ComboBoxChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The channel list index is used directly as the bus number, so item order must match
            // bus numbering.
            CommandBusNo = (byte)ComboBoxChannel.SelectedIndex;
        }

        #endregion

        #region 定位

        private void ButtonStartFlash_Click(object sender, RoutedEventArgs e)
        {
            // Quiescent mode starts here, and `StopAllIdentify` ends it.
            ContentVm.StartQuiescent(DcaDaliTestView.CommandBusNo);
            SwitchIdentify();
        }

        private void ButtonStopFlash_Click(object sender, RoutedEventArgs e)
        {
            StopAllIdentify();
        }

        public void SwitchIdentify()
        {
            lock (_lockObject)
            {
                IdentifyTimeoutTimer?.Cancel();
            }

            // The stop messages go to the old address before `currentIdentifyAddr` is overwritten;
            // otherwise that lamp would keep the last level the loop sent it.
            if (CommandIdentifyStart && currentIdentifyAddr != CommandDaliAddr)
            {
                StopIdentify();
            }

            currentIdentifyAddr = CommandDaliAddr;

            StartIdentify();
            StartIdentifyTimeoutTimer();
        }

        private void StartIdentify()
        {
            // Cancels any earlier loop so only one loop sends commands at a time.
            IdentifyCancellationTokenSource?.Cancel();
            CommandIdentifyStart = true;
            identifyOnOff = false;
            // The counters start at their trigger values, so the first pass sends both
            // identification commands right away.
            cdIndex = 7;
            emIndex = 5;

            IdentifyCancellationTokenSource = new CancellationTokenSource();

            var token = IdentifyCancellationTokenSource.Token;
            Task.Run(async () =>
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        await SendIdentifyStartMessages(currentIdentifyAddr);
                        // Cancelling during this delay throws `TaskCanceledException`, which ends
                        // the loop quietly.
                        await Task.Delay(1000, token);
                    }
                }
                catch (TaskCanceledException)
                {
                    // 任务被取消，退出循环
                }
            }, token);
        }

        private void StopIdentify()
        {
            IdentifyCancellationTokenSource?.Cancel();
            SendIdentifyStopMessages(currentIdentifyAddr);
        }

        public void StopAllIdentify()
        {
            CommandIdentifyStart = false;
            lock (_lockObject)
            {
                IdentifyTimeoutTimer?.Cancel();
            }
            if(currentIdentifyAddr == -1)
            {
                return;
            }
            StopIdentify();
            // Flashing began with quiescent mode (ButtonStartFlash_Click), so it ends with it too.
            ContentVm.StopQuiescent(DcaDaliTestView.CommandBusNo);
            currentIdentifyAddr = -1;
        }

        private void StartIdentifyTimeoutTimer()
        {
            lock (_lockObject)
            {
                IdentifyTimeoutTimer = new CancellationTokenSource();
                var token = IdentifyTimeoutTimer.Token;
                // The continuation also runs after cancellation, so the token check stops a timer
                // replaced by `SwitchIdentify` from stopping the new flashing.
                Task.Delay(TimeSpan.FromMinutes(3), token).ContinueWith(t =>
                {
                    if (!token.IsCancellationRequested)
                    {
                        StopAllIdentify();
                    }
                });
            }
        }

        /// <summary>
        /// The target is read from `CommandDaliAddr` when each pass runs, not from `addr`.
        /// </summary>
        private async Task SendIdentifyStartMessages(int addr)
        {
            await Task.Run(() =>
            {
                Comm.ConnectedComm?.WriteToControl(CommandBusNo, ControlCmd.ExtendDalIQueryTime, 0);
                if (!identifyOnOff)
                {
                    Comm.ConnectedComm?.WriteToCGStandard(CommandBusNo, (CGAddr)CommandDaliAddr, CGStdCmd.Off, 0);
                }
                else
                {
                    Comm.ConnectedComm?.WriteToCGStandard(CommandBusNo, (CGAddr)CommandDaliAddr, CGStdCmd.RecallMaxLevel, 0);
                }
                // With the counter reset to 0 and then incremented, this fires on passes 1, 6, 11
                // and so on, which is every fifth second.
                if (emIndex == 5)
                {
                    Comm.ConnectedComm?.WriteToCGEmLight(CommandBusNo, (CGAddr)CommandDaliAddr, cg_em_cmd.Start_Identification, 0);
                    emIndex = 0;
                }
                emIndex++;
                // Same scheme with period 7: it fires on passes 1, 8, 15.
                if (cdIndex == 7)
                {
                    Comm.ConnectedComm?.WriteToCDDevice(CommandBusNo, (CDAddr)CommandDaliAddr, CDDevCmd.Identify_Device, 0, 0);
                    cdIndex = 0;
                }
                cdIndex++;
                identifyOnOff = !identifyOnOff;
            });
        }

        private void SendIdentifyStopMessages(int addr)
        {
            // The address is cut to one byte, so it must not be -1 when this runs;
            // `StopAllIdentify` returns early in that case.
            Comm.ConnectedComm?.WriteToCGStandard(CommandBusNo, (CGAddr)(byte)addr, CGStdCmd.RecallMinLevel, 0);
            Comm.ConnectedComm?.WriteToCGStandard(CommandBusNo, (CGAddr)(byte)addr, CGStdCmd.Off, 0);
        }

        #endregion

        private void numericUpDown_Addr_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Changes only the static target. The radio handler is not re-run, so this applies
            // even when the single-address mode is not selected.
            CommandDaliAddr = (byte)numericUpDown_Addr.Value;
            if (CommandIdentifyStart)
            {
                SwitchIdentify();
            }
        }

        private void numericUpDown_Group_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            // Same group encoding as in the radio handler: the group number with 0x80 set.
            CommandDaliAddr = (byte)((byte)numericUpDown_Group.Value|0x80);
            if (CommandIdentifyStart)
            {
                SwitchIdentify();
            }
        }
        #endregion

        

    }
}

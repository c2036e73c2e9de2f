/*
 * Window that opens on the command tab chosen by the IsDca setting and, if closed while an
 * identify run is active, stops that run: it clears the flag, cancels its timer and token, sends
 * the device recall-minimum then off, and ends quiescent mode on its bus.
 */
using AcceptanceTest;
using MireNia;
using MireNia.View;
using MireNia.ViewModel;
using MahApps.Metro.Controls;
using Microsoft.VisualBasic;
using System;
using System.IO.DaliClient;
using System.Windows;
using System.Windows.Controls;

namespace MireNia.View
{
    /// <summary>
    /// Interaction logic for DaliCommandSelect.xaml
    /// </summary>
    public partial class DaliCommandSelect : Window
    {
        public DaliCommandSelect()
        {
            InitializeComponent();

            // The first tab is shown when IsDca is true, otherwise the second.
            if (Properties.Settings.Default.IsDca == true)
                TabControlCommand.SelectedIndex = 0;
            else
                TabControlCommand.SelectedIndex = 1;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (DcaDaliTestView.CommandIdentifyStart == true)
            {
                DcaDaliTestView.CommandIdentifyStart = false;
                DcaDaliTestView.IdentifyTimeoutTimer?.Cancel();
                DcaDaliTestView.IdentifyCancellationTokenSource?.Cancel();
                // With no connected Comm neither command is sent, but quiescent mode is still
                // stopped below.
                Comm.ConnectedComm?.WriteToCGStandard(DcaDaliTestView.CommandBusNo, (CGAddr)DcaDaliTestView.CommandDaliAddr, CGStdCmd.RecallMinLevel, 0);
                Comm.ConnectedComm?.WriteToCGStandard(DcaDaliTestView.CommandBusNo, (CGAddr)DcaDaliTestView.CommandDaliAddr, CGStdCmd.Off, 0);
                ContentVm.StopQuiescent(DcaDaliTestView.CommandBusNo);
            }
        }
    }
}

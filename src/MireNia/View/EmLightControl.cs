/*
 * Shows and drives one emergency-light device in a window. Em_SetCurrentAddr stores the device,
 * its bus number and its address, and the cached feature, mode, status, failure and counter bytes
 * are rendered into four text boxes. An optional 10-second System.Timers.Timer calls Em_Monitor,
 * which reads all eight values back over the bus on a worker thread and redraws through the
 * dispatcher. Each control button pauses that timer, sends one command, then starts a partial
 * reread that re-enables the timer after redrawing. The timer's Enabled flag is the shared signal
 * that lets pauses and stops cut a poll short, and closing the window ends polling and the
 * StartQuiescent call made on load.
 */
using MireNia.ViewModel;
using System;
using System.IO.DaliClient;
using System.Threading.Tasks;
using System.Windows;
using EmLight = System.IO.DaliInfo.DEV_CG_EMLIGHT_INFO;

namespace MireNia.View
{
    using AcceptanceTest;
    using LanguageSwitch;

    /// <summary>
    /// Interaction logic for EmLightControl.xaml
    /// </summary>
    public partial class EmLightControl : Window
    {
        #region Private Member Variables
        /// <summary>
        /// Bus the device belongs to, set from the device in Em_SetCurrentAddr. Every query and
        /// command goes to this bus, and so do the StartQuiescent and StopQuiescent pair.
        /// </summary>
        byte _busNo = 0;
        /// <summary>
        /// Short address of the device. It starts at 255, is set back to 255 on close, and is cast
        /// to CGAddr for each command and query.
        /// </summary>
        private byte EMCurrentAddr = 255;
        /// <summary>
        /// Device model whose feature and CgEmLightInfo fields are written by the poll threads and
        /// read by Em_GenerateDeviceInfo. It must be set before the window loads.
        /// </summary>
        private DaliDevice daliDevice;
        /// <summary>
        /// Held by Em_Monitor for a whole poll, so overlapping timer ticks run their query
        /// sequences one after another rather than interleaving them.
        /// </summary>
        private object obj = new object();
        /// <summary>
        /// Null unless monitoring is running. Enabled also serves as a pause flag: buttons clear
        /// it, Em_Monitor checks it before each query, and the refresh paths set it again only
        /// while the timer still exists.
        /// </summary>
        System.Timers.Timer timer_EmMonitor;
        #endregion

        #region Public Methods
        #region Constructor

        // EmmergencyLightControl
        public EmLightControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after Em_SetCurrentAddr has set daliDevice, because the title reads its
        /// DisplayName. Loading shows the device's known info in the text boxes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // window title
            Title = Title + "  " + this.daliDevice.DisplayName;

            // Renders the values already cached on the device model; nothing is queried from the
            // bus here.
            Em_GenerateDeviceInfo();

            // Paired with StopQuiescent on the same bus number in Window_Closing.
            ContentVm.StartQuiescent(_busNo);
            
            Topmost = false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The timer is stopped after the text is cleared. A poll already in progress then sees
            // the null timer at its next check and returns without redrawing.
            EMCurrentAddr = 255;

            Em_ClearDeviceInfo();

            Em_StopMonitor();

            ContentVm.StopQuiescent(_busNo);
        }
        #endregion

        /// <summary>
        /// Tests bit place of var, counting from 0 at the least significant bit. Example: with var
        /// 0x05 and place 2, 1 &lt;&lt; 2 = 4 and 5 &amp; 4 = 4, so the result is true; with place
        /// 1, 5 &amp; 2 = 0, so it is false. Callers here pass places 0 to 7 only.
        /// </summary>
        private bool ValBit(byte var, byte place)
        {
            if ((var & (byte)(1 << place)) > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Set current slected address
        /// </summary>
        /// <param name="device"></param>
        public void Em_SetCurrentAddr(DaliDevice device)
        {
            // Stored before rendering, because Em_GenerateDeviceInfo and Window_Loaded both read
            // it.
            daliDevice = device;

            _busNo = device.belongto_ch;

            EMCurrentAddr = (byte)device.short_address;

            // Em_GenerateDeviceInfo clears before it appends, so rendering here and again in
            // Window_Loaded gives the same text rather than doubled lines.
            Em_GenerateDeviceInfo();

           
        }

        /// <summary>
        /// Generating device Infomation
        /// </summary>
        void Em_GenerateDeviceInfo()
        {
            // Clearing first is what makes repeated calls replace the text, because every later
            // step only appends.
            Em_ClearDeviceInfo();

            // Each of the four bytes is read as a set of bits, and bit i selects entry i of the
            // matching string table. Example: a feature byte of 0x03 adds FeatureString[0] and
            // FeatureString[1], one per line, in bit order.
            for (byte i = 0; i < 8; i++)
            {
                // Feature
                if (ValBit(this.daliDevice.feature, i))
                {
                    this.textBox_EmFeature.Text += EmLight.FeatureString[i] + "\r\n";
                }

                // Mode
                if (ValBit(this.daliDevice.CgEmLightInfo.Mode, i))
                {
                    this.textBox_EmMode.Text += EmLight.ModeString[i] + "\r\n";
                }

                // Status
                if (ValBit(this.daliDevice.CgEmLightInfo.Status, i))
                {
                    // After the loop, the status box also gets the four counter bytes as raw
                    // numbers with their unit note. They are not scaled, so an emergency time of 3
                    // shows as 3 next to the 1h unit text.
                    this.textBox_EmStatus.Text += EmLight.StatusString[i] + "\r\n";
                }

                // FAilure status
                if (ValBit(this.daliDevice.CgEmLightInfo.FailureStatus, i))
                {
                    this.textBox_EmFailureStatus.Text += EmLight.FailureStatusString[i] + "\r\n";
                }
            }

            // emergency time
            this.textBox_EmStatus.Text += XmlLangDictionary.Get("LNG_EM_LIGHT_EM_TIME") + ":  " + this.daliDevice.CgEmLightInfo.EmergencyTime.ToString() + "  (1h unit 0-254)\r\n";

            // total time
            this.textBox_EmStatus.Text += XmlLangDictionary.Get("LNG_EM_LIGHT_TOTAL_TIME") + ":  " + this.daliDevice.CgEmLightInfo.TotalOpTime.ToString() + "  (4h unit 0-254)\r\n";

            // battery level
            this.textBox_EmStatus.Text += XmlLangDictionary.Get("LNG_EM_LIGHT_BATTERY_LEV") + ":  " + this.daliDevice.CgEmLightInfo.ChargeLevel.ToString() + "  (0-254)\r\n";

            // DT result
            this.textBox_EmStatus.Text += XmlLangDictionary.Get("LNG_EM_LIGHT_DT_RESULT") + ":  " + this.daliDevice.CgEmLightInfo.DtResult.ToString() + "  (2min uint 0-255)\r\n";
        }

        /// <summary>
        /// Clear device Information
        /// </summary>
        void Em_ClearDeviceInfo()
        {
            // Empty strings, not null, so the += appends in Em_GenerateDeviceInfo start from
            // nothing.
            textBox_EmFeature.Text = "";
            textBox_EmMode.Text = "";
            textBox_EmStatus.Text = "";
            textBox_EmFailureStatus.Text = "";
        }

        /// <summary>
        /// Query the infomation of em light
        /// </summary>
        /// <param name="addrIdx"></param>
        public async void Em_Monitor(byte addrIdx)
        {
            // async void: the timer tick gets control back at once and cannot observe when the
            // poll finishes or whether it fails. The whole poll runs on a pool thread, so the bus
            // round trips do not block the UI.
            await Task.Run(() =>
            {
                // Held through all the queries and the final dispatcher call. A tick that arrives
                // mid-poll waits here, then starts its own full sequence.
                lock (obj)
                {
                    // Sent once ahead of the query sequence, as every path in this window does
                    // before it talks to the device.
                    Comm.ConnectedComm?.WriteToControl(_busNo, ControlCmd.ExtendDalIQueryTime, 0);

                    // Overwritten by the first query. With no connection the ?. calls yield null,
                    // each ?.AnswerType test fails, and the stored values are kept.
                    DaliAnswer RequestResult = new DaliAnswer();

                    // query em feature
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    // The Enabled check just above comes before every query. When a button pauses
                    // the timer, or Stop Monitor nulls it, the poll ends at the next check with no
                    // redraw, and the fields updated so far keep their new values.
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryFeature);
                    // Only a normal answer overwrites the cached value; a timeout or any other
                    // answer type keeps the previous one. The first answer byte is taken as the
                    // whole value.
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.feature = RequestResult.AnswerData[0];

                    // query em mode
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryEmergencyMode);
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.CgEmLightInfo.Mode = RequestResult.AnswerData[0];

                    // query em status
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryEmergencyStatus);
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.CgEmLightInfo.Status = RequestResult.AnswerData[0];

                    // query failure status
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryFailureStatus);
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.CgEmLightInfo.FailureStatus = RequestResult.AnswerData[0];

                    // query battery level
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryBattery_ChargeLevel);
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.CgEmLightInfo.ChargeLevel = RequestResult.AnswerData[0];

                    // query DT result
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryDT_Result);
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.CgEmLightInfo.DtResult = RequestResult.AnswerData[0];

                    // query lamp em time
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryLamp_EmergencyTime);
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.CgEmLightInfo.EmergencyTime = RequestResult.AnswerData[0];

                    // query total operating hours
                    if (timer_EmMonitor?.Enabled != true)
                        return;
                    // Last of the eight queries. Passing its check means the redraw below runs
                    // even if monitoring stops during this query.
                    RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryTotal_OperationTime);
                    if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                        this.daliDevice.CgEmLightInfo.TotalOpTime = RequestResult.AnswerData[0];

                    // Em_GenerateDeviceInfo writes to text boxes, so it must run on the UI thread.
                    // Invoke blocks this worker, still inside the lock, until the redraw has run
                    // at Loaded priority.
                    Action a = delegate { Em_GenerateDeviceInfo(); };
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Loaded, a);
                }
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This reads only the two time counters after a lamp time reset. It is fire-and-forget and
        /// takes no lock; like Em_MonitorStatus it resumes polling once the refresh is drawn.
        /// </summary>
        void Em_MonitorDeviceTime(byte addrIdx)
        {
            // Unlike Em_Monitor, this checks no Enabled flag, so both reads run even if monitoring
            // is stopped in the meantime.
            Task.Run(() =>
            {
                Comm.ConnectedComm?.WriteToControl(_busNo, ControlCmd.ExtendDalIQueryTime, 0);

                DaliAnswer RequestResult = new DaliAnswer();

                // Same rule as the full poll: a counter changes only on a normal answer. After a
                // failed read the display still shows the value from before the reset.
                RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryLamp_EmergencyTime);
                if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    this.daliDevice.CgEmLightInfo.EmergencyTime = RequestResult.AnswerData[0];

                RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryTotal_OperationTime);
                if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    this.daliDevice.CgEmLightInfo.TotalOpTime = RequestResult.AnswerData[0];

                Action a = delegate
                {
                    Em_GenerateDeviceInfo();
                    if (timer_EmMonitor != null)
                        timer_EmMonitor.Enabled = true;
                };
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Loaded, a);
            });
        }

        /// <summary>
        /// Query the infomation of em light
        /// </summary>
        /// <param name="addrIdx"></param>
        async void Em_MonitorStatus(byte addrIdx)
        {
            // Rereads four values: mode, status, failure status and DT result. Feature, charge
            // level and both time counters are not queried and keep their cached values. It takes
            // no lock and makes no Enabled checks, so all four reads always run.
            await Task.Run(() =>
            {
                Comm.ConnectedComm?.WriteToControl(_busNo, ControlCmd.ExtendDalIQueryTime, 0);

                DaliAnswer RequestResult = new DaliAnswer();

                // query em mode
                RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryEmergencyMode);
                // As in the full poll, a missing or non-normal answer leaves the cached byte
                // unchanged.
                if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    this.daliDevice.CgEmLightInfo.Mode = RequestResult.AnswerData[0];

                // query em status
                RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryEmergencyStatus);
                if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    this.daliDevice.CgEmLightInfo.Status = RequestResult.AnswerData[0];

                // query failure status
                RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryFailureStatus);
                if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    this.daliDevice.CgEmLightInfo.FailureStatus = RequestResult.AnswerData[0];

                // query DT result
                RequestResult = Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)addrIdx, cg_em_cmd.QueryDT_Result);
                if (RequestResult?.AnswerType == DaliAnswerType.Answer_Received_Normal)
                    this.daliDevice.CgEmLightInfo.DtResult = RequestResult.AnswerData[0];

                // Polling was paused by the button handler before the command. It resumes here
                // once the refresh has been drawn, on the UI thread, where Stop Monitor clears the
                // timer. If monitoring was never started or was stopped, the timer is null and
                // stays off.
                Action a = delegate
                {
                    Em_GenerateDeviceInfo();
                    if (timer_EmMonitor != null)
                        timer_EmMonitor.Enabled = true;
                };
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Loaded, a);
            });
        }
        #endregion









        /// <summary>
        /// Creates a new timer on each call. The Start Monitor button is disabled afterwards, so a
        /// second timer is not created while one runs. Elapsed is raised on a pool thread, and
        /// Em_Monitor moves its own work onto another task.
        /// </summary>
        void Em_StartMonitorTimer()
        {
            timer_EmMonitor = new System.Timers.Timer();
            timer_EmMonitor.Elapsed += new System.Timers.ElapsedEventHandler(timer_EmMonitor_Tick);
            timer_EmMonitor.Start();
            timer_EmMonitor.Enabled = true;
            // The interval ends at 10,000 ms, so ticks come every 10 seconds. AutoReset keeps its
            // default, so the timer repeats until it is stopped.
            timer_EmMonitor.Interval = 1000 * 10;
        }
        void Em_StopMonitorTimer()
        {
            // Null means monitoring is not running, so a repeated stop, such as from the button
            // and then from closing, does nothing.
            if (timer_EmMonitor == null)
                return;
            else
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler that was added at start.
                timer_EmMonitor.Elapsed -= new System.Timers.ElapsedEventHandler(timer_EmMonitor_Tick);
                timer_EmMonitor?.Stop();
                timer_EmMonitor.Enabled = false;
                timer_EmMonitor?.Dispose();
                // The other methods read the null: polls stop at their next check, and the refresh
                // paths do not re-enable anything.
                timer_EmMonitor = null;
            }
        }

        void Em_StopMonitor()
        {
            Em_StopMonitorTimer();
        }

        private void timer_EmMonitor_Tick(object sender, EventArgs e)
        {
            // EMCurrentAddr is read at each tick, so the poll follows whatever address is current
            // at that moment.
            Em_Monitor(EMCurrentAddr);
        }

        // start function test
        private void button_EmStartFT_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                // Pausing keeps the 10-second poll from firing while the command and the refresh
                // run. Em_MonitorStatus turns it back on after it redraws.
                timer_EmMonitor.Enabled = false;
            }

            // Blocks further clicks while the command is sent. It is enabled again as soon as
            // Em_MonitorStatus returns at its first await, which is before the reread has
            // finished.
            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // The command goes out before the reread starts, so the refreshed values can reflect
            // it.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Start_FT);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // reset function test flag
        private void button_EmResetFTFlag_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // Same pause, send and reread sequence as the function-test button; only the command
            // differs.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Reset_FTDoneFlag);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // start duration test
        private void button_EmStartDT_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // Same sequence, with the duration-test start command.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Start_DT);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // reset duration test flag
        private void button_EmResetDTFlag_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // Same sequence, with the command that resets the duration-test done flag.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Reset_DTDoneFlag);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // stop test
        private void button_EmStopTest_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }
            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // Same sequence, with the stop-test command. The DT result byte is reread along with
            // the mode and status bytes.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Stop_Test);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // start identification
        private void button_EmIndentify_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // No refresh follows; polling resumes at once if it was running.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Start_Identification);

            if (timer_EmMonitor != null)
                timer_EmMonitor.Enabled = true;

            groupBox_EmControl.IsEnabled = true;
        }

        // rest mode
        private void button_EmRest_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // Same sequence, with the rest command.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Rest);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // inhibit
        private void button_EmInhibit_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // Same sequence, with the inhibit command.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Inhibit);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // relight or reset inhibit
        private void button_EmRelightOrResetInhibit_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            // Same sequence, with the command that relights the lamp or resets inhibit.
            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.ReLigt_RstInhibit);

            Em_MonitorStatus(EMCurrentAddr);

            groupBox_EmControl.IsEnabled = true;
        }

        // reset lamp time
        private void button_EmResetLampTime_Click(object sender, RoutedEventArgs e)
        {
            // stop monitor
            if (timer_EmMonitor != null && timer_EmMonitor.Enabled)
            {
                timer_EmMonitor.Enabled = false;
            }

            groupBox_EmControl.IsEnabled = false;

            Comm.ConnectedComm?.WriteToControl(this._busNo, ControlCmd.ExtendDalIQueryTime, 0);

            Comm.ConnectedComm?.WriteToCGEmLight(_busNo, (CGAddr)EMCurrentAddr, cg_em_cmd.Reset_LampTime);

            // Only the emergency and total time counters are reread here; polling resumes after
            // them if it was running.
            Em_MonitorDeviceTime(EMCurrentAddr);

            // As with the other buttons, this runs before the time reread completes, because
            // Em_MonitorDeviceTime only starts the task.
            groupBox_EmControl.IsEnabled = true;
        }

        // start monitor
        private void button_EmStartMonitor_Click(object sender, RoutedEventArgs e)
        {
            // No poll is made immediately; the text keeps showing the cached values until the
            // first tick.
            groupBox_EmControl.IsEnabled = false;

            Em_StartMonitorTimer();

            // Swapping the two buttons leaves exactly one of them usable, so Start cannot create a
            // second timer over the first.
            button_EmStartMonitor.IsEnabled = false;
            button_EmStopMonitor.IsEnabled = true;

            groupBox_EmControl.IsEnabled = true;
        }

        // stop monitor
        private void button_EmStopMonitor_Click(object sender, RoutedEventArgs e)
        {
            groupBox_EmControl.IsEnabled = false;

            // Disposes of the timer and nulls it. A poll in flight returns at its next Enabled
            // check, and paused refresh paths find the null and leave polling off.
            Em_StopMonitor();

            button_EmStartMonitor.IsEnabled = true;
            button_EmStopMonitor.IsEnabled = false;

            groupBox_EmControl.IsEnabled = true;
        }
    }
}

/*
 * Adds motion-sensor instance commands. DaliCdInstanceMsCmd maps each CDMsInsCmd to its wire
 * fields. WriteToCDInsMotionSensorAsync looks up cmd, writes DTR0 for the three timer setters,
 * adjusts the address from addr and sends the frame with the low byte of value.
 * WriteToCDInsMotionSensor blocks on that async path.
 */
using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Because this class inherits the general instance methods, the same object can also send the
    /// common CDInsCmd commands.
    /// </summary>
    public class DaliCmdCdInstanceMotion : DaliCmdCdInstance
    {
        // Constructor
        public DaliCmdCdInstanceMotion( IDaliTransport transport ) : base( transport )
        {
        }

        #region Control Device - Instance: MotionSensor Command Table

        //
        // Control_Device_-_Instance_MotionSensor_Command_Table
        // Key: Command No.
        // Value: Bit 0~7 = Command Address
        //        Bit 8~15 = Command Code
        //        Bit 16~23 = Need Answer, 1: Need Answer, 0: No Answer
        //        Bit 24~27 = Need Repeat, 1: Need Repeat, 0: No Repeate and send once
        //
        public static readonly DaliCmdT[] DaliCdInstanceMsCmd = new DaliCmdT[]
        {
            new DaliCmdT((int) CDMsInsCmd.Catch_Movement, "Control Device:  InsMsCmd:  Catch Movement",
                1 /*1 Version*/, 0x20, true, false, false, false, 103, 603),
            new DaliCmdT((int) CDMsInsCmd.Set_Hold_Timer, "Control Device:  InsMsCmd:  Set Hold Timer",
                1 /*1 Version*/, 0x21, true, true, false, true, 103, 604),
            new DaliCmdT((int) CDMsInsCmd.Set_Report_Timer, "Control Device:  InsMsCmd:  Set Report Timer",
                1 /*1 Version*/, 0x22, true, true, false, true, 103, 605),
            new DaliCmdT((int) CDMsInsCmd.Set_Deadtime_Timer, "Control Device:  InsMsCmd:  Set Deadtime Timer",
                1 /*1 Version*/, 0x23, true, true, false, true, 103, 606),
            new DaliCmdT((int) CDMsInsCmd.Cancel_Hold_Timer, "Control Device:  InsMsCmd:  Cancel Hold Timer",
                1 /*1 Version*/, 0x24, true, false, false, false, 103, 607),
            new DaliCmdT((int) CDMsInsCmd.QueryDeadtime_Timer, "Control Device:  InsMsCmd:  Query Deadtime Timer",
                1 /*1 Version*/, 0x2C, true, false, true, false, 103, 608),
            new DaliCmdT((int) CDMsInsCmd.QueryHold_Timer, "Control Device:  InsMsCmd:  Query Hold Timer",
                1 /*1 Version*/, 0x2D, true, false, true, false, 103, 609),
            new DaliCmdT((int) CDMsInsCmd.QueryReport_Timer, "Control Device:  InsMsCmd:  Query Report Timer",
                1 /*1 Version*/, 0x2E, true, false, true, false, 103, 610),
            new DaliCmdT((int) CDMsInsCmd.QueryCatching, "Control Device:  InsMsCmd:  Query Catching",
                1 /*1 Version*/, 0x2F, true, false, true, false, 103, 611),
        };

        #endregion

        #region DaliCmdDevMotionSensor API Method

        //
        // This function defines Control Device Instance MotionSensor command entry for method "WriteToDevMS***".
        // Method "WriteToCDIns***" can use it to send command to Control Device "MotionSensor" directly.
        //
 
        public DaliAnswer WriteToCDInsMotionSensor( byte busNo, CDAddr addr, CDMsInsCmd cmd, uint value = 0 )
        {
            // Runs the async version on a private AsyncContext and blocks until it returns,
            // rethrowing any exception it raises.
            return AsyncContext.Run(async () => await WriteToCDInsMotionSensorAsync(busNo, addr, cmd, value));
        }

       
        /// <summary>
        /// Sends at most two frames: an optional DTR0 write, then the command. Only the two low
        /// bytes of value are used.
        /// </summary>
        public async Task<DaliAnswer> WriteToCDInsMotionSensorAsync( byte busNo, CDAddr addr, CDMsInsCmd cmd, uint value = 0 )
        {
            byte cmdAddr, cmdCode;
            bool needAnswer, needRepeat;
            // Searches only DaliCdInstanceMsCmd, so cmd must be one of its nine entries.
            FindCmdDetails(DaliCdInstanceMsCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            // On a little-endian host, value 0x0312 gives 0x12 for the frame and 0x03 for DTR0.
            byte[] bytes = BitConverter.GetBytes( value );
            // The span covers Set_Hold_Timer, Set_Report_Timer and Set_Deadtime_Timer. It leaves
            // out Catch_Movement and Cancel_Hold_Timer, whose second table flag is false, so those
            // two send no DTR0 write. The test relies on the numeric order of CDMsInsCmd.
            if (cmd >= CDMsInsCmd.Set_Hold_Timer && cmd <= CDMsInsCmd.Set_Deadtime_Timer)
                await WriteToCDDeviceAsync( busNo, addr, CDDevCmd.SetDtr0, bytes[ 1 ] );
            // This ref rewrite depends on the lookup having filled cmdAddr first.
            GenerateDaliCdAddress( addr, ref cmdAddr );
            return await SendCdCmd( busNo, cmdAddr, bytes[ 0 ], cmdCode, needAnswer, needRepeat );
        }
        #endregion
    }
}

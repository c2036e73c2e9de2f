using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Switch instance commands; only the report and deadtime Set commands carry a value.
    /// </summary>
    public class DaliCmdCdInstanceSwitch : DaliCmdCdInstance
    {
        // Constructor
        public DaliCmdCdInstanceSwitch( IDaliTransport transport ) : base( transport )
        {
        }

        #region Control Device - Instance: Switch Command Table

        //
        // Control_Device_-_Instance_Switch_Command_Table
        // Key: Command No.
        // Value: Bit 0~7 = Command Address
        //        Bit 8~15 = Command Code
        //        Bit 16~23 = Need Answer, 1: Need Answer, 0: No Answer
        //        Bit 24~27 = Need Repeat, 1: Need Repeat, 0: No Repeate and send once
        //
        public static readonly DaliCmdT[] DaliCdInstanceSwCmd = new DaliCmdT[]
        {
            new DaliCmdT((int) CDSwInsCmd.Set_Report_Timer, "Control Device:  InsSwCmd:  Set Report Timer",
                1 /*1 Version*/, 0x10, true, true, false, true, 105, 620),
            new DaliCmdT((int) CDSwInsCmd.Set_Deadtime_Timer, "Control Device:  InsSwCmd:  Set Deadtime Timer",
                1 /*1 Version*/, 0x11, true, true, false, true, 105, 621),
            new DaliCmdT((int) CDSwInsCmd.QueryDeadtime_Timer, "Control Device:  InsSwCmd:  Query Deadtime Timer",
                1 /*1 Version*/, 0x1D, true, false, true, false, 105, 622),
            new DaliCmdT((int) CDSwInsCmd.QueryReport_Timer, "Control Device:  InsSwCmd:  Query Report Timer",
                1 /*1 Version*/, 0x1E, true, false, true, false, 105, 623),
            new DaliCmdT((int) CDSwInsCmd.QuerySwitch, "Control Device:  InsSwCmd:  Query Switch",
                1 /*1 Version*/, 0x1F, true, false, true, false, 105, 624),
        };

        #endregion

        #region DaliCmdCdInstanceSwitch API Method

        //
        // This function defines Control Device Instance Switch command entry for method "WriteToCDInsSwitch***".
        // Method "WriteToCDIns***" can use it to send command to Control Device "Switch" directly.
        //
    
        public DaliAnswer WriteToCDInsSwitch( byte busNo, CDAddr addr, CDSwInsCmd cmd, uint value = 0 )
        {
            // Blocks until the async send completes.
            return AsyncContext.Run(async () => await WriteToCDInsSwitchAsync(busNo, addr, cmd, value));
        }

       
        /// <summary>
        /// Query Switch and the timer queries send bytes[0] with no DTR0 write.
        /// </summary>
        public async Task<DaliAnswer> WriteToCDInsSwitchAsync( byte busNo, CDAddr addr, CDSwInsCmd cmd, uint value = 0 )
        {
            byte cmdAddr, cmdCode;
            bool needAnswer, needRepeat;
            FindCmdDetails(DaliCdInstanceSwCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            byte[] bytes = BitConverter.GetBytes( value );
            // Depends on Sw_SetReportTimer and Sw_SetDeadtimeTimer being adjacent in CDSwInsCmd.
            if (cmd >= CDSwInsCmd.Set_Report_Timer && cmd <= CDSwInsCmd.Set_Deadtime_Timer)
                await WriteToCDDeviceAsync( busNo, addr, CDDevCmd.SetDtr0, bytes[ 1 ] );
            GenerateDaliCdAddress( addr, ref cmdAddr );
            return await SendCdCmd( busNo, cmdAddr, bytes[ 0 ], cmdCode, needAnswer, needRepeat );
        }

        #endregion
    }
}

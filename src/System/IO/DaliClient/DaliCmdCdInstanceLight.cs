/*
 * Adds light-sensor instance commands on top of the general instance commands. DaliCdInstanceLsCmd
 * maps each CDLsInsCmd to its wire fields. WriteToCDInsLightSensorAsync looks up the entry, loads
 * DTR0 for the four setters, adjusts the address byte and sends the frame. It splits value the
 * same way WriteToCDInsStandardAsync does, and WriteToCDInsLightSensor is its blocking wrapper.
 */
using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Because this class inherits WriteToCDInsStandard, one object can send both general instance
    /// commands and light-sensor commands over the same transport.
    /// </summary>
    public class DaliCmdCdInstanceLight : DaliCmdCdInstance
    {
        // Constructor
        public DaliCmdCdInstanceLight(IDaliTransport transport) : base(transport)
        {
        }

        #region Control Device - Instance: LightSensor Command Table

        //
        // Control_Device_-_Instance_LightSensor_Command_Table
        // Key: Command No.
        // Value: Bit 0~7 = Command Address
        //        Bit 8~15 = Command Code
        //        Bit 16~23 = Need Answer, 1: Need Answer, 0: No Answer
        //        Bit 24~27 = Need Repeat, 1: Need Repeat, 0: No Repeate and send once
        //
        public static readonly DaliCmdT[] DaliCdInstanceLsCmd = new DaliCmdT[]
        {
            new DaliCmdT((int) CDLsInsCmd.Set_Report_Timer, "Control Device:  InsLsCmd:  Set Report Timer",
                1 /*1 Version*/, 0x30, true, true, false, true, 104, 612),
            new DaliCmdT((int) CDLsInsCmd.Set_Hystersis, "Control Device:  InsLsCmd:  Set Hystersis",
                1 /*1 Version*/, 0x31, true, true, false, true, 104, 613),
            new DaliCmdT((int) CDLsInsCmd.Set_Deadtime_Timer, "Control Device:  InsLsCmd:  Set Deadtime Timer",
                1 /*1 Version*/, 0x32, true, true, false, true, 104, 614),
            new DaliCmdT((int) CDLsInsCmd.Set_HystersisMin, "Control Device:  InsLsCmd:  Set HystersisMin",
                1 /*1 Version*/, 0x33, true, true, false, true, 104, 615),
            new DaliCmdT((int) CDLsInsCmd.QueryHystersisMin, "Control Device:  InsLsCmd:  Query HystersisMin",
                1 /*1 Version*/, 0x3C, true, false, true, false, 104, 616),
            new DaliCmdT((int) CDLsInsCmd.QueryDeadtime_Timer, "Control Device:  InsLsCmd:  Query Deadtime Timer",
                1 /*1 Version*/, 0x3D, true, false, true, false, 104, 617),
            new DaliCmdT((int) CDLsInsCmd.QueryReport_Timer, "Control Device:  InsLsCmd:  Query Report Timer",
                1 /*1 Version*/, 0x3E, true, false, true, false, 104, 618),
            new DaliCmdT((int) CDLsInsCmd.QueryHystersis, "Control Device:  InsLsCmd:  Query Hystersis",
                1 /*1 Version*/, 0x3F, true, false, true, false, 104, 619),
        };

        #endregion

        #region DaliCmdDevLightSensor API Method

        //
        // This function defines Control Device Instance LightSensor command entry for method "WriteToDevLS***".
        // Method "WriteToCDIns***" can use it to send command to Control Device "LightSensor" directly.
        //
        public DaliAnswer WriteToCDInsLightSensor( byte busNo, CDAddr addr, CDLsInsCmd cmd, uint value = 0 )
        {
            // Blocks on a private AsyncContext until the async call completes, then passes back
            // its answer or exception.
            return AsyncContext.Run(async () => await WriteToCDInsLightSensorAsync(busNo, addr, cmd, value));
        }

        public async Task<DaliAnswer> WriteToCDInsLightSensorAsync( byte busNo, CDAddr addr, CDLsInsCmd cmd, uint value = 0 )
        {
            byte cmdAddr, cmdCode;
            bool needAnswer, needRepeat;
            // Only DaliCdInstanceLsCmd is searched here; general instance commands go through
            // WriteToCDInsStandard instead.
            FindCmdDetails(DaliCdInstanceLsCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            // On a little-endian host, value 0x0A01 gives bytes[0] = 0x01 for the frame and
            // bytes[1] = 0x0A for DTR0; the two upper bytes are unused.
            byte[] bytes = BitConverter.GetBytes( value );
            // All four setters, Set_Report_Timer through Set_HystersisMin, fall inside this span,
            // which relies on the enum's numeric order. They match the table entries whose second
            // flag is true, and the four queries skip the DTR0 write.
            if (cmd >= CDLsInsCmd.Set_Report_Timer && cmd <= CDLsInsCmd.Set_HystersisMin)
                await WriteToCDDeviceAsync( busNo, addr, CDDevCmd.SetDtr0, bytes[ 1 ] );
            // Must run after the lookup, because it rewrites the cmdAddr that the lookup filled.
            GenerateDaliCdAddress( addr, ref cmdAddr );
            return await SendCdCmd( busNo, cmdAddr, bytes[ 0 ], cmdCode, needAnswer, needRepeat );
        }

        #endregion
    }
}

/*
 * Sends switch commands to DALI control gear by looking each one up in a static table and wrapping
 * it in the frames the bus needs. WriteToCGSwitchAsync resolves the table entry for the command.
 * When the command stores a value, it writes DTR0 first. It then enables device type 7, folds the
 * target address into the address byte and hands the frame to SendCgCmd. WriteToCGSwitch gives
 * synchronous callers the same result by blocking on the async path.
 */
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Adds the switch command set on top of the standard control gear commands, and uses their
    /// WriteToCGStandardAsync for the preparatory frames.
    /// </summary>
    public class DaliCmdCgSwitch : DaliCmdCgStd
    {
        /// <summary>
        /// Keeps the transport in the base class, and every frame from this class goes through it.
        /// </summary>
        public DaliCmdCgSwitch(ClientInterface.IDaliTransport transport) : base(transport)
        {
        }
        
        /// <summary>
        /// Lookup table for every switch command, keyed by the enum value cast to byte and read
        /// through FindCmdDetails. Entries cover the consecutive codes 0xE0 to 0xFE. The query
        /// entries share one flag pattern, the store entries another and the reserved entries a
        /// third, so a new entry should copy the flags of a command of the same kind. Every entry
        /// except the test one repeats its code as the last argument, while the test entry carries
        /// 0x3EA there.
        /// </summary>
        public static readonly DaliCmdT[] DaliCgSwitchCmd =
       {
            new DaliCmdT((byte)cg_sw_cmd.RefSysPower, "Control Gear:  Switch:  RefSysPower", 1, 0xE0, true,
                false, false, true, 7, 0xE0),
            new DaliCmdT((byte)cg_sw_cmd.Store_DTR_As_UpOn_Threshold, "Control Gear:  Switch:  Store DTR As UpOn Threshold", 1, 0xE1, true, true, false, true, 7,
                0xE1),
            new DaliCmdT((byte)cg_sw_cmd.Store_DTR_As_UpOff_Threshold, "Control Gear:  Switch:  Store DTR As UpOff Threshold", 1, 0xE2, true, true, false, true,
                7, 0xE2),
            new DaliCmdT((byte)cg_sw_cmd.Store_DTR_As_DownOn_Threshold, "Control Gear:  Switch:  Store DTR As DownOn Threshold", 1, 0xE3, true, true, false,
                true, 7, 0xE3),
            new DaliCmdT((byte)cg_sw_cmd.Store_DTR_As_DownOff_Threshold,
                "Control Gear:  Switch:  Store DTR As DownOff Threshold", 1, 0xE4, true, true, false, true, 7, 0xE4),
            new DaliCmdT((byte)cg_sw_cmd.Store_DTR_As_Error_HoldOff_Time,
                "Control Gear:  Switch:  Store DTR As Error HoldOff Time", 1, 0xE5, true, true, false, true, 7,
                0xE5),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function1, "Control Gear:  Switch:  Reserved Function1", 1, 0xE6, true,
                false, false, false, 7, 0xE6),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function2, "Control Gear:  Switch:  Reserved Function2", 1, 0xE7, true,
                false, false, false, 7, 0xE7),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function3, "Control Gear:  Switch:  Reserved Function3", 1, 0xE8, true,
                false, false, false, 7, 0xE8),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function4, "Control Gear:  Switch:  Reserved Function4", 1, 0xE9, true,
                false, false, false, 7, 0xE9),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function5, "Control Gear:  Switch:  Reserved Function5 ", 1, 0xEA, true,
                false, false, false, 7, 0xEA),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function6, "Control Gear:  Switch:  Reserved Function6 ", 1, 0xEB, true,
                false, false, false, 7, 0xEB),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function7, "Control Gear:  Switch:  Reserved Function7", 1, 0xEC, true,
                false, false, false, 7, 0xEC),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function8, "Control Gear:  Switch:  Reserved Function8", 1, 0xED, true,
                false, false, false, 7, 0xED),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function9, "Control Gear:  Switch:  Reserved Function9", 1, 0xEE, true,
                false, false, false, 7, 0xEE),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function10, "Control Gear:  Switch:  Reserved Function10", 1, 0xEF, true,
                false, false, false, 7, 0xEF),
            new DaliCmdT((byte)cg_sw_cmd.QueryFeatures, "Control Gear:  Switch:  Query Features", 1, 0xF0, true, false,
                true, false, 7, 0xF0),
            new DaliCmdT((byte)cg_sw_cmd.QuerySwitch_Status, "Control Gear:  Switch:  Query Switch Status", 1, 0xF1,
                true, false, true, false, 7, 0xF1),
            new DaliCmdT((byte)cg_sw_cmd.QueryUpOn_Threshold, "Control Gear:  Switch:  Query UpOn Threshold", 1, 0xF2,
                true, false, true, false, 7, 0xF2),
            new DaliCmdT((byte)cg_sw_cmd.QueryUpOff_Threshold, "Control Gear:  Switch:  Query UpOff Threshold", 1,
                0xF3, true, false, true, false, 7, 0xF3),
            new DaliCmdT((byte)cg_sw_cmd.QueryDownOn_Threshold, "Control Gear:  Switch:  Query DownOn Threshold", 1,
                0xF4, true, false, true, false, 7, 0xF4),
            new DaliCmdT((byte)cg_sw_cmd.QueryDownOff_Threshold,
                "Control Gear:  Switch:  Query DownOff Threshold", 1, 0xF5, true, false, true, false, 7, 0xF5),
            new DaliCmdT((byte)cg_sw_cmd.QueryError_HoldOff_Time,
                "Control Gear:  Switch:  Query Error HoldOff Time", 1, 0xF6, true, false, true, false, 7, 0xF6),
            new DaliCmdT((byte)cg_sw_cmd.QueryGearType, "Control Gear:  Switch:  Query GearType", 1, 0xF7, true,
                false, true, false, 7, 0xF7),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function11, "Control Gear:  Switch:  Reserved Function11", 1, 0xF8, true,
                false, false, false, 7, 0xF8),
            new DaliCmdT((byte)cg_sw_cmd.QueryRefRunning, "Control Gear:  Switch:  Query RefRunning", 1, 0xF9, true,
                false, true, false, 7, 0xF9),
            new DaliCmdT((byte)cg_sw_cmd.QueryRefMeasureFailed, "Control Gear:  Switch:  Query RefMeasureFailed", 1,
                0xFA, true, false, true, false, 7, 0xFA),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function12, "Control Gear:  Switch:  Reserved Function12", 1, 0xFB, true,
                false, false, false, 7, 0xFB),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function13, "Control Gear:  Switch:  Reserved Function13", 1, 0xFC, true,
                false, false, false, 7, 0xFC),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function14, "Control Gear:  Switch:  Reserved Function14", 1, 0xFD, true,
                false, false, false, 7, 0xFD),
            new DaliCmdT((byte)cg_sw_cmd.Reserved_Function15, "Control Gear:  Switch:  Reserved Function15", 1, 0xFE, true,
                false, false, false, 7, 0xFE),
            new DaliCmdT((byte)cg_sw_cmd.Test_QueryParameters, "Control Gear:  Switch:  Query Parameters(Test)", 1, 0xFE, true,
                false, false, false, 7, 0x3EA),

        };

        /// <summary>
        /// Blocking wrapper: AsyncContext.Run runs the async method on a single-threaded context
        /// and waits for it, so exceptions surface here rather than inside a Task.
        /// </summary>
        public DaliAnswer WriteToCGSwitch(byte busNo, CGAddr addr, cg_sw_cmd cmd, uint value = 0)
        {
            return AsyncContext.Run(async () => await WriteToCGSwitchAsync(busNo, addr, cmd, value));
        }

        /// <summary>
        /// Only the five store commands use value, copying it into DTR0 first; every other command
        /// ignores it. Example: Store_DTR_As_UpOn_Threshold with value 50 sends SetDtr0 with 50,
        /// then EnableDeviceType with 7, then the addressed 0xE1 command.
        /// </summary>
        public async Task<DaliAnswer> WriteToCGSwitchAsync(byte busNo, CGAddr addr, cg_sw_cmd cmd, uint value = 0)
        {
            // Pulls the address byte, the code and the answer and repeat flags from the table
            // entry matching cmd; cmdAddr is adjusted for the target further down.
            FindCmdDetails(DaliCgSwitchCmd, (int)cmd, out var cmdAddr, out var cmdCode, out bool needAnswer, out bool needRepeat);

            // The range test relies on the five store commands having enum values between these
            // two bounds, so a new command placed between them would also write DTR0.
            if (cmd >= cg_sw_cmd.Store_DTR_As_UpOn_Threshold && cmd <= cg_sw_cmd.Store_DTR_As_Error_HoldOff_Time)
                await WriteToCGStandardAsync(busNo, addr, CGStdCmd.SetDtr0, value);

            // Enable device type has to be the frame sent immediately before the extended command,
            // which is why it follows the DTR0 write; swapping the two would separate it from the
            // command it enables.
            await WriteToCGStandardAsync(busNo, addr, CGStdCmd.EnableDeviceType, 0x07);

            // cmdAddr is passed by reference, so the address byte taken from the table is changed
            // in place for addr before sending.
            GenerateDaliCgAddress(addr, ref cmdAddr);

            // Both flags come from the table entry, so the caller cannot choose whether a reply is
            // awaited.
            return await SendCgCmd(busNo, cmdAddr, cmdCode, needAnswer, needRepeat);
        }
    }
}

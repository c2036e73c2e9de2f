using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    public class DaliCmdCgSwitch : DaliCmdCgStd
    {
        public DaliCmdCgSwitch(ClientInterface.IDaliTransport transport) : base(transport)
        {
        }
        
        /// <summary>
        /// One row per switch command; the enum value in the first field is the lookup key that
        /// FindCmdDetails uses. The table order does not have to follow the enum.
        /// </summary>
        public static readonly DaliCmdT[] DaliCgSwitchCmd =
       {
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_REFSYSTEMPOWER, "Control Gear:  Switch:  RefSysPower", 1, 0xE0, true,
                false, false, true, 7, 0xE0),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_STORE_DTR_AS_UPON_THRESHOLD, "Control Gear:  Switch:  Store DTR As UpOn Threshold", 1, 0xE1, true, true, false, true, 7,
                0xE1),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_STORE_DTR_AS_UPOFF_THRESHOLD, "Control Gear:  Switch:  Store DTR As UpOff Threshold", 1, 0xE2, true, true, false, true,
                7, 0xE2),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_STORE_DTR_AS_DOWNON_THRESHOLD, "Control Gear:  Switch:  Store DTR As DownOn Threshold", 1, 0xE3, true, true, false,
                true, 7, 0xE3),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_STORE_DTR_AS_DOWNOFF_THRESHOLD,
                "Control Gear:  Switch:  Store DTR As DownOff Threshold", 1, 0xE4, true, true, false, true, 7, 0xE4),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_STORE_DTR_AS_ERROR_HOLDOFF_TIME,
                "Control Gear:  Switch:  Store DTR As Error HoldOff Time", 1, 0xE5, true, true, false, true, 7,
                0xE5),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN1, "Control Gear:  Switch:  Reserved Function1", 1, 0xE6, true,
                false, false, false, 7, 0xE6),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN2, "Control Gear:  Switch:  Reserved Function2", 1, 0xE7, true,
                false, false, false, 7, 0xE7),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN3, "Control Gear:  Switch:  Reserved Function3", 1, 0xE8, true,
                false, false, false, 7, 0xE8),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN4, "Control Gear:  Switch:  Reserved Function4", 1, 0xE9, true,
                false, false, false, 7, 0xE9),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN5, "Control Gear:  Switch:  Reserved Function5 ", 1, 0xEA, true,
                false, false, false, 7, 0xEA),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN6, "Control Gear:  Switch:  Reserved Function6 ", 1, 0xEB, true,
                false, false, false, 7, 0xEB),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN7, "Control Gear:  Switch:  Reserved Function7", 1, 0xEC, true,
                false, false, false, 7, 0xEC),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN8, "Control Gear:  Switch:  Reserved Function8", 1, 0xED, true,
                false, false, false, 7, 0xED),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN9, "Control Gear:  Switch:  Reserved Function9", 1, 0xEE, true,
                false, false, false, 7, 0xEE),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN10, "Control Gear:  Switch:  Reserved Function10", 1, 0xEF, true,
                false, false, false, 7, 0xEF),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_FEATURES, "Control Gear:  Switch:  Query Features", 1, 0xF0, true, false,
                true, false, 7, 0xF0),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_SWITCH_STATUS, "Control Gear:  Switch:  Query Switch Status", 1, 0xF1,
                true, false, true, false, 7, 0xF1),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_UPON_THRESHOLD, "Control Gear:  Switch:  Query UpOn Threshold", 1, 0xF2,
                true, false, true, false, 7, 0xF2),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_UPOFF_THRESHOLD, "Control Gear:  Switch:  Query UpOff Threshold", 1,
                0xF3, true, false, true, false, 7, 0xF3),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_DOWNON_THRESHOLD, "Control Gear:  Switch:  Query DownOn Threshold", 1,
                0xF4, true, false, true, false, 7, 0xF4),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_DOWNOFF_THRESHOLD,
                "Control Gear:  Switch:  Query DownOff Threshold", 1, 0xF5, true, false, true, false, 7, 0xF5),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_ERROR_HOLDOFF_TIME,
                "Control Gear:  Switch:  Query Error HoldOff Time", 1, 0xF6, true, false, true, false, 7, 0xF6),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_GEAR_TYPE, "Control Gear:  Switch:  Query GearType", 1, 0xF7, true,
                false, true, false, 7, 0xF7),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN11, "Control Gear:  Switch:  Reserved Function11", 1, 0xF8, true,
                false, false, false, 7, 0xF8),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_REFRUNNING, "Control Gear:  Switch:  Query RefRunning", 1, 0xF9, true,
                false, true, false, 7, 0xF9),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_REFMEASUREFAILED, "Control Gear:  Switch:  Query RefMeasureFailed", 1,
                0xFA, true, false, true, false, 7, 0xFA),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN12, "Control Gear:  Switch:  Reserved Function12", 1, 0xFB, true,
                false, false, false, 7, 0xFB),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN13, "Control Gear:  Switch:  Reserved Function13", 1, 0xFC, true,
                false, false, false, 7, 0xFC),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN14, "Control Gear:  Switch:  Reserved Function14", 1, 0xFD, true,
                false, false, false, 7, 0xFD),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_RESERVED_FUN15, "Control Gear:  Switch:  Reserved Function15", 1, 0xFE, true,
                false, false, false, 7, 0xFE),
            new DaliCmdT((byte)cg_sw_cmd.CG_SWITCH_QUERY_PARAMETERS, "Control Gear:  Switch:  Query Parameters(Test)", 1, 0xFE, true,
                false, false, false, 7, 0x3EA),

        };

        /// <summary>
        /// Blocking wrapper that runs the async version inside its own AsyncContext, so it can be
        /// called from a UI thread without deadlocking on a captured synchronization context.
        /// </summary>
        public DaliAnswer WriteToCGSwitch(byte busNo, CGAddr addr, cg_sw_cmd cmd, uint value = 0)
        {
            return AsyncContext.Run(async () => await WriteToCGSwitchAsync(busNo, addr, cmd, value));
        }

        /// <summary>
        /// Sends a switch-gear command to one address: a store command first loads DTR0 with the
        /// value, then device type 7 is enabled, then the command frame goes out.
        /// </summary>
        public async Task<DaliAnswer> WriteToCGSwitchAsync(byte busNo, CGAddr addr, cg_sw_cmd cmd, uint value = 0)
        {
            // Looks the command up by its enum value in DaliCgSwitchCmd, so every value passed
            // here needs a row in that table.
            FindCmdDetails(DaliCgSwitchCmd, (int)cmd, out var cmdAddr, out var cmdCode, out bool needAnswer, out bool needRepeat);

            // This range check relies on the enum order: every value from UpOn threshold to Error
            // HoldOff time must be a store-from-DTR command, or DTR0 is loaded for the wrong
            // commands.
            if (cmd >= cg_sw_cmd.CG_SWITCH_STORE_DTR_AS_UPON_THRESHOLD && cmd <= cg_sw_cmd.CG_SWITCH_STORE_DTR_AS_ERROR_HOLDOFF_TIME)
                await WriteToCGStandardAsync(busNo, addr, CGStdCmd.SetDtr0, value);

            // Enable Device Type 7 has to be the frame sent immediately before the switch command,
            // so it follows the DTR0 write rather than coming before it.
            await WriteToCGStandardAsync(busNo, addr, CGStdCmd.EnableDeviceType, 0x07);

            // Rewrites the looked-up command address so it targets the requested control-gear
            // address.
            GenerateDaliCgAddress(addr, ref cmdAddr);

            return await SendCgCmd(busNo, cmdAddr, cmdCode, needAnswer, needRepeat);
        }
    }
}

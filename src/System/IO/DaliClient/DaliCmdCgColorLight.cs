/*
 * Drives colour-control gear. DaliCgCrLightCmd maps each cg_cr_cmd to an opcode in 0xE0..0xFE,
 * with device type 8 in every entry. WriteToCGColorLightAsync spreads the bytes of value over
 * DTR0, DTR1 and DTR2 as each command requires, sends EnableDeviceType 8, and then sends the
 * command frame. All DTR and enable writes go through the inherited WriteToCGStandardAsync, so one
 * call can put up to five frames on the bus in a fixed order. WriteToCGColorLight is the blocking
 * wrapper.
 */
using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Derives from DaliCmdCgStd, whose standard commands provide the DTR writes and the
    /// enable-device-type write used below.
    /// </summary>
    public class DaliCmdCgColorLight : DaliCmdCgStd
    {
        // Constructor
        public DaliCmdCgColorLight( IDaliTransport transport ) : base( transport )
        {
        }


        #region Control Gear - CRLight Command Table

        //
        // Control_Gear_-_CRLight_Command_Table
        // Key: Command No.
        // Value: Bit 0~7 = Command Address
        //        Bit 8~15 = Command Code
        //        Bit 16~23 = Need Answer, 1: Need Answer, 0: No Answer
        //        Bit 24~27 = Need Repeat, 1: Need Repeat, 0: No Repeate and send once
        //
        public static readonly DaliCmdT[] DaliCgCrLightCmd = new DaliCmdT[]
        {
            new DaliCmdT( (int) cg_cr_cmd.Set_Temp_X_Coordinate,
                "Control Gear:  CRLight:  Set Temp X Coordinate", 1 /*1 Version*/, 0xE0, true, true, false, false, 8,
                0xE0 ),
            new DaliCmdT( (int) cg_cr_cmd.Set_Temp_Y_Coordinate,
                "Control Gear:  CRLight:  Set Temp Y Coordinate", 1 /*1 Version*/, 0xE1, true, true, false, false, 8,
                0xE1 ),
            new DaliCmdT( (int) cg_cr_cmd.Activate, "Control Gear:  CRLight:  Activate", 1 /*1 Version*/, 0xE2, true,
                false, false, false, 8, 0xE2 ),
            new DaliCmdT( (int) cg_cr_cmd.X_Coordinate_StepUp,
                "Control Gear:  CRLight:  X Coordinate Step Up", 1 /*1 Version*/, 0xE3, true, false, false, false, 8,
                0xE3 ),
            new DaliCmdT( (int) cg_cr_cmd.X_Coordinate_StepDown,
                "Control Gear:  CRLight:  X Coordinate Step Down", 1 /*1 Version*/, 0xE4, true, false, false, false, 8,
                0xE4 ),
            new DaliCmdT( (int) cg_cr_cmd.Y_Coordinate_StepUp,
                "Control Gear:  CRLight:  Y Coordinate Step Up", 1 /*1 Version*/, 0xE5, true, false, false, false, 8,
                0xE5 ),
            new DaliCmdT( (int) cg_cr_cmd.Y_Coordinate_StepDown,
                "Control Gear:  CRLight:  Y Coordinate Step Down", 1 /*1 Version*/, 0xE6, true, false, false, false, 8,
                0xE6 ),
            new DaliCmdT( (int) cg_cr_cmd.Set_Temp_TC, "Control Gear:  CRLight:  Set Temp TC", 1 /*1 Version*/, 0xE7,
                true, true, false, false, 8, 0xE7 ),
            new DaliCmdT( (int) cg_cr_cmd.TC_StepCooler, "Control Gear:  CRLight:  TC Step Cooler", 1 /*1 Version*/,
                0xE8, true, false, false, false, 8, 0xE8 ),
            new DaliCmdT( (int) cg_cr_cmd.TC_StepWarmer, "Control Gear:  CRLight:  TC Step Warmer", 1 /*1 Version*/,
                0xE9, true, false, false, false, 8, 0xE9 ),
            new DaliCmdT( (int) cg_cr_cmd.Set_N_Level, "Control Gear:  CRLight:  Set N Level", 1 /*1 Version*/, 0xEA,
                true, true, false, false, 8, 0xEA ),
            new DaliCmdT( (int) cg_cr_cmd.Set_RGB_Level, "Control Gear:  CRLight:  Set RGB Level", 1 /*1 Version*/, 0xEB,
                true, true, false, false, 8, 0xEB ),
            new DaliCmdT( (int) cg_cr_cmd.Set_WAF_Level, "Control Gear:  CRLight:  Set WAF Level", 1 /*1 Version*/, 0xEC,
                true, true, false, false, 8, 0xEC ),
            new DaliCmdT( (int) cg_cr_cmd.Set_RGBWAF_Control,
                "Control Gear:  CRLight:  Set RGBWAF Control", 1 /*1 Version*/, 0xED, true, true, false, false, 8,
                0xED ),
            new DaliCmdT( (int) cg_cr_cmd.Copy_Report_To_Temp,
                "Control Gear:  CRLight:  Copy Report To Temp", 1 /*1 Version*/, 0xEE, true, false, false, false, 8,
                0xEE ),
            new DaliCmdT( (int) cg_cr_cmd.Reserved_Function1,
                "Control Gear:  CRLight:  Reserved Function1", 1 /*1 Version*/, 0xEF, true, false, false, false, 8,
                0xEF ),
            new DaliCmdT( (int) cg_cr_cmd.Store_TY_N, "Control Gear:  CRLight:  Store TY N", 1 /*1 Version*/, 0xF0,
                true, true, false, true, 8, 0xF0 ),
            new DaliCmdT( (int) cg_cr_cmd.Store_XY_N, "Control Gear:  CRLight:  Store XY N", 1 /*1 Version*/, 0xF1,
                true, true, false, true, 8, 0xF1 ),
            new DaliCmdT( (int) cg_cr_cmd.Store_TC_Limit, "Control Gear:  CRLight:  Store TC Limit", 1 /*1 Version*/,
                0xF2, true, true, false, true, 8, 0xF2 ),
            new DaliCmdT( (int) cg_cr_cmd.Store_Gear_FeatureStatus,
                "Control Gear:  CRLight:  Store Gear FeatureStatus", 1 /*1 Version*/, 0xF3, true, true, false, true, 8,
                0xF3 ),
            new DaliCmdT( (int) cg_cr_cmd.Reserved_Function2,
                "Control Gear:  CRLight:  Reserved Function2", 1 /*1 Version*/, 0xF4, true, false, false, true, 8,
                0xF4 ),
            new DaliCmdT( (int) cg_cr_cmd.Assign_ColorToLinkedChannel,
                "Control Gear:  CRLight:  Assign Color To Linked Channel", 1 /*1 Version*/, 0xF5, true, true, false,
                true, 8, 0xF5 ),
            new DaliCmdT( (int) cg_cr_cmd.Start_AutoCalibration,
                "Control Gear:  CRLight:  Start AutoCalibration", 1 /*1 Version*/, 0xF6, true, false, false, true, 8,
                0xF6 ),
            new DaliCmdT( (int) cg_cr_cmd.QueryGearFeatureStatus,
                "Control Gear:  CRLight:  Query Gear Feature Status", 1 /*1 Version*/, 0xF7, true, false, true, false, 8,
                0xF7 ),
            new DaliCmdT( (int) cg_cr_cmd.QueryColorStatus, "Control Gear:  CRLight:  Query Color Status",
                1 /*1 Version*/, 0xF8, true, false, true, false, 8, 0xF8 ),
            new DaliCmdT( (int) cg_cr_cmd.QueryColorTypeFeatures,
                "Control Gear:  CRLight:  Query Color Type Features", 1 /*1 Version*/, 0xF9, true, false, true, false, 8,
                0xF9 ),
            new DaliCmdT( (int) cg_cr_cmd.QueryColorValue, "Control Gear:  CRLight:  Query ColorValue",
                1 /*1 Version*/, 0xFA, true, true, true, false, 8, 0xFA ),
            new DaliCmdT( (int) cg_cr_cmd.QueryRGBWAF_Control,
                "Control Gear:  CRLight:  Query RGBWAF Control", 1 /*1 Version*/, 0xFB, true, false, true, false, 8,
                0xFB ),
            new DaliCmdT( (int) cg_cr_cmd.QueryAssignedColor, "Control Gear:  CRLight:  Query Assigned Color",
                1 /*1 Version*/, 0xFC, true, true, true, false, 8, 0xFC ),
            new DaliCmdT( (int) cg_cr_cmd.Reserved_Function3,
                "Control Gear:  CRLight:  Reserved Function3", 1 /*1 Version*/, 0xFD, true, false, false, false, 8,
                0xFD ),
            new DaliCmdT( (int) cg_cr_cmd.Reserved_Function4,
                "Control Gear:  CRLight:  Reserved Function4", 1 /*1 Version*/, 0xFE, true, false, false, false, 8,
                0xFE ),
        };

        #endregion

        #region DaliCmdCgColorLight API Method

        //
        // This function defines Control Gear ColorLight command entry for method "WriteToCGColorLight***".
        // Method "WriteToCGStd***" can use it to send command to Control Gear directly.
        //
        public DaliAnswer WriteToCGColorLight( byte busNo, CGAddr addr, cg_cr_cmd cmd, uint value = 0 )
        {
            // Blocks on a private AsyncContext until the whole frame sequence has been sent. It
            // returns the final command's answer, or rethrows an exception from any step.
            return AsyncContext.Run(async () =>
                await WriteToCGColorLightAsync(busNo, addr, cmd, value));
        }

        //This function defines Control Gear ColorLight command entry for method "WriteToCGColorLight***".
        //Method "WriteToCGStd***" can use it to send command to Control Gear directly.
        public async Task<DaliAnswer> WriteToCGColorLightAsync( byte busNo, CGAddr addr, cg_cr_cmd cmd, uint value = 0 )
        {
            // Filled from the colour table. cmdAddr is reworked for addr below, and cmdCode is the
            // opcode, sent unchanged.
            byte cmdAddr, cmdCode;
            bool needAnswer, needRepeat;
            // A cg_cr_cmd member that is added later also needs an entry in DaliCgCrLightCmd for
            // this lookup to resolve it.
            FindCmdDetails(DaliCgCrLightCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            // On a little-endian host, value 0x00123456 gives {0x56, 0x34, 0x12, 0x00}. No branch
            // below ever reads byte 3.
            byte[] bytes = BitConverter.GetBytes( value );
            // Three-byte setters put bytes 0, 1 and 2 into DTR0, DTR1 and DTR2. With value
            // 0x00123456, DTR0 gets 0x56, DTR1 gets 0x34 and DTR2 gets 0x12, and any bits above 24
            // are ignored.
            if (cmd == cg_cr_cmd.Set_RGB_Level
                || cmd == cg_cr_cmd.Set_WAF_Level
                || cmd == cg_cr_cmd.Set_N_Level
                || cmd == cg_cr_cmd.Store_TC_Limit
                || cmd == cg_cr_cmd.Store_TY_N)
            {
                // Each write is awaited, so the three DTRs are on the bus in increasing order
                // before the enable and the command follow.
                await WriteToCGStandardAsync( busNo, addr, CGStdCmd.SetDtr0, bytes[ 0 ] );
                await WriteToCGStandardAsync( busNo, addr, CGStdCmd.SetDtr1, bytes[ 1 ] );
                await WriteToCGStandardAsync( busNo, addr, CGStdCmd.SetDtr2, bytes[ 2 ] );
            }
            else if (cmd == cg_cr_cmd.Set_Temp_X_Coordinate
                || cmd == cg_cr_cmd.Set_Temp_Y_Coordinate
                || cmd == cg_cr_cmd.Set_Temp_TC)
            {
                // Two-byte setters: value 0x1234 puts 0x34 in DTR0 and 0x12 in DTR1. DTR2 is not
                // written and keeps whatever it last held.
                await WriteToCGStandardAsync( busNo, addr, CGStdCmd.SetDtr0, bytes[ 0 ] );
                await WriteToCGStandardAsync( busNo, addr, CGStdCmd.SetDtr1, bytes[ 1 ] );
            }
            else if (cmd == cg_cr_cmd.Set_RGBWAF_Control
                || cmd == cg_cr_cmd.Assign_ColorToLinkedChannel
                || cmd == cg_cr_cmd.Store_Gear_FeatureStatus
                || cmd == cg_cr_cmd.QueryColorValue
                || cmd == cg_cr_cmd.QueryAssignedColor)
            {
                // Only DTR0 is written here. The group includes two queries, so QueryColorValue
                // and QueryAssignedColor also take their argument from the low byte of value.
                await WriteToCGStandardAsync( busNo, addr, CGStdCmd.SetDtr0, bytes[ 0 ] );
            }
            else if (cmd == cg_cr_cmd.Store_XY_N)
            {
                // Store_XY_N is the only case whose low byte goes to DTR2 instead of DTR0, and
                // DTR0 and DTR1 stay untouched. For example, value 3 sets DTR2 to 3.
                await WriteToCGStandardAsync( busNo, addr, CGStdCmd.SetDtr2, bytes[ 0 ] );
            }

            // Commands in none of the branches, such as Activate, the step commands and most
            // queries, come straight here. The enable is sent after all DTR writes and just before
            // the command, because in DALI an enable applies only to the next command; a DTR write
            // placed between them would use it up. The 8 matches the device-type column of every
            // entry in the table.
            await WriteToCGStandardAsync( busNo, addr, CGStdCmd.EnableDeviceType, 8u );
            // Must follow the lookup, since it rewrites the cmdAddr the lookup produced, using
            // addr.
            GenerateDaliCgAddress( addr, ref cmdAddr );
            // Unlike SendCdCmd, no data byte is passed here; every parameter travels in the DTRs.
            // The returned answer is for this frame alone.
            return await SendCgCmd( busNo, cmdAddr, cmdCode, needAnswer, needRepeat );
        }

        #endregion
    }
}

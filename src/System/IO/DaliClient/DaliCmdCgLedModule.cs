/*
 * Sends DALI LED-module extended commands to control gear, either blocking or async, using the
 * same sequence as the emergency-light client. WriteToCGLedModuleAsync finds the command's details
 * in the static DaliCgLedModuleCmd table by enum value. It loads DTR0 for the two commands that
 * take a parameter, then sends Enable Device Type 6, applies the target address, and sends the
 * command. The answer to that last send is the only result returned. The class keeps no state of
 * its own, and the table is shared by all instances.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Relies on DaliCmdCgStd for the standard commands and for the table lookup, addressing and
    /// send helpers used below.
    /// </summary>
    public class DaliCmdCgLedModule : DaliCmdCgStd
    {
        /// <summary>
        /// The constructor only forwards the transport to the base class.
        /// </summary>
        public DaliCmdCgLedModule(System.IO.ClientInterface.IDaliTransport transport) : base(transport)
        {
        }

        //************************
        //* Standard Commands
        //************************

        /// <summary>
        /// Write To CG LED Module Function Set GEAR(CGAddr)
        /// Result: DaliAnswer - check the required results from CGLedModule Fucntion CmdList  
        /// </summary>
        public DaliAnswer WriteToCGLedModule(byte busNo, CGAddr addr, cg_lm_cmd cmd, uint value = 0)
        {
            // Blocks until the async method completes by running it inside an AsyncContext, whose
            // continuations run on the calling thread.
            return Nito.AsyncEx.AsyncContext.Run(async () => await WriteToCGLedModuleAsync(busNo, addr, cmd, value));
        }

        /// <summary>
        /// Write To CG LED Module Async
        /// Result: DaliAnswer - check the required results from CGLedModule Fucntion CmdList  
        /// </summary>
        public async Task<DaliAnswer> WriteToCGLedModuleAsync(byte busNo, CGAddr addr, cg_lm_cmd cmd, uint value = 0)
        {
            // These four locals are filled by FindCmdDetails through out parameters before any of
            // them is read.
            byte cmdAddr;
            byte cmdCode;
            bool needAnswer;
            bool needRepeat;

            // The search is by the enum value cast to int. Because of this, two entries that share
            // a command code can still be told apart by their enum value.
            FindCmdDetails(DaliCgLedModuleCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            // Only these two commands carry a parameter, and it travels in DTR0. For example,
            // Select_Dim_Curve with value = 1 sends SetDtr0 with 1 before the extended command.
            // Every other command ignores value.
            if(cg_lm_cmd.Select_Dim_Curve == cmd 
                || cg_lm_cmd.Store_DTR_As_Fast_Fade_Time == cmd)
            {
                // This write must come before Enable Device Type so that nothing else is sent
                // between the enable and the extended command. Its answer is discarded.
                await WriteToCGStandardAsync(busNo, addr, CGStdCmd.SetDtr0, value);
            }

            // Device type 6 is enabled before every LED-module command, including the reserved
            // entries and the test entry.
            await WriteToCGStandardAsync(busNo, addr, CGStdCmd.EnableDeviceType, 6);
            // The command byte taken from the table is updated in place from addr. Only this local
            // copy changes, not the table.
            GenerateDaliCgAddress(addr, ref cmdAddr); // Addressing the driver will cover the target address
            // Whether the call waits for a reply, and whether the frame is repeated, depends on
            // the entry's needAnswer and needRepeat flags. This is the DaliAnswer returned to both
            // the sync and async callers.
            return await SendCgCmd(busNo, cmdAddr, cmdCode, needAnswer, needRepeat);
        }

        /// <summary>
        /// The array reference is readonly but its elements are not. Entries run from code 0xE0
        /// upward one step at a time, except that the last entry reuses 0xFE.
        /// </summary>
        public static readonly DaliCmdT[] DaliCgLedModuleCmd  = 
        {
            new DaliCmdT((int)cg_lm_cmd.RefSysPower, "Control Gear:  LedModule:  RefSysPower"                     , 1, 0xE0, true , false, false, true , 6, 0xE0), // Start Measurement

            new DaliCmdT((int)cg_lm_cmd.Enable_Current_Protector, "Control Gear:  LedModule:  Enable Current Protector"             , 1, 0xE1, true , false, false, true , 6, 0xE1), // Enable Current Protector
            new DaliCmdT((int)cg_lm_cmd.Disable_Current_Protector, "Control Gear:  LedModule:  Disable Current Protector"             , 1, 0xE2, true , false, false, true , 6, 0xE2), // Dsiable Current Protector

            new DaliCmdT((int)cg_lm_cmd.Select_Dim_Curve, "Control Gear:  LedModule:  Select Dim Curve"                 , 1, 0xE3, true , true , false, true , 6, 0xE3), // Select Dim Curve
            new DaliCmdT((int)cg_lm_cmd.Store_DTR_As_Fast_Fade_Time, "Control Gear:  LedModule:  Store DTR As Fast Fade Time"           , 1, 0xE4, true , true , false, true , 6, 0xE4), // Store DTR As Fast Fade Time


            new DaliCmdT((int)cg_lm_cmd.Reserved_Function1, "Control Gear:  LedModule:  Reserved Function1"                , 1, 0xE5, true , false, false, false, 6, 0xE5), // Reserved
            new DaliCmdT((int)cg_lm_cmd.Reserved_Function2, "Control Gear:  LedModule:  Reserved Function2"                , 1, 0xE6, true , false, false, false, 6, 0xE6), // Reserved
            new DaliCmdT((int)cg_lm_cmd.Reserved_Function3, "Control Gear:  LedModule:  Reserved Function3"                , 1, 0xE7, true , false, false, false, 6, 0xE7), // Reserved
            new DaliCmdT((int)cg_lm_cmd.Reserved_Function4, "Control Gear:  LedModule:  Reserved Function4"                , 1, 0xE8, true , false, false, false, 6, 0xE8), // Reserved
            new DaliCmdT((int)cg_lm_cmd.Reserved_Function5, "Control Gear:  LedModule:  Reserved Function5"                , 1, 0xE9, true , false, false, false, 6, 0xE9), // Reserved
            new DaliCmdT((int)cg_lm_cmd.Reserved_Function6, "Control Gear:  LedModule:  Reserved Function6 "               , 1, 0xEA, true , false, false, false, 6, 0xEA), // Reserved
            new DaliCmdT((int)cg_lm_cmd.Reserved_Function7, "Control Gear:  LedModule:  Reserved Function7"                , 1, 0xEB, true , false, false, false, 6, 0xEB), // Reserved
            new DaliCmdT((int)cg_lm_cmd.Reserved_Function8, "Control Gear:  LedModule:  Reserved Function8"                , 1, 0xEC, true , false, false, false, 6, 0xEC), // Reserved

            new DaliCmdT((int)cg_lm_cmd.QueryGearType, "Control Gear:  LedModule:  Query GearType"                   , 1, 0xED, true , false, true , false, 6, 0xED), // Query Gear_Type
            new DaliCmdT((int)cg_lm_cmd.QueryDimCurve, "Control Gear:  LedModule:  Query DimCurve"                    , 1, 0xEE, true , false, true , false, 6, 0xEE), // Query Dim_Curve
            new DaliCmdT((int)cg_lm_cmd.QueryPossibleOpMode, "Control Gear:  LedModule:  Query Possible Operation Mode"      , 1, 0xEF, true , false, true , false, 6, 0xEF), // Query Possible Operation Mode
            new DaliCmdT((int)cg_lm_cmd.QueryFeatures, "Control Gear:  LedModule:  Query Features"                    , 1, 0xF0, true , false, true , false, 6, 0xF0), // Query Features


            new DaliCmdT((int)cg_lm_cmd.QueryFailureStatus, "Control Gear:  LedModule:  Query Failure Status"               , 1, 0xF1, true , false, true , false, 6, 0xF1), // Query Failure_Status
            new DaliCmdT((int)cg_lm_cmd.QueryShortCircuit, "Control Gear:  LedModule:  Query Short Circuit"                , 1, 0xF2, true , false, true , false, 6, 0xF2), // Query Short Cirucit
            new DaliCmdT((int)cg_lm_cmd.QueryOpenCircuit, "Control Gear:  LedModule:  Query Open Circuit"                 , 1, 0xF3, true , false, true , false, 6, 0xF3), // Query Open Circuit
            new DaliCmdT((int)cg_lm_cmd.QueryLoadDecrease, "Control Gear:  LedModule:  Query Load Decrease"                , 1, 0xF4, true , false, true , false, 6, 0xF4), // Query Load Decrease
            new DaliCmdT((int)cg_lm_cmd.QueryLoadIncrease, "Control Gear:  LedModule:  Query Load Increase"                , 1, 0xF5, true , false, true , false, 6, 0xF5), // Query Load Increase
            new DaliCmdT((int)cg_lm_cmd.QueryCurrentProtectorActive, "Control Gear:  LedModule:  Query Current Protector Active"     , 1, 0xF6, true , false, true , false, 6, 0xF6), // Query Current Protector Active
            new DaliCmdT((int)cg_lm_cmd.QueryThermalShutDown, "Control Gear:  LedModule:  Query Thermal Shut Down"            , 1, 0xF7, true , false, true , false, 6, 0xF7), // Query Thermal Shut Down
            new DaliCmdT((int)cg_lm_cmd.QueryThermalLevOverload, "Control Gear:  LedModule:  Query Thermal Level Overload"      , 1, 0xF8, true , false, true , false, 6, 0xF8), // Query Thermal Level Overload
            new DaliCmdT((int)cg_lm_cmd.QueryRefRunning, "Control Gear:  LedModule:  Query RefRunning"                   , 1, 0xF9, true , false, true , false, 6, 0xF9), // Query Ref Running 
            new DaliCmdT((int)cg_lm_cmd.QueryRefMeasureFailed, "Control Gear:  LedModule:  Query RefMeasureFailed"            , 1, 0xFA, true , false, true , false, 6, 0xFA), // Query Ref Measure Failed
            new DaliCmdT((int)cg_lm_cmd.QueryCurrentProtectorEnable, "Control Gear:  LedModule:  Query Current Protector Enable" , 1, 0xFB, true , false, true , false, 6, 0xFB), // Query Current Protector Enable
            new DaliCmdT((int)cg_lm_cmd.QueryOperationMode, "Control Gear:  LedModule:  Query Operation Mode"                , 1, 0xFC, true , false, true , false, 6, 0xFC), // Query Operation Mode
            new DaliCmdT((int)cg_lm_cmd.QueryFastFadeTime, "Control Gear:  LedModule:  Query Fast Fade Time"                , 1, 0xFD, true , false, true , false, 6, 0xFD), // Query Fast Fade Time
            new DaliCmdT((int)cg_lm_cmd.QueryMinFastFadeTime, "Control Gear:  LedModule:  Query Min Fast Fade Time"            , 1, 0xFE, true , false, true , false, 6, 0xFE), // Query Min Fast Fade Time



            new DaliCmdT((int)cg_lm_cmd.Test_QueryParameters, "Control Gear:  LedModule:  Query Parameters(Test)"                       , 1, 0xFE, true , false, false, false, 6, 0x3E9), // Query Parameters(0x3E9)
        };
    }
}

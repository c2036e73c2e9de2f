/*
 * Sends DALI emergency-lighting extended commands to control gear, either blocking or async.
 * WriteToCGEmLightAsync looks the command up by its enum value in the static DaliCgEmLightCmd
 * table. It loads the caller's value into DTR0 for the commands that need it, then sends Enable
 * Device Type 1, applies the target address to the command, and sends it. Only the answer to that
 * final command is returned. The class keeps no state of its own; the table is static and shared
 * by every instance.
 */
using System.IO.DaliClient;
using System.Threading.Tasks;

namespace System.IO.DaliClient
{
    using System.IO.ClientInterface;

    /// <summary>
    /// Inherits the standard command set and reuses the base helpers WriteToCGStandardAsync,
    /// FindCmdDetails, GenerateDaliCgAddress and SendCgCmd for every send.
    /// </summary>
    public class DaliCmdCgEmLight : DaliCmdCgStd
    {
        /// <summary>
        /// All transport handling is left to the base class.
        /// </summary>
        public DaliCmdCgEmLight(IDaliTransport transport) : base(transport)
        {
        }

        //************************
        //* Standard Commands
        //************************

        /// <summary>
        /// Write To CG EmergencyLight Function Set GEAR(CGAddr)
        /// Result: DaliAnswer - check the required results from CGEmLight CmdList  
        /// </summary>
        public DaliAnswer WriteToCGEmLight(byte busNo, CGAddr addr, cg_em_cmd cmd, uint value = 0)
        {
            // AsyncContext.Run blocks the caller until the async send finishes and runs its
            // continuations on the calling thread, so this wrapper returns the same DaliAnswer as
            // the async method.
            return Nito.AsyncEx.AsyncContext.Run(async () => await WriteToCGEmLightAsync(busNo, addr, cmd, value));
        }

        /// <summary>
        /// Write To CG Emergency Light Async
        /// Result: DaliAnswer - check the required results from CGEmLight CmdList  
        /// </summary>
        public async Task<DaliAnswer> WriteToCGEmLightAsync(byte busNo, CGAddr addr, cg_em_cmd cmd, uint value = 0)
        {
            // Declared without values because FindCmdDetails fills all four through out
            // parameters.
            byte cmdAddr;
            byte cmdCode;
            bool needAnswer;
            bool needRepeat;

            // The lookup key is the integer value of cmd, matched against the first argument of
            // each DaliCmdT in the table, not against the position of the entry.
            FindCmdDetails(DaliCgEmLightCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            // The range test compares enum values, so it covers Store_DTR_As_Emergency_Level
            // through Store_DTR_As_ProlongTime inclusive, and any member declared between them
            // would also get the DTR write. For example, cmd = Store_DTR_As_FT_Interval with value
            // = 5 sends SetDtr0 with 5 first. For any command not matched here, value is ignored.
            if(((cg_em_cmd.Store_DTR_As_Emergency_Level <= cmd) && (cmd <= cg_em_cmd.Store_DTR_As_ProlongTime)) || (cg_em_cmd.QueryTestTiming == cmd) || (cg_em_cmd.Perform_Dtr_Select_Func == cmd))
            {
                // The DTR load is sent before Enable Device Type so that the enable immediately
                // precedes the extended command it applies to. The answer to this send is
                // discarded.
                await WriteToCGStandardAsync(busNo, addr, CGStdCmd.SetDtr0, value);
            }

            // Sent before every command in this class, so each call puts at least two frames on
            // the bus, or three when DTR is loaded.
            await WriteToCGStandardAsync(busNo, addr, CGStdCmd.EnableDeviceType, 1);
            // cmdAddr comes from the table entry and is rewritten in place from addr, so the table
            // entry itself stays unchanged.
            GenerateDaliCgAddress(addr, ref cmdAddr); // Addressing the driver will cover the target address
            // Only this answer reaches the caller. The needAnswer and needRepeat flags come
            // straight from the table entry.
            return await SendCgCmd(busNo, cmdAddr, cmdCode, needAnswer, needRepeat);
        }

        /// <summary>
        /// The readonly modifier fixes only the array reference, so the elements could still be
        /// replaced at run time. The command codes rise by one per entry, from 0xE0 to 0xFE.
        /// </summary>
        public static readonly DaliCmdT[] DaliCgEmLightCmd  = 
        {
            new DaliCmdT((int)cg_em_cmd.Rest, "Control Gear:  EMLight:  Rest"                               ,  1, 0xE0, true , false, false, true , 1, 0xE0),
            new DaliCmdT((int)cg_em_cmd.Inhibit, "Control Gear:  EMLight:  Inhibit"                           ,  1, 0xE1, true , false, false, true , 1, 0xE1),
            new DaliCmdT((int)cg_em_cmd.ReLigt_RstInhibit, "Control Gear:  EMLight:  ReLigt RstInhibit"        ,  1, 0xE2, true , false, false, true , 1, 0xE2),

            new DaliCmdT((int)cg_em_cmd.Start_FT, "Control Gear:  EMLight:  Start FT"                         ,  1, 0xE3, true , false, false, true , 1, 0xE3),
            new DaliCmdT((int)cg_em_cmd.Start_DT, "Control Gear:  EMLight:  Start DT"                         ,  1, 0xE4, true , false, false, true , 1, 0xE4),
            new DaliCmdT((int)cg_em_cmd.Stop_Test, "Control Gear:  EMLight:  Stop Test"                       ,  1, 0xE5, true , false, false, true , 1, 0xE5),
            new DaliCmdT((int)cg_em_cmd.Reset_FTDoneFlag, "Control Gear:  EMLight:  Reset FTDoneFlag"         ,  1, 0xE6, true , false, false, true , 1, 0xE6),
            new DaliCmdT((int)cg_em_cmd.Reset_DTDoneFlag, "Control Gear:  EMLight:  Reset DTDoneFlag"         ,  1, 0xE7, true , false, false, true , 1, 0xE7),
            new DaliCmdT((int)cg_em_cmd.Reset_LampTime, "Control Gear:  EMLight:  Reset LampTime"             ,  1, 0xE8, true , false, false, true , 1, 0xE8),

            // 9-15
            new DaliCmdT((int)cg_em_cmd.Store_DTR_As_Emergency_Level, "Control Gear:  EMLight:  Store DTR As Emergency Level"               , 1, 0xE9, true , true , false, true , 1, 0xE9),
            new DaliCmdT((int)cg_em_cmd.Store_DTR_As_DelayTime_HB, "Control Gear:  EMLight:  Store DTR_As DelayTime_HB "        , 1, 0xEA, true , true , false, true , 1, 0xEA),
            new DaliCmdT((int)cg_em_cmd.Store_DTR_As_DelayTime_LB, "Control Gear:  EMLight:  Store DTR As DelayTime LB "         , 1, 0xEB, true , true , false, true , 1, 0xEB),
            new DaliCmdT((int)cg_em_cmd.Store_DTR_As_FT_Interval, "Control Gear:  EMLight:  Store DTR As FT Interval"         , 1, 0xEC, true , true , false, true , 1, 0xEC),
            new DaliCmdT((int)cg_em_cmd.Store_DTR_As_DT_Interval, "Control Gear:  EMLight:  Store DTR As DT Interval"         , 1, 0xED, true , true , false, true , 1, 0xED),
            new DaliCmdT((int)cg_em_cmd.Store_DTR_As_TestExe_Timeout, "Control Gear:  EMLight:  Store DTR As TestExe Timeout"     , 1, 0xEE, true , true , false, true , 1, 0xEE),
            new DaliCmdT((int)cg_em_cmd.Store_DTR_As_ProlongTime, "Control Gear:  EMLight:  Store DTR As ProlongTime"              , 1, 0xEF, true , true , false, true , 1, 0xEF),
            new DaliCmdT((int)cg_em_cmd.Start_Identification, "Control Gear:  EMLight:  Start Identification"                         , 1, 0xF0, true , false, false, true , 1, 0xF0),

            new DaliCmdT((int)cg_em_cmd.QueryBattery_ChargeLevel, "Control Gear:  EMLight:  Query Battery ChargeLevel"               , 1, 0xF1, true , false, true, false , 1, 0xF1),
            new DaliCmdT((int)cg_em_cmd.QueryTestTiming, "Control Gear:  EMLight:  Query TestTiming"                                 , 1, 0xF2, true , false, true, false , 1, 0xF2),
            new DaliCmdT((int)cg_em_cmd.QueryDT_Result, "Control Gear:  EMLight:  Query DT Result"                                  , 1, 0xF3, true , false, true, false , 1, 0xF3),
            new DaliCmdT((int)cg_em_cmd.QueryLamp_EmergencyTime, "Control Gear:  EMLight:  Query Lamp EmergencyTime"                        , 1, 0xF4, true , false, true, false , 1, 0xF4),

            new DaliCmdT((int)cg_em_cmd.QueryTotal_OperationTime, "Control Gear:  EMLight:  Query Total OperationTime"                 , 1, 0xF5, true , false, true, false , 1, 0xF5),
            new DaliCmdT((int)cg_em_cmd.QueryEmergency_Level, "Control Gear:  EMLight:  Query Emergency Level"                            , 1, 0xF6, true , false, true, false , 1, 0xF6),
            new DaliCmdT((int)cg_em_cmd.QueryEmergency_MinLevel, "Control Gear:  EMLight:  Query Emergency MinLevel "                      , 1, 0xF7, true , false, true, false , 1, 0xF7),
            new DaliCmdT((int)cg_em_cmd.QueryEmergency_MaxLevel, "Control Gear:  EMLight:  Query Emergency MaxLevel"                       , 1, 0xF8, true , false, true, false , 1, 0xF8),

            new DaliCmdT((int)cg_em_cmd.QueryRateDuration, "Control Gear:  EMLight:  Query RateDuration"                        , 1, 0xF9, true , false, true, false , 1, 0xF9),
            new DaliCmdT((int)cg_em_cmd.QueryEmergencyMode, "Control Gear:  EMLight:  Query EmergencyMode"                                , 1, 0xFA, true , false, true, false , 1, 0xFA),
            new DaliCmdT((int)cg_em_cmd.QueryFeature, "Control Gear:  EMLight:  Query Feature"                                  , 1, 0xFB, true , false, true, false , 1, 0xFB),
            new DaliCmdT((int)cg_em_cmd.QueryFailureStatus, "Control Gear:  EMLight:  Query FailureStatus"                      , 1, 0xFC, true , false, true, false , 1, 0xFC),

            new DaliCmdT((int)cg_em_cmd.QueryEmergencyStatus, "Control Gear:  EMLight:  Query EmergencyStatus"                   , 1, 0xFD, true , false, true, false , 1, 0xFD),

            new DaliCmdT((int)cg_em_cmd.Perform_Dtr_Select_Func, "Control Gear:  EMLight:  Perform Dtr Select Func"                                  , 1, 0xFE, true , true,  false, true , 1, 0xFE),   // DTR select function
        };


    }
}

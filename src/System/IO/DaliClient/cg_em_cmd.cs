/*
 * Command identifiers numbered from 0 in declaration order: actions, DTR-store settings, then
 * queries, ending with Perform_Dtr_Select_Func at 30.
 */
namespace System.IO.DaliClient
{
	public enum cg_em_cmd
	{
		Rest,
		Inhibit,
		ReLigt_RstInhibit,
		Start_FT,
		Start_DT,
		Stop_Test,
		Reset_FTDoneFlag,
		Reset_DTDoneFlag,
		Reset_LampTime,
		Store_DTR_As_Emergency_Level,
		Store_DTR_As_DelayTime_HB,
		Store_DTR_As_DelayTime_LB,
		Store_DTR_As_FT_Interval,
		Store_DTR_As_DT_Interval,
		Store_DTR_As_TestExe_Timeout,
		Store_DTR_As_ProlongTime,
		Start_Identification,
		/// <summary>
		/// The explicit 17 matches the implicit count, so adding a member above would duplicate 17.
		/// </summary>
		QueryBattery_ChargeLevel = 17,
		QueryTestTiming,
		QueryDT_Result,
		QueryLamp_EmergencyTime,
		QueryTotal_OperationTime,
		QueryEmergency_Level,
		QueryEmergency_MinLevel,
		QueryEmergency_MaxLevel,
		QueryRateDuration,
		QueryEmergencyMode,
		QueryFeature,
		QueryFailureStatus,
		QueryEmergencyStatus,
		Perform_Dtr_Select_Func,
	}
}

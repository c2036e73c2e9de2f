/*
 * Command identifiers numbered from 0 in declaration order: actions up to 4, eight reserved
 * placeholders, then queries from QueryGearType at 13 to Test_QueryParameters at 31.
 */
namespace System.IO.DaliClient
{
	public enum cg_lm_cmd
	{
		RefSysPower,
		Enable_Current_Protector,
		Disable_Current_Protector,
		Select_Dim_Curve,
		Store_DTR_As_Fast_Fade_Time,
		/// <summary>
		/// These placeholders fill values 5 to 12, and removing one shifts every later value down.
		/// </summary>
		Reserved_Function1,
		Reserved_Function2,
		Reserved_Function3,
		Reserved_Function4,
		Reserved_Function5,
		Reserved_Function6,
		Reserved_Function7,
		Reserved_Function8,
		QueryGearType,
		QueryDimCurve,
		QueryPossibleOpMode,
		QueryFeatures,
		QueryFailureStatus,
		QueryShortCircuit,
		QueryOpenCircuit,
		QueryLoadDecrease,
		QueryLoadIncrease,
		QueryCurrentProtectorActive,
		QueryThermalShutDown,
		QueryThermalLevOverload,
		QueryRefRunning,
		QueryRefMeasureFailed,
		QueryCurrentProtectorEnable,
		QueryOperationMode,
		QueryFastFadeTime,
		QueryMinFastFadeTime,
		Test_QueryParameters,
	}
}

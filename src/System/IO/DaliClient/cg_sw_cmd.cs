/*
 * Command identifiers numbered from 0 in declaration order, 32 in all; reserved placeholders hold
 * their slots so each query keeps its value, for example QueryGearType at 23.
 */
namespace System.IO.DaliClient
{
	public enum cg_sw_cmd
	{
		RefSysPower,
		Store_DTR_As_UpOn_Threshold,
		Store_DTR_As_UpOff_Threshold,
		Store_DTR_As_DownOn_Threshold,
		Store_DTR_As_DownOff_Threshold,
		Store_DTR_As_Error_HoldOff_Time,
		/// <summary>
		/// Reserved_Function1 to 10 occupy 6 to 15, placing QueryFeatures at 16.
		/// </summary>
		Reserved_Function1,
		Reserved_Function2,
		Reserved_Function3,
		Reserved_Function4,
		Reserved_Function5,
		Reserved_Function6,
		Reserved_Function7,
		Reserved_Function8,
		Reserved_Function9,
		Reserved_Function10,
		QueryFeatures,
		QuerySwitch_Status,
		QueryUpOn_Threshold,
		QueryUpOff_Threshold,
		QueryDownOn_Threshold,
		QueryDownOff_Threshold,
		QueryError_HoldOff_Time,
		QueryGearType,
		Reserved_Function11,
		QueryRefRunning,
		QueryRefMeasureFailed,
		Reserved_Function12,
		Reserved_Function13,
		Reserved_Function14,
		Reserved_Function15,
		Test_QueryParameters,
	}
}

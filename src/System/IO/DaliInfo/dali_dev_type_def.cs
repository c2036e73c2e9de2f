namespace System.IO.DaliInfo
{
    /// <summary>
    /// Values are grouped by range: positional 0 to 10 for generic gear types, 19 upward for switch
    /// and sensor products, 0x64 upward for central controllers, and 254 for BegMsFra. Renumbering
    /// a member changes the code it matches, so new members belong at explicit values.
    /// </summary>
    public enum daliDev
    {
		/// <summary>
		/// 荧光灯镇流器
		/// </summary>
		FluorescentLamp,
		/// <summary>
		/// 紧急照明镇流器
		/// </summary>
		EmergencyLight,
		/// <summary>
		/// 气体放电光源镇流器
		/// </summary>
		DischargeLamp,
		/// <summary>
		/// 低压白炽灯电源/镇流器
		/// </summary>
		LowVoltageLamp,
		/// <summary>
		/// 规格白炽灯光源电源/镇流器
		/// </summary>
		IncandescentLamp,
		/// <summary>
		/// DC/DC转换器
		/// </summary>
		Converter,
		/// <summary>
		/// LED光源模块
		/// </summary>
		LedModule,
		/// <summary>
		/// 开关 
		/// </summary>
		Switch,
		/// <summary>
		/// 彩色光控制
		/// </summary>
		ColorfulControl,
		/// <summary>
		/// 序列器
		/// </summary>
		Sequencer,
		/// <summary>
		/// 光控制
		/// </summary>
		OpticalControl,
		/// <summary>
		/// 智能开关，10路智能开关
		/// </summary>
		BegBlePb = 19,
		/// <summary>
		/// 智能开关，4路智能开关
		/// </summary>
		BegPb,
		/// <summary>
		/// 智能MS
		/// </summary>
		BegMs,
		/// <summary>
		/// 智能MS--自适应
		/// </summary>
		BegMsTw,
		/// <summary>
		///智能驱动4G硬开，已废弃，使用 CDBegPb8Bms 替代
		/// </summary>
		BegDaa4GTw,
		/// <summary>
		/// 智能开关，10路智能硬开
		/// </summary>
		BegBlePbNew,
		/// <summary>
		/// 4g混合开关
		/// </summary>
		BegSba4,
		/// <summary>
		/// 接口板
		/// </summary>
		BegSba1,
		/// <summary>
		/// 中央控制器
		/// </summary>
		CDStandard = 0x64,
		/// <summary>
		/// 中央控制器 for BegMs
		/// </summary>
		CDBegMs,
		/// <summary>
		/// 中央控制器 for BegPb
		/// </summary>
		CDBegPb,
		/// <summary>
		/// 中央控制器 for BegMsOutdoor
		/// </summary>
		CDBegMsOutdoor,
		/// <summary>
		/// 中央控制器 高功走 for BegMS
		/// </summary>
		CDBegMsTw,
		/// <summary>
		/// 中央控制器 感量走 And 高度决定 for BegMs
		/// </summary>
		CDBegMsSl,
		/// <summary>
		/// 中央控制器 感量走 And 高度决定 for BegMsGh2
		/// </summary>
		CDBegMsSlGh,
		/// <summary>
		/// 中央控制器 感量走 And 高度决定 And 手动强开 for BegMs 双灯版本
		/// </summary>
		CDBegMs2Light,
		/// <summary>
		/// 中央控制器 for BegMsGh
		/// </summary>
		CDBegMsGh,
		/// <summary>
		/// 中央控制器 感量走 And 高度决定 And 手动强开 for BegMs 双灯版本
		/// </summary>
		CDBegMsSl2Light,
		/// <summary>
		/// 中央控制器 for 硬开4路感应
		/// </summary>
		CDBegMsPd4,
		/// <summary>
		/// 中央控制器 for 感量走 And 高度决定, 硬开4路感应 for BegMs
		/// </summary>
		CDBegMsSlPd4,
		/// <summary>
		/// 中央控制器 for 新遥控 高功走 for BegMS
		/// </summary>
		CDBegMsPico,
		/// <summary>
		/// 中央控制器 for 感量走 And 高度决定, 新遥控 for BegMs
		/// </summary>
		CDBegMsSlPico,
		/// <summary>
		/// 中央控制器 for 低功走 for BegLs
		/// </summary>
		CDBegLsTw,
		/// <summary>
		/// 中央控制器 for 2impact for CDBegMs2Light
		/// </summary>
		CDBegPb2,
		/// <summary>
		/// 中央控制器 for 4impact for CDBegPb
		/// </summary>
		CDBegPb4,
		/// <summary>
		/// 中央控制器 for 6impact for CDBegPb
		/// </summary>
		CDBegPb6,
		/// <summary>
		/// 中央控制器 for 8impact for CDBegPb
		/// </summary>
		CDBegPb8,
		/// <summary>
		/// 中央控制器 for 室内半径180度 for CDBegBMS,
		/// </summary>
		Indoor180_Dali_2_Bms = 0x77,
		/// <summary>
		/// 中央控制器 for 室内半径180度 for BegDaa 4G 新硬开,
		/// </summary>
		BegDaa4GTwNew = 0x78,
		/// <summary>
		/// 中央控制器 for BegMs Tem 高功走 新遥控,CDBEGBMS-TEM
		/// </summary>
		CDBegBmsTemPico = 0x79,
		/// <summary>
		/// 中央控制器 for CDBeg Pbm Bms 中央控制器,
		/// </summary>
		CDBegPbmBms = 0x7A,
		/// <summary>
		/// 中央控制器 for CDBeg Pb2 Bms 中央控制器,
		/// </summary>
		CDBegPb2Bms = 0x7B,
		/// <summary>
		/// 中央控制器 for CDBeg Pb4 Bms 中央控制器,
		/// </summary>
		CDBegPb4Bms = 0x7C,
		/// <summary>
		/// 中央控制器 for CDBeg Pb6 Bms 中央控制器,
		/// </summary>
		CDBegPb6Bms = 0x7D,
		/// <summary>
		/// 中央控制器 for CDBeg Pb8 Bms 中央控制器,
		/// </summary>
		CDBegPb8Bms = 0x7E,
		/// <summary>
		/// 智能灯杆_01 for BegMs, 0x7F,
		/// </summary>
		CDBegMsLcPlus = 0x7F,
		/// <summary>
		/// 智能灯杆_02 for BegMs, 0x80
		/// </summary>
		CDBegMsIndoor = 0x80,
		/// <summary>
		/// 智能灯杆_03 for BegMs, 0x81
		/// </summary>
		CDBegMsLcMini = 0x81,

		/// <summary>
		/// 7041S-framework智能MS
		/// </summary>
		BegMsFra = 254,

	}

	/// <summary>
	/// Byte-backed instance type codes; 0x05 is not assigned, so Generic is 0x06 and nothing maps
	/// to 5.
	/// </summary>
	public enum daliIns : byte
	{
		/// <summary>
		/// 开关控制器
		/// </summary>
		Pb = 0x01,
		/// <summary>
		/// 开关控制器
		/// </summary>
		Sw = 0x02,
		/// <summary>
		/// MS控制器
		/// </summary>
		Ms = 0x03,
		/// <summary>
		/// LS控制器
		/// </summary>
		Ls = 0x04,
		/// <summary>
		/// 通用的数字控制器
		/// </summary>
		Generic = 0x06,
		/// <summary>
		/// 温度传感器
		/// </summary>
		Temp = 0x07,
		/// <summary>
		/// 平行光传感器
		/// </summary>
		Hd = 0x08,
		/// <summary>
		/// 体积控制器
		/// </summary>
		Voc = 0x09
	}
}

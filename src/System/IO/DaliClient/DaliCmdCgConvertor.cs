/*
 * Drives converter control gear of device type 5. DaliCgConverterCmd maps each cg_dc_cmd to an
 * opcode and flags. WriteToCGConvertorAsync may first write value to DTR0, then sends
 * EnableDeviceType 5 and finally the command frame, all through inherited standard-gear calls.
 * WriteToCGConvertor blocks on that sequence.
 */
using System;
using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
	/// <summary>
	/// Inherits WriteToCGStandardAsync from DaliCmdCgStd and uses it for both the DTR write and the
	/// enable write.
	/// </summary>
	public class DaliCmdCgConvertor : DaliCmdCgStd
	{
		// Constructor
		public DaliCmdCgConvertor(IDaliTransport transport) : base(transport) { }

#region Control Gear - Converter Command Table
		// 
		// Control_Gear_-_Converter_Command_Table 
		// Key: Command No.
		// Value: Bit 0~7 = Command Address
		//        Bit 8~15 = Command Code
		//        Bit 16~23 = Need Answer, 1: Need Answer, 0: No Answer
		//        Bit 24~27 = Need Repeat, 1: Need Repeat, 0: No Repeat and send once
		//
		public static readonly DaliCmdT[] DaliCgConverterCmd = new DaliCmdT[]{
			new DaliCmdT((int)cg_dc_cmd.Set_Output_Range_TO_1_10V, "Control Gear:  Converter:  Set Output Range TO 1_10V", 1 /*1 Version*/, 0xE0, true, false, false, true, 5, 0xE0),
			new DaliCmdT((int)cg_dc_cmd.Set_Output_Range_TO_0_10V, "Control Gear:  Converter:  Set Output Range TO 0_10V", 1 /*1 Version*/, 0xE1, true, false, false, true, 5, 0xE1),
			new DaliCmdT((int)cg_dc_cmd.Switch_On_Internal_PullUp, "Control Gear:  Converter:  Switch On Internal PullUp", 1 /*1 Version*/, 0xE2, true, false, false, true, 5, 0xE2),
			new DaliCmdT((int)cg_dc_cmd.Switch_Off_Internal_PullUp, "Control Gear:  Converter:  Switch Off Internal PullUp", 1 /*1 Version*/, 0xE3, true, false, false, true, 5, 0xE3),
			new DaliCmdT((int)cg_dc_cmd.Store_DTR_As_PhysMinLev, "Control Gear:  Converter:  Store DTR As PhysMinLev", 1 /*1 Version*/, 0xE4, true, true, false, true, 5, 0xE4),
			new DaliCmdT((int)cg_dc_cmd.Select_DimCurve, "Control Gear:  Converter:  Select DimCurve", 1 /*1 Version*/, 0xE5, true, true, false, true, 5, 0xE5),
			new DaliCmdT((int)cg_dc_cmd.Reset_Setting, "Control Gear:  Converter:  Reset Setting", 1 /*1 Version*/, 0xE6, true, false, false, true, 5, 0xE6),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function1, "Control Gear:  Converter:  Reserved_Function1", 1 /*1 Version*/, 0xE7, true, false, false, false, 5, 0xE7),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function2, "Control Gear:  Converter:  Reserved_Function2", 1 /*1 Version*/, 0xE8, true, false, false, false, 5, 0xE8),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function3, "Control Gear:  Converter:  Reserved_Function3", 1 /*1 Version*/, 0xE9, true, false, false, false, 5, 0xE9),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function4, "Control Gear:  Converter:  Reserved_Function4", 1 /*1 Version*/, 0xEA, true, false, false, false, 5, 0xEA),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function5, "Control Gear:  Converter:  Reserved_Function5", 1 /*1 Version*/, 0xEB, true, false, false, false, 5, 0xEB),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function6, "Control Gear:  Converter:  Reserved_Function6", 1 /*1 Version*/, 0xEC, true, false, false, false, 5, 0xEC),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function7, "Control Gear:  Converter:  Reserved_Function7", 1 /*1 Version*/, 0xED, true, false, false, false, 5, 0xED),
			new DaliCmdT((int)cg_dc_cmd.QueryDimCurve, "Control Gear:  Converter:  Query DimCurve", 1 /*1 Version*/, 0xEE, true, false, true, false, 5, 0xEE),
			new DaliCmdT((int)cg_dc_cmd.QueryOutput_Level, "Control Gear:  Converter:  Query Output Level", 1 /*1 Version*/, 0xEF, true, false, true, false, 5, 0xEF),
			new DaliCmdT((int)cg_dc_cmd.QueryFeature, "Control Gear:  Converter:  Query Feature", 1 /*1 Version*/, 0xF0, true, false, true, false, 5, 0xF0),
			new DaliCmdT((int)cg_dc_cmd.QueryFailure_Status, "Control Gear:  Converter:  Query Failure Status", 1 /*1 Version*/, 0xF1, true, false, true, false, 5, 0xF1),
			new DaliCmdT((int)cg_dc_cmd.QueryConverter_Status, "Control Gear:  Converter:  Query Converter Status", 1 /*1 Version*/, 0xF2, true, false, true, false, 5, 0xF2),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function8, "Control Gear:  Converter:  Reserved_Function8", 1 /*1 Version*/, 0xF3, true, false, false, false, 5, 0xF3),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function9, "Control Gear:  Converter:  Reserved_Function9", 1 /*1 Version*/, 0xF4, true, false, false, false, 5, 0xF4),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function10, "Control Gear:  Converter:  Reserved_Function10", 1 /*1 Version*/, 0xF5, true, false, false, false, 5, 0xF5),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function11, "Control Gear:  Converter:  Reserved_Function11", 1 /*1 Version*/, 0xF6, true, false, false, false, 5, 0xF6),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function12, "Control Gear:  Converter:  Reserved_Function12", 1 /*1 Version*/, 0xF7, true, false, false, false, 5, 0xF7),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function13, "Control Gear:  Converter:  Reserved_Function13", 1 /*1 Version*/, 0xF8, true, false, false, false, 5, 0xF8),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function14, "Control Gear:  Converter:  Reserved_Function14", 1 /*1 Version*/, 0xF9, true, false, false, false, 5, 0xF9),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function15, "Control Gear:  Converter:  Reserved_Function15", 1 /*1 Version*/, 0xFA, true, false, false, false, 5, 0xFA),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function16, "Control Gear:  Converter:  Reserved_Function16", 1 /*1 Version*/, 0xFB, true, false, false, false, 5, 0xFB),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function17, "Control Gear:  Converter:  Reserved_Function17", 1 /*1 Version*/, 0xFC, true, false, false, false, 5, 0xFC),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function18, "Control Gear:  Converter:  Reserved Function18", 1 /*1 Version*/, 0xFD, true, false, false, false, 5, 0xFD),
			new DaliCmdT((int)cg_dc_cmd.Reserved_Function19, "Control Gear:  Converter:  Reserved Function19", 1 /*1 Version*/, 0xFE, true, false, false, false, 5, 0xFE),
			new DaliCmdT((int)cg_dc_cmd.Test_QueryParameters, "Control Gear:  Converter:  Query Parameters(Test)", 1 /*1 Version*/, 0xFE, true, false, false, false, 5, 1000),
		};
#endregion

#region DaliCmdCgConvertor API Method
		//
		// This function defines Control Gear Convertor command entry for method "WriteToCGConvertor***".
		// Method "WriteToCGStd***" can use it to send command to Control Gear directly.
		//
		public DaliAnswer WriteToCGConvertor(byte busNo, CGAddr addr, cg_dc_cmd cmd, uint value = 0)
		{
			// Blocks the caller on a private AsyncContext until the async version returns its
			// answer or throws.
			return AsyncContext.Run(async () => await WriteToCGConvertorAsync( busNo, addr, cmd, value ));
		}

		/// <summary>
		/// Sends two or three frames: an optional DTR0 write, EnableDeviceType 5, then the command
		/// itself. Only the last frame's answer is returned.
		/// </summary>
		public async Task<DaliAnswer> WriteToCGConvertorAsync(byte busNo, CGAddr addr, cg_dc_cmd cmd, uint value = 0)
		{
			// FindCmdDetails fills these from the converter table; cmdAddr is then rewritten for
			// addr.
			byte cmdAddr, cmdCode;
			bool needAnswer, needRepeat;
			// The lookup goes by cmd's integer value. Test_QueryParameters and Reserved_Function19
			// both carry 0xFE in their fourth argument, so that column does not identify an entry
			// uniquely.
			FindCmdDetails(DaliCgConverterCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

			// Only these two commands write DTR0, and they are the two table entries whose second
			// flag is true. value is passed whole, not split into bytes as in the colour path, and
			// nothing here masks it to a byte. A level of 25 reaches DTR0 as 25.
			if (cmd == cg_dc_cmd.Store_DTR_As_PhysMinLev || cmd == cg_dc_cmd.Select_DimCurve)
				await WriteToCGStandardAsync(busNo, addr, CGStdCmd.SetDtr0, value);
			// Sent after the DTR0 write and just before the command, because a DALI enable covers
			// only the next command. The 5 matches the device-type column of every table entry.
			await WriteToCGStandardAsync(busNo, addr, CGStdCmd.EnableDeviceType, 5u);
			// Needs the cmdAddr set by the lookup, since it adjusts that value in place from addr.
			GenerateDaliCgAddress( addr, ref cmdAddr );
			// No data byte is sent with the frame; any parameter was already placed in DTR0 above.
			return await SendCgCmd(busNo, cmdAddr, cmdCode, needAnswer, needRepeat);
		}
#endregion
	}
}

using System;
using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
	/// <summary>
	/// Push button instance commands; the four timer Set commands load DTR0 before sending.
	/// </summary>
	public class DaliCmdCdInstancePb : DaliCmdCdInstance
	{
		// Constructor
		public DaliCmdCdInstancePb( IDaliTransport transport ) : base( transport ) { }

#region Control Device - Instance: PushButton Command Table
		// 
		// Control_Device_-_Instance_PushButton_Command_Table
		// Key: Command No.
		// Value: Bit 0~7 = Command Address
		//        Bit 8~15 = Command Code
		//        Bit 16~23 = Need Answer, 1: Need Answer, 0: No Answer
		//        Bit 24~27 = Need Repeat, 1: Need Repeat, 0: No Repeate and send once
		//
		public static readonly DaliCmdT[] DaliCdInstancePbCmd = new DaliCmdT[]{
			new DaliCmdT((int)CDPbInsCmd.Set_Short_Timer, "Control Device:  InsPbCmd:  Set Short Timer", 1 /*1 Version*/, 0x00, true, true, false, true, 102, 593),
			new DaliCmdT((int)CDPbInsCmd.Set_Double_Timer, "Control Device:  InsPbCmd:  Set Double Timer", 1 /*1 Version*/, 0x01, true, true, false, true, 102, 594),
			new DaliCmdT((int)CDPbInsCmd.Set_Repeat_Timer, "Control Device:  InsPbCmd:  Set Repeat Timer", 1 /*1 Version*/, 0x02, true, true, false, true, 102, 595),
			new DaliCmdT((int)CDPbInsCmd.Set_Stuck_Timer, "Control Device:  InsPbCmd:  Set Stuck Timer", 1 /*1 Version*/, 0x03, true, true, false, true, 102, 596),
			new DaliCmdT((int)CDPbInsCmd.QueryShort_Timer, "Control Device:  InsPbCmd:  Query Short Timer", 1 /*1 Version*/, 0x0A, true, false, true, false, 102, 597),
			new DaliCmdT((int)CDPbInsCmd.QueryShort_Timer_Min, "Control Device:  InsPbCmd:  Query Short Timer Min", 1 /*1 Version*/, 0x0B, true, false, true, false, 102, 598),
			new DaliCmdT((int)CDPbInsCmd.QueryDouble_Timer, "Control Device:  InsPbCmd:  Query Double Timer", 1 /*1 Version*/, 0x0C, true, false, true, false, 102, 599),
			new DaliCmdT((int)CDPbInsCmd.QueryDouble_Timer_Min, "Control Device:  InsPbCmd:  Query Double Timer Min", 1 /*1 Version*/, 0x0D, true, false, true, false, 102, 600),
			new DaliCmdT((int)CDPbInsCmd.QueryRepeat_Timer, "Control Device:  InsPbCmd:  Query Repeat Timer", 1 /*1 Version*/, 0x0E, true, false, true, false, 102, 601),
			new DaliCmdT((int)CDPbInsCmd.QueryStuck_Timer, "Control Device:  InsPbCmd:  Query Stuck Timer", 1 /*1 Version*/, 0x0F, true, false, true, false, 102, 602),
		};
#endregion

#region DaliCmdCdInstancePb API Method
		//
		// This function defines Control Device Instance PushButton command entry for method "WriteToCDInsPb***".
		// Method "WriteToCDIns***" can use it to send command to Control Device "PushButton" directly.
		//
		public DaliAnswer WriteToCDInsPushButton( byte busNo, CDAddr addr, CDPbInsCmd cmd, uint value = 0 )
		{
			// Blocks until the async send completes.
			return AsyncContext.Run(async () => await WriteToCDInsPushButtonAsync(busNo, addr, cmd, value));
		}

		/// <summary>
		/// DTR0 holds bytes[1] and the data byte holds bytes[0]; bytes[2] and bytes[3] of value are
		/// never sent.
		/// </summary>
		public async Task<DaliAnswer> WriteToCDInsPushButtonAsync(byte busNo, CDAddr addr, CDPbInsCmd cmd, uint value = 0)
		{
			byte cmdAddr, cmdCode;
			bool needAnswer, needRepeat;
			FindCmdDetails(DaliCdInstancePbCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

			byte[] bytes = BitConverter.GetBytes(value);
			// Short, Double, Repeat and Stuck Set commands must stay consecutive in CDPbInsCmd for
			// this range test.
			if (cmd >= CDPbInsCmd.Set_Short_Timer && cmd <= CDPbInsCmd.Set_Stuck_Timer)
				await WriteToCDDeviceAsync(busNo, addr, CDDevCmd.SetDtr0, bytes[1]);
			// Address merging comes after the DTR0 write, which does its own addressing.
			GenerateDaliCdAddress( addr, ref cmdAddr );

			return await SendCdCmd(busNo, cmdAddr, bytes[0], cmdCode, needAnswer, needRepeat);
		}
#endregion
	}
}

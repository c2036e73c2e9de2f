/*
 * Sends DALI control-device instance commands. The static DaliCdInstanceCmd table maps each
 * CDInsCmd to the address byte, opcode and answer and repeat flags that FindCmdDetails reads out.
 * WriteToCDInsStandardAsync uses those fields to build one command frame per call. For setter
 * commands it first writes a parameter byte to DTR0 through the inherited device-command path,
 * then sends the frame with the low byte of value in its middle slot. WriteToCDInsStandard is a
 * blocking wrapper around the async method, and the light, motion, push-button and switch
 * subclasses repeat the same DTR0-then-send order with their own tables.
 */
using System;
using System.IO.ClientInterface;
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
	/// <summary>
	/// This class keeps no per-object state of its own; every call goes through the transport
	/// handed to the base constructor. The command table is static, so every object of this class
	/// and of its subclasses shares it. FindCmdDetails, WriteToCDDeviceAsync, GenerateDaliCdAddress
	/// and SendCdCmd come from the DaliCmdCdDev base chain.
	/// </summary>
	public class DaliCmdCdInstance : DaliCmdCdDev
	{
		// Constructor
		public DaliCmdCdInstance(IDaliTransport transport) : base(transport) { }

#region Control Device - Instance: Command Table
		// 
		// Control_Device_-_Instance: _Command_Table
		// Key: Command No.
		// Value: Bit 0~7 = Command Address
		//        Bit 8~15 = Command Code
		//        Bit 16~23 = Need Answer, 1: Need Answer, 0: No Answer
		//        Bit 24~27 = Need Repeat, 1: Need Repeat, 0: No Repeate and send once
		//
		public static readonly DaliCmdT[] DaliCdInstanceCmd = new DaliCmdT[]{
			new DaliCmdT((int)CDInsCmd.Set_Event_Priority, "Control Device:  InsCmd:  Set Event Priority", 1 /*1 Version*/, 0x61, true, true, false, true, 101, 543),
			new DaliCmdT((int)CDInsCmd.Enable_Instance, "Control Device:  InsCmd:  Enable Instance", 1 /*1 Version*/, 0x62, true, false, false, true, 101, 544),
			new DaliCmdT((int)CDInsCmd.Disable_Instance, "Control Device:  InsCmd:  Disable Instance", 1 /*1 Version*/, 0x63, true, false, false, true, 101, 545),
			new DaliCmdT((int)CDInsCmd.Set_Instance_Primary_Group, "Control Device:  InsCmd:  Set Primary Group", 1 /*1 Version*/, 0x64, true, true, false, true, 101, 546),
			new DaliCmdT((int)CDInsCmd.Set_Instance_Group1, "Control Device:  InsCmd:  Set Group1", 1 /*1 Version*/, 0x65, true, true, false, true, 101, 547),
			new DaliCmdT((int)CDInsCmd.Set_Instance_Group2, "Control Device:  InsCmd:  Set Group2", 1 /*1 Version*/, 0x66, true, true, false, true, 101, 548),
			new DaliCmdT((int)CDInsCmd.Set_Event_Scheme, "Control Device:  InsCmd:  Set Event Scheme", 1 /*1 Version*/, 0x67, true, true, false, true, 101, 549),
			new DaliCmdT((int)CDInsCmd.Set_Event_Filter, "Control Device:  InsCmd:  Set Event Filter", 1 /*1 Version*/, 0x68, true, true, false, true, 101, 550),
			new DaliCmdT((int)CDInsCmd.Reserved_Function0, "Control Device:  InsCmd:  Reserved Function0", 1 /*1 Version*/, 0x69, true, false, false, false, 101, 551),
			new DaliCmdT((int)CDInsCmd.Reserved_Function1, "Control Device:  InsCmd:  Reserved Function1", 1 /*1 Version*/, 0x6A, true, false, false, false, 101, 552),
			new DaliCmdT((int)CDInsCmd.Reserved_Function2, "Control Device:  InsCmd:  Reserved Function2", 1 /*1 Version*/, 0x6B, true, false, false, false, 101, 553),
			new DaliCmdT((int)CDInsCmd.Reserved_Function3, "Control Device:  InsCmd:  Reserved Function3", 1 /*1 Version*/, 0x6C, true, false, false, false, 101, 554),
			new DaliCmdT((int)CDInsCmd.Reserved_Function4, "Control Device:  InsCmd:  Reserved Function4", 1 /*1 Version*/, 0x6D, true, false, false, false, 101, 555),
			new DaliCmdT((int)CDInsCmd.Reserved_Function5, "Control Device:  InsCmd:  Reserved Function5", 1 /*1 Version*/, 0x6E, true, false, false, false, 101, 556),
			new DaliCmdT((int)CDInsCmd.Reserved_Function6, "Control Device:  InsCmd:  Reserved Function6", 1 /*1 Version*/, 0x6F, true, false, false, false, 101, 557),
			new DaliCmdT((int)CDInsCmd.Reserved_Function7, "Control Device:  InsCmd:  Reserved Function7", 1 /*1 Version*/, 0x70, true, false, false, false, 101, 558),
			new DaliCmdT((int)CDInsCmd.Reserved_Function8, "Control Device:  InsCmd:  Reserved Function8", 1 /*1 Version*/, 0x71, true, false, false, false, 101, 559),
			new DaliCmdT((int)CDInsCmd.Reserved_Function9, "Control Device:  InsCmd:  Reserved Function9", 1 /*1 Version*/, 0x72, true, false, false, false, 101, 560),
			new DaliCmdT((int)CDInsCmd.Reserved_Function10, "Control Device:  InsCmd:  Reserved Function10", 1 /*1 Version*/, 0x73, true, false, false, false, 101, 561),
			new DaliCmdT((int)CDInsCmd.Reserved_Function11, "Control Device:  InsCmd:  Reserved Function11", 1 /*1 Version*/, 0x74, true, false, false, false, 101, 562),
			new DaliCmdT((int)CDInsCmd.Reserved_Function12, "Control Device:  InsCmd:  Reserved Function12", 1 /*1 Version*/, 0x75, true, false, false, false, 101, 563),
			new DaliCmdT((int)CDInsCmd.Reserved_Function13, "Control Device:  InsCmd:  Reserved Function13", 1 /*1 Version*/, 0x76, true, false, false, false, 101, 564),
			new DaliCmdT((int)CDInsCmd.Reserved_Function14, "Control Device:  InsCmd:  Reserved Function14", 1 /*1 Version*/, 0x77, true, false, false, false, 101, 565),
			new DaliCmdT((int)CDInsCmd.Reserved_Function15, "Control Device:  InsCmd:  Reserved Function15", 1 /*1 Version*/, 0x78, true, false, false, false, 101, 566),
			new DaliCmdT((int)CDInsCmd.Reserved_Function16, "Control Device:  InsCmd:  Reserved Function16", 1 /*1 Version*/, 0x79, true, false, false, false, 101, 567),
			new DaliCmdT((int)CDInsCmd.Reserved_Function17, "Control Device:  InsCmd:  Reserved Function17", 1 /*1 Version*/, 0x7A, true, false, false, false, 101, 568),
			new DaliCmdT((int)CDInsCmd.Reserved_Function18, "Control Device:  InsCmd:  Reserved Function18", 1 /*1 Version*/, 0x7B, true, false, false, false, 101, 569),
			new DaliCmdT((int)CDInsCmd.Reserved_Function19, "Control Device:  InsCmd:  Reserved Function19", 1 /*1 Version*/, 0x7C, true, false, false, false, 101, 570),
			new DaliCmdT((int)CDInsCmd.Reserved_Function20, "Control Device:  InsCmd:  Reserved Function20", 1 /*1 Version*/, 0x7D, true, false, false, false, 101, 571),
			new DaliCmdT((int)CDInsCmd.Reserved_Function21, "Control Device:  InsCmd:  Reserved Function21", 1 /*1 Version*/, 0x7E, true, false, false, false, 101, 572),
			new DaliCmdT((int)CDInsCmd.Reserved_Function22, "Control Device:  InsCmd:  Reserved Function22", 1 /*1 Version*/, 0x7F, true, false, false, false, 101, 573),
			new DaliCmdT((int)CDInsCmd.QueryInstance_Type, "Control Device:  InsCmd:  Query Instance Type", 1 /*1 Version*/, 0x80, true, false, true, false, 101, 574),
			new DaliCmdT((int)CDInsCmd.QueryResolution, "Control Device:  InsCmd:  Query Resolution", 1 /*1 Version*/, 0x81, true, false, true, false, 101, 575),
			new DaliCmdT((int)CDInsCmd.QueryInstance_Error, "Control Device:  InsCmd:  Query Instance Error", 1 /*1 Version*/, 0x82, true, false, true, false, 101, 576),
			new DaliCmdT((int)CDInsCmd.QueryInstance_Status, "Control Device:  InsCmd:  Query Instance Status", 1 /*1 Version*/, 0x83, true, false, true, false, 101, 577),
			new DaliCmdT((int)CDInsCmd.QueryEvent_Priority, "Control Device:  InsCmd:  Query Event Priority", 1 /*1 Version*/, 0x84, true, false, true, false, 101, 578),
			new DaliCmdT((int)CDInsCmd.Reserved_Function23, "Control Device:  InsCmd:  Reserved Function23", 1 /*1 Version*/, 0x85, true, false, true, false, 101, 579),
			new DaliCmdT((int)CDInsCmd.QueryInstance_Enable, "Control Device:  InsCmd:  Query Instance Enable", 1 /*1 Version*/, 0x86, true, false, true, false, 101, 580),
			new DaliCmdT((int)CDInsCmd.Reserved_Function24, "Control Device:  InsCmd:  Reserved Function24", 1 /*1 Version*/, 0x87, true, false, false, false, 101, 581),
			new DaliCmdT((int)CDInsCmd.QueryInstance_Primary_Group, "Control Device:  InsCmd:  Query Primary_Group", 1 /*1 Version*/, 0x88, true, false, true, false, 101, 582),
			new DaliCmdT((int)CDInsCmd.QueryInstance_Group1, "Control Device:  InsCmd:  Query Group1", 1 /*1 Version*/, 0x89, true, false, true, false, 101, 583),
			new DaliCmdT((int)CDInsCmd.QueryInstance_Group2, "Control Device:  InsCmd:  Query Group2", 1 /*1 Version*/, 0x8A, true, false, true, false, 101, 584),
			new DaliCmdT((int)CDInsCmd.QueryEvent_Scheme, "Control Device:  InsCmd:  Query Event Scheme", 1 /*1 Version*/, 0x8B, true, false, true, false, 101, 585),
			new DaliCmdT((int)CDInsCmd.QueryInput_Value, "Control Device:  InsCmd:  Query Input Value", 1 /*1 Version*/, 0x8C, true, false, true, false, 101, 586),
			new DaliCmdT((int)CDInsCmd.QueryInput_Value_Latch, "Control Device:  InsCmd:  Query Input Value Latch", 1 /*1 Version*/, 0x8D, true, false, true, false, 101, 587),
			new DaliCmdT((int)CDInsCmd.QueryFeature_Type, "Control Device:  InsCmd:  Query Feature Type", 1 /*1 Version*/, 0x8E, true, false, true, false, 101, 588),
			new DaliCmdT((int)CDInsCmd.QueryNext_Feature_Type, "Control Device:  InsCmd:  Query Next Feature Type", 1 /*1 Version*/, 0x8F, true, false, true, false, 101, 589),
			new DaliCmdT((int)CDInsCmd.QueryEvent_Filter_0_7, "Control Device:  InsCmd:  Query Event Filter 0_7", 1 /*1 Version*/, 0x90, true, false, true, false, 101, 590),
			new DaliCmdT((int)CDInsCmd.QueryEvent_Filter_8_15, "Control Device:  InsCmd:  Query Event Filter 8_15", 1 /*1 Version*/, 0x91, true, false, true, false, 101, 591),
			new DaliCmdT((int)CDInsCmd.QueryEvent_Filter_16_23, "Control Device:  InsCmd:  Query Event Filter 16_23", 1 /*1 Version*/, 0x92, true, false, true, false, 101, 592),
		};
#endregion

#region DaliCmdCdInstance Basic Method
		//
		// This function defines Control Device Instance command entry for method "WriteToCDIns***".
		// It can translate cd_ins_xx_cmd to command address byte and command code byte automatically.
		// Method "WriteToCDIns***" can use this function to send command to Control Device directly.
		//
		public DaliAnswer WriteToCDInsStandard( byte busNo, CDAddr addr, CDInsCmd cmd, uint value = 0 )
		{
			// Blocks the calling thread until the async version finishes. The continuations run on
			// a private single-threaded AsyncContext, so a caller that holds a UI or other
			// captured context does not wait on itself. The DaliAnswer is returned as is, and an
			// exception thrown inside the async method is rethrown here.
			return AsyncContext.Run(async () => await WriteToCDInsStandardAsync( busNo, addr, cmd, value ));
		}

		/// <summary>
		/// Turns cmd into its wire fields, loads DTR0 when cmd is a setter, and sends one frame.
		/// Only the two low bytes of value matter: the lowest goes in the frame, the next one goes
		/// to DTR0, and bytes 2 and 3 are dropped.
		/// </summary>
		public async Task<DaliAnswer> WriteToCDInsStandardAsync( byte busNo, CDAddr addr, CDInsCmd cmd, uint value = 0 )
		{
			// FindCmdDetails fills these from the table entry for cmd. cmdAddr is later adjusted
			// for the target, while cmdCode is sent unchanged.
			byte cmdAddr, cmdCode;
			bool needAnswer, needRepeat;
			// The lookup uses the integer value of cmd within DaliCdInstanceCmd. A new CDInsCmd
			// member therefore needs a matching entry in that table before this call can give it
			// an address and opcode.
			FindCmdDetails(DaliCdInstanceCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

			// BitConverter follows host byte order. On the usual little-endian host, value 0x0205
			// gives {0x05, 0x02, 0x00, 0x00}, so 0x05 travels in the frame and 0x02 becomes the
			// DTR0 byte.
			byte[] bytes = BitConverter.GetBytes(value);
			// Only setters load DTR0: Set_Event_Priority plus the span from
			// Set_Instance_Primary_Group to Set_Event_Filter. The span test relies on the numeric
			// order of CDInsCmd, which is what keeps Enable_Instance and Disable_Instance out of
			// it. These are also exactly the table entries whose second boolean is true, so keep
			// the two in step when editing. The DTR0 write is awaited first so the device already
			// holds the byte when the command arrives, and the answer to that write is discarded.
			if (cmd == CDInsCmd.Set_Event_Priority || (cmd >= CDInsCmd.Set_Instance_Primary_Group && cmd <= CDInsCmd.Set_Event_Filter))
				await WriteToCDDeviceAsync(busNo, addr, CDDevCmd.SetDtr0, bytes[1]);
			// cmdAddr is passed by ref, so this call must come after the lookup has set it. It
			// adjusts the table's address byte from addr to select the target device.
			GenerateDaliCdAddress( addr, ref cmdAddr );
			// The returned DaliAnswer belongs to this command frame only, not to the earlier DTR0
			// write. needAnswer and needRepeat come straight from the table entry and tell
			// SendCdCmd how to handle the reply and repetition.
			return await SendCdCmd(busNo, cmdAddr, bytes[0], cmdCode, needAnswer, needRepeat);
		}
#endregion
	}
}

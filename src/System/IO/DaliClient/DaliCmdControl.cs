/*
 * Sends control-channel commands such as addressing start and stop, bus reset, EEPROM access and
 * device-info download, driven by a static lookup table. Each write first resolves the command's
 * table entry through FindCmdDetails. It then hands the address, the code and the answer flag to
 * SendControl for a numeric argument, or to SendControlBytes for a byte array. Each async method
 * has a blocking twin that runs it through AsyncContext.Run.
 */
using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Derives from DaliCmd directly, not from the control gear classes, so the DTR0 and
    /// device-type preamble used for gear commands does not apply here.
    /// </summary>
    public class DaliCmdControl : DaliCmd
    {
        public DaliCmdControl(ClientInterface.IDaliTransport transport) : base(transport)
        {
        }

        /// <summary>
        /// Lookup table for control commands, keyed by the ControlCmd value cast to byte. Unlike
        /// the switch table, entries have no trailing code argument and all share 1000 in the ninth
        /// position. Only the Query entries, ReadEEpromValue and ReadUploadFrames set the third
        /// flag. The codes are not in numeric order: 0xF0 and 0xEF are listed after 0xFE.
        /// </summary>
        public static readonly DaliCmdT[] DaliControlCmd =
        {
            new DaliCmdT((byte)ControlCmd.Start_Address_New_Init, "Control: Start Addressing With New Init", 1, 0x00,
                false, false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Start_Address_Without_New_Init, "Control: Start Addressing ", 1, 0x01, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.Address_Stop, "Control: Stop Addressing", 1, 0x02, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.Reset_Dali, "Control: Reset DALI", 1, 0x03, false, false, false, false,
                1000),
            new DaliCmdT((byte)ControlCmd.Query_Version, "Control: Query Version", 1, 0x04, false, false, true, false, 1000),
            new DaliCmdT((byte)ControlCmd.Query_Dali_Bus_Status, "Control: Query Bus Status", 1, 0x08, false, false, true,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.Query_Pb_Group_Address, "Control: Query PB Group Address", 1, 0x0B, false,
                false, true, false, 1000),
            new DaliCmdT((byte)ControlCmd.Download_Dev_Tc_Info, "Control: Download Dev Tc Info", 1, 0x64, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.ExtendDalIQueryTime, "Control: Extend Dali Query Time", 1, 0xF1, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.MassSetEEpromValue, "Control: Mass Set EEprom Value", 1, 0xF2, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.SetEEpromValue, "Control: Set EEprom Value", 1, 0xF3, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.ReadEEpromValue, "Control: Read EEprom Value", 1, 0xF4, false, false, true,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.ResetUploadFrames, "Control: Reset Upload Frames", 1, 0xF5, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.ReadUploadFrames, "Control: Read Upload Frames", 1, 0xF6, false, false, true,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.RemoteReadStart, "Control: Remote Read Start", 1, 0xF7, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.RemoteReadStop, "Control: Remote Read Stop", 1, 0xF8, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.Send_OneByte_Answer, "Control: Send OneByte Answer", 1, 0xF9, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Send_ThreeBytes_Answer, "Control: Send ThreeBytes Answer", 1, 0xFA, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Download_Dev_Info_Start, "Control: Start Download Dev Info", 1, 0xFB, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Download_Dev_Base_Info, "Control: Download Dev Base Info", 1, 0xFC, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Download_Dev_Group_Info, "Control: Download Dev Group Info", 1, 0xFD, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Download_Dev_Info_Complete, "Control: Finish Download Dev Info", 1, 0xFE, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Download_Dev_Init_Device, "Control: Init Device Download Info", 1, 0xF0, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Download_Dev_Reset_Device, "Control: Reset Device Download Info", 1, 0xEF, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.Reset_Bus_Bus, "Control: Reset Bus Lock Status", 1, 0xFF, false, false, false,
                false, 1000),
        };

        /// <summary>
        /// Blocking wrapper over WriteToControlAsync: AsyncContext.Run waits for completion on a
        /// single-threaded context and rethrows any exception directly.
        /// </summary>
        public DaliAnswer WriteToControl(byte busNo, ControlCmd cmd, uint value = 0)
        {
            return AsyncContext.Run(async () => await WriteToControlAsync(busNo, cmd, value));
        }

        /// <summary>
        /// value defaults to 0 and is handed to SendControl for every command, whether or not the
        /// command takes an argument.
        /// </summary>
        public async Task<DaliAnswer> WriteToControlAsync(byte busNo, ControlCmd cmd, uint value = 0)
        {
            // Resolves the table entry for cmd into its address byte, code and flags.
            FindCmdDetails(DaliControlCmd, (int)cmd, out var cmdAddr, out var cmdCode, out bool needAnswer,
                out bool needRepeat);

            // needAnswer comes from the table entry and is passed on unchanged, so whether a reply
            // is awaited is fixed per command.
            return await SendControl(busNo, cmdAddr, cmdCode, value, needAnswer);
        }

        /// <summary>
        /// Blocking twin of WriteToControlBytesAsync, using the same AsyncContext.Run pattern.
        /// </summary>
        public DaliAnswer WriteToControlBytes(byte busNo, ControlCmd cmd, byte[] value)
        {
            return AsyncContext.Run(async () => await WriteToControlBytesAsync(busNo, cmd, value));
        }

        /// <summary>
        /// Does the same lookup as WriteToControlAsync, but the payload is a byte array handed to
        /// SendControlBytes.
        /// </summary>
        public async Task<DaliAnswer> WriteToControlBytesAsync(byte busNo, ControlCmd cmd, byte[] value)
        {
            FindCmdDetails(DaliControlCmd, (int)cmd, out var cmdAddr, out var cmdCode, out bool needAnswer,
                out bool needRepeat);

            return await SendControlBytes(busNo, cmdAddr, cmdCode, value, needAnswer);
        }
    }
}

using System.Threading.Tasks;
using Nito.AsyncEx;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Sends gateway control commands, as opposed to commands addressed to control gear on the DALI
    /// bus.
    /// </summary>
    public class DaliCmdControl : DaliCmd
    {
        public DaliCmdControl(ClientInterface.IDaliTransport transport) : base(transport)
        {
        }

        /// <summary>
        /// Lookup table for control commands; rows are found by enum value, so new commands only
        /// need a row here. Every row passes the same 1000 as its last argument.
        /// </summary>
        public static readonly DaliCmdT[] DaliControlCmd =
        {
            new DaliCmdT((byte)ControlCmd.CTL_START_ADDRESSING_WITH_NEW_INIT, "Control: Start Addressing With New Init", 1, 0x00,
                false, false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_START_ADDRESSING, "Control: Start Addressing ", 1, 0x01, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_STOP_ADDRESSING, "Control: Stop Addressing", 1, 0x02, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_RESET_DALI, "Control: Reset DALI", 1, 0x03, false, false, false, false,
                1000),
            new DaliCmdT((byte)ControlCmd.CTL_QUERY_VERSION, "Control: Query Version", 1, 0x04, false, false, true, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_QUERY_BUS_STATUS, "Control: Query Bus Status", 1, 0x08, false, false, true,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_QUERY_PB_GROUP_ADDRESS, "Control: Query PB Group Address", 1, 0x0B, false,
                false, true, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_DOWNLOAD_DEV_TC_INFO, "Control: Download Dev Tc Info", 1, 0x64, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_EXTEND_DALI_QUERY_TIME, "Control: Extend Dali Query Time", 1, 0xF1, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_MASS_SET_EEPROM_VALUE, "Control: Mass Set EEprom Value", 1, 0xF2, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_SET_EEPROM_VALUE, "Control: Set EEprom Value", 1, 0xF3, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_READ_EEPROM_VALUE, "Control: Read EEprom Value", 1, 0xF4, false, false, true,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_RESET_UPLOAD_FRAMES, "Control: Reset Upload Frames", 1, 0xF5, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_READ_UPLOAD_FRAMES, "Control: Read Upload Frames", 1, 0xF6, false, false, true,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_REMOTE_READ_START, "Control: Remote Read Start", 1, 0xF7, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_REMOTE_READ_STOP, "Control: Remote Read Stop", 1, 0xF8, false, false, false,
                false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_SEND_ONEBYTE_ANSWER, "Control: Send OneByte Answer", 1, 0xF9, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_SEND_THREEBYTES_ANSWER, "Control: Send ThreeBytes Answer", 1, 0xFA, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_START_DOWNLOAD_DEV_INFO, "Control: Start Download Dev Info", 1, 0xFB, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_DOWNLOAD_DEV_BASE_INFO, "Control: Download Dev Base Info", 1, 0xFC, false, false,
                false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_DOWNLOAD_DEV_GROUP_INFO, "Control: Download Dev Group Info", 1, 0xFD, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_FINISH_DOWNLOAD_DEV_INFO, "Control: Finish Download Dev Info", 1, 0xFE, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_INIT_DEVICE_DOWNLOAD_INFO, "Control: Init Device Download Info", 1, 0xF0, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_RESET_DEVICE_DOWNLOAD_INFO, "Control: Reset Device Download Info", 1, 0xEF, false,
                false, false, false, 1000),
            new DaliCmdT((byte)ControlCmd.CTL_RESET_BUS_LOCK_STATUS, "Control: Reset Bus Lock Status", 1, 0xFF, false, false, false,
                false, 1000),
        };

        /// <summary>
        /// Blocking wrapper over WriteToControlAsync, run inside its own AsyncContext.
        /// </summary>
        public DaliAnswer WriteToControl(byte busNo, ControlCmd cmd, uint value = 0)
        {
            return AsyncContext.Run(async () => await WriteToControlAsync(busNo, cmd, value));
        }

        /// <summary>
        /// Sends a control command with a numeric value; the answer is awaited only when the table
        /// row asks for one.
        /// </summary>
        public async Task<DaliAnswer> WriteToControlAsync(byte busNo, ControlCmd cmd, uint value = 0)
        {
            FindCmdDetails(DaliControlCmd, (int)cmd, out var cmdAddr, out var cmdCode, out bool needAnswer,
                out bool needRepeat);

            return await SendControl(busNo, cmdAddr, cmdCode, value, needAnswer);
        }

        /// <summary>
        /// Blocking wrapper over WriteToControlBytesAsync.
        /// </summary>
        public DaliAnswer WriteToControlBytes(byte busNo, ControlCmd cmd, byte[] value)
        {
            return AsyncContext.Run(async () => await WriteToControlBytesAsync(busNo, cmd, value));
        }

        /// <summary>
        /// Same as WriteToControlAsync, but the payload is a byte array instead of a number.
        /// </summary>
        public async Task<DaliAnswer> WriteToControlBytesAsync(byte busNo, ControlCmd cmd, byte[] value)
        {
            FindCmdDetails(DaliControlCmd, (int)cmd, out var cmdAddr, out var cmdCode, out bool needAnswer,
                out bool needRepeat);

            return await SendControlBytes(busNo, cmdAddr, cmdCode, value, needAnswer);
        }
    }
}

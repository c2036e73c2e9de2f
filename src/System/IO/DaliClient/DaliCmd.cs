using System.Linq;
using System.Threading.Tasks;
using System.IO.ClientInterface;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Base of every command class. It finds a command's table row, merges the target into the
    /// DALI address byte, builds the gateway frame and sends it, then waits for the answer or the
    /// transmit confirmation the row asks for.
    /// A frame is DaliBuffer.TotalLength bytes: byte 0 holds the bus number in the high nibble and
    /// the DaliId in the low one, byte 1 the priority, the data type and the payload length, and
    /// the payload starts at DaliBuffer.StartIdx.
    /// </summary>
    public class DaliCmd
    {
        protected readonly IDaliTransport Transport;

        public DaliCmd(IDaliTransport transport)
        {
            Transport = transport;
        }

        #region Class constants

        /// <summary>
        /// Percent (0 to 100) for each arc power level 0 to 254, on the logarithmic dimming curve
        /// of IEC 62386-102: level 1 is 0.1 % and level 254 is 100 %.
        /// </summary>
        public static readonly byte[] DapcToPercent = Enumerable.Range(0, 255)
            .Select(level => level == 0 ? (byte)0 : (byte)Math.Round(Math.Pow(10, (level - 1) * 3.0 / 253 - 1)))
            .ToArray();

        /// <summary>
        /// Arc power level for each percent 0 to 100, the inverse of DapcToPercent.
        /// </summary>
        public static readonly byte[] PercentToDapc = Enumerable.Range(0, 101)
            .Select(percent => percent == 0 ? (byte)0 : (byte)Math.Round(1 + 253 / 3.0 * (Math.Log10(percent) + 1)))
            .ToArray();

        #endregion

        #region Table and address

        /// <summary>
        /// The row is found by its command number, not by its index: the tables are not all in
        /// enum order.
        /// </summary>
        protected void FindCmdDetails(DaliCmdT[] table, int cmdNumber, out byte cmdAddr, out byte cmdCode,
            out bool needAnswer, out bool needRepeat)
        {
            var row = table.First(t => t.DaliCmdNumber == cmdNumber);
            cmdAddr = row.DaliCmdAddr;
            cmdCode = row.DaliCmdCode;
            needAnswer = row.DaliNeedAnswer;
            needRepeat = row.DaliNeedRepeat;
        }

        /// <summary>
        /// 102 address byte: short n is (n &lt;&lt; 1), group g is 0x80 | (g &lt;&lt; 1), broadcast
        /// is 0xFE. Bit 0 keeps the table's selector (0 direct arc power, 1 command).
        /// </summary>
        protected void GenerateDaliCgAddress(CGAddr addr, ref byte cmdAddr)
        {
            cmdAddr = (byte)(GenerateAddress((byte)addr, 0x0F) | (cmdAddr & 0x01));
        }

        /// <summary>
        /// 103 first byte: short n is (n &lt;&lt; 1) | 1, group g is 0x80 | (g &lt;&lt; 1) | 1,
        /// broadcast is 0xFF.
        /// </summary>
        protected void GenerateDaliCdAddress(CDAddr addr, ref byte cmdAddr)
        {
            cmdAddr = (byte)(GenerateAddress((byte)addr, 0x1F) | 0x01);
        }

        private static byte GenerateAddress(byte addr, byte groupMask)
        {
            if (addr == (byte)CGAddr.Broadcast)
                return 0xFE;
            if ((addr & 0x80) != 0)
                return (byte)(0x80 | ((addr & groupMask) << 1));
            return (byte)((addr & 0x3F) << 1);
        }

        #endregion

        #region Send

        protected Task<DaliAnswer> SendCgCmd(byte busNo, byte cmdAddr, byte cmdCode, bool needAnswer, bool needRepeat)
        {
            return Send(Frame(busNo, DaliId.DaliCommand, DaliDataType.StdData, needRepeat, cmdAddr, cmdCode),
                new DaliCmdData(cmdAddr, cmdCode, 0x00, DaliCmdType.StdCmd, busNo), needAnswer, needRepeat);
        }

        protected Task<DaliAnswer> SendCdCmd(byte busNo, byte cmdAddr, byte cmd0, byte cmd1, bool needAnswer, bool needRepeat)
        {
            return Send(Frame(busNo, DaliId.DaliCommand, DaliDataType.StdData, needRepeat, cmdAddr, cmd0, cmd1),
                new DaliCmdData(cmdAddr, cmd0, cmd1, DaliCmdType.StdCmd, busNo), needAnswer, needRepeat);
        }

        /// <summary>
        /// The gateway echoes a vendor answer with 0xFF after the code, and a vendor transmission
        /// with 0x00.
        /// </summary>
        protected Task<DaliAnswer> SendMiriVan(byte busNo, byte cmdAddr, byte cmdCode, bool needAnswer, bool needRepeat)
        {
            return Send(Frame(busNo, DaliId.DaliCommand, DaliDataType.BEGData, needRepeat, cmdAddr, cmdCode),
                new DaliCmdData(cmdAddr, cmdCode, needAnswer ? (byte)0xFF : (byte)0x00, DaliCmdType.MiriVan, busNo),
                needAnswer, needRepeat);
        }

        protected void SendBegValue(byte busNo, byte cmdAddr, byte cmdCode, byte value0, byte value1, byte value2, bool needRepeat)
        {
            Transport.Send(Frame(busNo, DaliId.DaliCommand, DaliDataType.BEGData, needRepeat, cmdAddr, cmdCode, value0, value1, value2));
        }

        protected Task<DaliAnswer> SendControl(byte busNo, byte cmdAddr, byte cmdCode, uint value, bool needAnswer)
        {
            return SendControlBytes(busNo, cmdAddr, cmdCode, BitConverter.GetBytes(value), needAnswer);
        }

        /// <summary>
        /// The payload is the table's address and code and at most five value bytes (the length in
        /// byte 1 has three bits); the gateway answers with the same address and code first.
        /// </summary>
        protected async Task<DaliAnswer> SendControlBytes(byte busNo, byte cmdAddr, byte cmdCode, byte[] value, bool needAnswer)
        {
            var payload = new[] { cmdAddr, cmdCode }.Concat(value.Take(DaliLength.FiveByte)).ToArray();
            var frame = Frame(busNo, DaliId.DaliControl, DaliDataType.StdData, false, payload);
            if (!needAnswer)
            {
                Transport.Send(frame);
                return new DaliAnswer();
            }

            // Expect registers its handler before its first await, so the answer cannot arrive
            // before the wait has started.
            var answer = new DaliExpectAnswerForControl(Transport).Expect(new DaliCmdData(cmdAddr, cmdCode, 0x00, DaliCmdType.StdCmd, busNo));
            Transport.Send(frame);
            return await answer;
        }

        /// <summary>
        /// A query waits for its answer. Any other command waits for its transmit confirmation (two
        /// for a repeated command) unless DaliSettingProperty.DaliTransmittedConfirmIgnore is set.
        /// </summary>
        private async Task<DaliAnswer> Send(byte[] frame, DaliCmdData cmdData, bool needAnswer, bool needRepeat)
        {
            if (needAnswer)
            {
                var answer = new DaliExpectAnswerForCmd(Transport).Expect(cmdData);
                Transport.Send(frame);
                return await answer;
            }

            if (DaliSettingProperty.DaliTransmittedConfirmIgnore)
            {
                Transport.Send(frame);
                return new DaliAnswer();
            }

            var transmitted = new DaliExpectCmdTransmitted(Transport, false).Expect(cmdData, needRepeat);
            Transport.Send(frame);
            await transmitted;
            return new DaliAnswer();
        }

        private static byte[] Frame(byte busNo, byte id, byte dataType, bool needRepeat, params byte[] payload)
        {
            var frame = new byte[DaliBuffer.TotalLength];
            frame[0] = (byte)((busNo << 4) | (needRepeat ? DaliId.DaliRepeatCommand : id));
            frame[1] = (byte)(DaliPriority.Priority1 | dataType | payload.Length);
            Array.Copy(payload, 0, frame, DaliBuffer.StartIdx, payload.Length);
            return frame;
        }

        #endregion
    }
}

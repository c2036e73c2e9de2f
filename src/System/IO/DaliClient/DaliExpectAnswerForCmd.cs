/*
 * Listens for the reply to a device command and decodes it. A frame is accepted only if it is
 * valid, of the COMMAND message type, of one of two data types and has at least three payload
 * bytes. The last three payload bytes form the key compared with the expected command, and the
 * bytes before them become the answer.
 */
namespace System.IO.DaliClient
{
    public class DaliExpectAnswerForCmd : DaliExpectAnswer
    {
        public DaliExpectAnswerForCmd(ClientInterface.IDaliTransport transport) : base(transport)
        {
        }

        private void HandleFrameReceived(byte[] buffer)
        {
            //判断接收包是否为应答包 "B1 03 08 20 01 FE 41 00 66 0C"
            var msgType = (byte)(buffer[0] & 0x0F); //低4位代表消息种类
            var msgHigh = (byte)(buffer[0] >> 4); //高4位

            if (!IsFrameValid(buffer))
                return;

            if (GetDataLen(buffer) < 3) //有效数据长度不小于3
                return;

            if (msgType != (byte)DALI_MSG_TYPE.COMMAND) //不是应答包
                return;

            // Which of the two accepted data types matched is kept as the key's command type, so
            // it takes part in the comparison.
            if ((GetDataType(buffer) != (byte)DALI_DATA_TYPE.STD_CMD) && (GetDataType(buffer) != (byte)DALI_DATA_TYPE.BRANELIX_CMD))
                return;

            //应答需要判断内容
            byte DaliCmdAddr;
            byte DaliCmdCode;
            byte DaliCmdStatus;

            // Example: a length of 5 puts the payload at bytes 2 to 6, so status is byte 4,
            // address byte 5 and code byte 6, and bytes 2 and 3 are the answer.
            DaliCmdStatus = (byte)(buffer[DaliInfoStartIdx + GetDataLen(buffer) - 3]);
            DaliCmdAddr = (byte)(buffer[DaliInfoStartIdx + GetDataLen(buffer) - 2]);
            DaliCmdCode = (byte)(buffer[DaliInfoStartIdx + GetDataLen(buffer) - 1]);

            var cmdData =
                new DaliCmdData(DaliCmdStatus, DaliCmdAddr, DaliCmdCode,
                    GetDataType(buffer) == (byte)DALI_DATA_TYPE.BRANELIX_CMD ? DaliCmdType.MiriVan : DaliCmdType.StdCmd, msgHigh);

            // With exactly three payload bytes the answer is empty, and GenerateAnswer then
            // returns an answer with nothing set.
            var answerData = new byte[GetDataLen(buffer) - 3];
            Array.Copy(buffer, DaliInfoStartIdx, answerData, 0, GetDataLen(buffer) - 3);

            CheckCommand(cmdData, answerData);
        }

        protected override void RegisterMessageHandler()
        {
            Transport.MessageReceived += HandleFrameReceived;
        }

        protected override void UnRegisterMessageHandler()
        {
            Transport.MessageReceived -= HandleFrameReceived;
        }

        protected override DaliAnswer GenerateAnswer(byte[] data)
        {

            var answer = new DaliAnswer();

            if (data == null || data.Length == 0) return answer;

            // The first answer byte is read as the answer type and the rest becomes AnswerData, so
            // a single byte gives an empty AnswerData.
            answer.AnswerType = (DaliAnswerType)data[0];
            var temp = new byte[data.Length - 1];
            Array.Copy(data, 1, temp, 0, data.Length - 1);
            answer.AnswerData = temp;

            return answer;
        }
    }
}

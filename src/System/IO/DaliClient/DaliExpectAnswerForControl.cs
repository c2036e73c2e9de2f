/*
 * Listens for the reply to a control command. It accepts valid CONTROL frames that have at least
 * three payload bytes and bit 7 of byte 1 clear. The first two payload bytes key the match, and
 * the rest is passed on as answer data.
 */
namespace System.IO.DaliClient
{
    public class DaliExpectAnswerForControl : DaliExpectAnswer
    {
        public DaliExpectAnswerForControl(ClientInterface.IDaliTransport transport) : base(transport)
        {
        }

        private void HandleFrameReceived(byte[] buffer)
        {
            //判断接收包是否为应答包 "B3 04 82 00 66 76"
            var msgType = (byte)(buffer[0] & 0x0F); //低4位代表消息种类
            var msgHigh = (byte)(buffer[0] >> 4); //高4位

            if (!IsFrameValid(buffer))
                return;

            if (GetDataLen(buffer) < 3) //3个字节：消息类型2，子类型1，结果1
                return;

            if (msgType != (byte)DALI_MSG_TYPE.CONTROL) //不是应答包
                return;

            // Frames flagged as errors are dropped here, so an error reply is never matched and
            // the wait runs to its timeout.
            if ((buffer[1] & 0x80) != 0x00) //最高位为1：结果 1为错误 0为正确
                return;

            // Example: a length of 3 keys on bytes 2 and 3 and yields one answer byte, byte 4.
            var answerData = new byte[GetDataLen(buffer) - 2];
            Array.Copy(buffer, DaliInfoStartIdx + 2, answerData, 0, GetDataLen(buffer) - 2);

            // For every control reply, the third key field is fixed at 0 and the type at StdCmd.
            var cmdData = new DaliCmdData(buffer[DaliInfoStartIdx], buffer[DaliInfoStartIdx + 1], 0, DaliCmdType.StdCmd, msgHigh);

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
            // null means no frame matched; any matched frame, even one with an empty payload, is
            // reported as Answer_Received_Normal.
            if (data == null)
                return new DaliAnswer();

            var answer = new DaliAnswer
            {
                AnswerType = DaliAnswerType.Answer_Received_Normal,
            };

            var temp = new byte[data.Length];
            Array.Copy(data, 0, temp, 0, data.Length);
            answer.AnswerData = temp;

            return answer;
        }
    }
}

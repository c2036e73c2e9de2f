/*
 * Waits until the transport reports that an expected command was seen on the bus, without
 * collecting any payload. The base class counts matching frames and cancels its delay once the
 * required number has arrived. DaliExpectCmdReceived waits for one frame of the received data
 * types, and DaliExpectCmdTransmitted waits for one or two frames of the transmitted types. Both
 * build the comparison key from the first three payload bytes, or from the whole buffer for longer
 * frames of their second data type.
 */
using System.Threading.Tasks;

namespace System.IO.DaliClient
{
    public class DaliExpectCmd : DaliExpect
    {
        /// <summary>
        /// When true, the first non-matching frame that gets past the handler's filters ends the
        /// wait with a DaliUnexpectedFrameException recorded.
        /// </summary>
        private readonly bool _exclusiveCheck; //独有检查。如果设定为1，在1次检查固件为1次预期返回后，判断为唯一，不再继续检查，缩短单次询问时间。
        /// <summary>
        /// Counts down on each match, and the wait ends when it reaches zero.
        /// </summary>
        private int _checkCount = 1;

        protected DaliExpectCmd(ClientInterface.IDaliTransport transport, bool exclusiveCheck) : base(transport)
        {
            _exclusiveCheck = exclusiveCheck;
        }

        protected virtual void RegisterMessageHandler()
        { }


        protected virtual void UnRegisterMessageHandler()
        { }

        protected void CheckCommand(DaliCmdData cmdData)
        {
            //接收判断
            if (cmdData.Equals(CmdData))
            {
                // Example: with a count of 2, the first match leaves 1 and the wait goes on, and
                // the second match brings it to 0 and cancels.
                _checkCount--;
                if (_checkCount == 0)
                    Cts.Cancel();
            }
            else
            {
                // A non-exclusive wait ignores frames that do not match.
                if (_exclusiveCheck)
                {
                    // The exception is recorded rather than thrown here, because this runs inside
                    // the transport's event; Expect decides whether to throw it.
                    Exception = new DaliUnexpectedFrameException("Another Frame Arrived Before Expected Frame");
                    Cts.Cancel();
                }
            }
        }

        protected async Task Expect(DaliCmdData cmdData, int checkCount, int timeout = 0, string dispaly = "")
        {
            if (!Transport.IsConnected())
                throw new DaliClientUnlinkException();

            CmdData = cmdData;
            // Both values are set before the handler is registered, because a frame arriving right
            // after registration is compared and counted against them.
            _checkCount = checkCount;

            try
            {
                RegisterMessageHandler();
                await Task.Delay(TimeSpan.FromMilliseconds(GetTimeout(timeout)), Token);
                // Example: a 500 ms wait from the received class produces the message Waitcmd
                // received500msTimeout.
                Exception = new DaliTimeoutException("Wait" + dispaly + GetTimeout(timeout) + "msTimeout"); //抛出超时的异常处理
            }
            catch (OperationCanceledException)
            {
            }
            catch (AggregateException)
            {
            }
            finally
            {
                UnRegisterMessageHandler();
            }

            // A recorded timeout or unexpected frame is thrown only when DaliExceptionIgnore is
            // false.
            if (Exception != null && !DaliSettingProperty.DaliExceptionIgnore)
                throw Exception;
        }
    }

    //接收到指令
    public class DaliExpectCmdReceived : DaliExpectCmd
    {
        public DaliExpectCmdReceived(ClientInterface.IDaliTransport transport, bool exclusiveCheck) : base(transport, exclusiveCheck)
        {
        }

        private void HandleFrameReceived(byte[] buffer)
        {
            //判断接收包里包含我们预期的数据fb 05 82 00 00 04 82
            var msgType = (byte)(buffer[0] & 0x0F); //低4位代表消息种类
            var msgHigh = (byte)(buffer[0] >> 4); //高4位

            if (!IsFrameValid(buffer))
                return;

            // Two payload bytes pass this test although the key reads three bytes; byte 4 exists
            // regardless, because IsFrameValid has already required a 10-byte frame.
            if (GetDataLen(buffer) < 2) //有效数据长度不小于2
                return;

            if (msgType != (byte)DALI_MSG_TYPE.COMMAND) //不是指令
                return;

            if ((GetDataType(buffer) != (byte)DALI_DATA_TYPE.DALI_CMD_RCV) && (GetDataType(buffer) != (byte)DALI_DATA_TYPE.DALI_BRANELIX_CMD_RCV)) //不是接收
                return;

            //应答需要判断内容
            DaliCmdData cmdData;
            if (GetDataType(buffer) == (byte)DALI_DATA_TYPE.DALI_BRANELIX_CMD_RCV)
            {
                // Frames of this type longer than three payload bytes are keyed by the DaliCmdData
                // constructor that takes the whole buffer.
                if (GetDataLen(buffer) > 3)
                    cmdData = new DaliCmdData(buffer, DaliCmdType.MiriVan, msgHigh);
                else
                    cmdData = new DaliCmdData(buffer[DaliInfoStartIdx], buffer[DaliInfoStartIdx + 1], buffer[DaliInfoStartIdx + 2], DaliCmdType.MiriVan, msgHigh);
            }
            else
                cmdData = new DaliCmdData(buffer[DaliInfoStartIdx], buffer[DaliInfoStartIdx + 1], buffer[DaliInfoStartIdx + 2], DaliCmdType.StdCmd, msgHigh);

            CheckCommand(cmdData);
        }

        protected override void RegisterMessageHandler()
        {
            Transport.MessageReceived += HandleFrameReceived;
        }

        protected override void UnRegisterMessageHandler()
        {
            Transport.MessageReceived -= HandleFrameReceived;
        }

        /// <summary>
        /// Exactly one matching frame ends this wait.
        /// </summary>
        public async Task Expect(DaliCmdData cmdData, int timeout = 0)
        {
            await Expect(cmdData, 1, timeout, "cmd received");
        }
    }

    //发送指令
    public class DaliExpectCmdTransmitted : DaliExpectCmd
    {
        public DaliExpectCmdTransmitted(ClientInterface.IDaliTransport transport, bool exclusiveCheck) : base(transport, exclusiveCheck)
        {
        }

        private void HandleFrameReceived(byte[] buffer)
        {
            //判断接收包里包含我们预期的数据fb 05 82 00 00 04 82
            var msgType = (byte)(buffer[0] & 0x0F); //低4位代表消息种类
            var msgHigh = (byte)(buffer[0] >> 4); //高4位

            if (!IsFrameValid(buffer))
                return;

            if (GetDataLen(buffer) < 2) //有效数据长度不小于2
                return;

            if (msgType != (byte)DALI_MSG_TYPE.COMMAND) //不是指令
                return;

            if ((GetDataType(buffer) != (byte)DALI_DATA_TYPE.DALI_CMD_TX) && (GetDataType(buffer) != (byte)DALI_DATA_TYPE.DALI_BRANELIX_CMD_TX)) //不是发送
                return;

            //应答需要判断内容
            DaliCmdData cmdData;
            if (GetDataType(buffer) == (byte)DALI_DATA_TYPE.DALI_BRANELIX_CMD_TX)
            {
                if (GetDataLen(buffer) > 3)
                    cmdData = new DaliCmdData(buffer, DaliCmdType.MiriVan, msgHigh);
                else
                    cmdData = new DaliCmdData(buffer[DaliInfoStartIdx], buffer[DaliInfoStartIdx + 1], buffer[DaliInfoStartIdx + 2], DaliCmdType.MiriVan, msgHigh);
            }
            else
                cmdData = new DaliCmdData(buffer[DaliInfoStartIdx], buffer[DaliInfoStartIdx + 1], buffer[DaliInfoStartIdx + 2], DaliCmdType.StdCmd, msgHigh);

            CheckCommand(cmdData);
        }

        protected override void RegisterMessageHandler()
        {
            Transport.MessageReceived += HandleFrameReceived;
        }

        protected override void UnRegisterMessageHandler()
        {
            Transport.MessageReceived -= HandleFrameReceived;
        }

        public async Task Expect(DaliCmdData cmdData, bool repeat, int timeout = 0)
        {
            // A repeated command is expected to appear twice, so the count is 2, and otherwise it
            // is 1.
            await Expect(cmdData, repeat ? 2 : 1, timeout, "cmd transmitted");
        }
    }
}

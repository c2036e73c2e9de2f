/*
 * Waits for one reply frame that matches a given command and turns its payload into a DaliAnswer.
 * Subclasses hook a frame handler onto the transport, filter frames and call CheckCommand, which
 * stores the payload and cancels the wait. Expect then builds the result through the overridable
 * GenerateAnswer.
 */
using System.Threading.Tasks;

namespace System.IO.DaliClient
{
    public class DaliExpectAnswer : DaliExpect
    {
        /// <summary>
        /// Stays null when nothing matched, and on timeout GenerateAnswer receives that null.
        /// </summary>
        private byte[] _answer;

        protected DaliExpectAnswer(ClientInterface.IDaliTransport transport) : base(transport)
        {
        }

        protected virtual void RegisterMessageHandler()
        { }


        protected virtual void UnRegisterMessageHandler()
        { }

        /// <summary>
        /// The base returns an empty answer whatever data holds, and subclasses decode the payload.
        /// </summary>
        protected virtual DaliAnswer GenerateAnswer(byte[] data)
        {
            return new DaliAnswer
            {
            };
        }

        protected void CheckCommand(DaliCmdData cmdData, byte[] answerData)
        {
            //接收判断
            if (cmdData.Equals(CmdData))
            {
                // The payload is copied before cancelling, so Expect finds the stored answer when
                // it resumes after cancellation.
                _answer = new byte[answerData.Length];
                Array.Copy(answerData, _answer, answerData.Length);
                Cts.Cancel();
            }
        }

        public async Task<DaliAnswer> Expect(DaliCmdData cmdData, int timeout = 0)
        {
            if (!Transport.IsConnected())
                throw new DaliClientUnlinkException();

            CmdData = cmdData;

            try
            {
                // Registered inside the try so that the finally block removes the handler on every
                // exit, including cancellation.
                RegisterMessageHandler();
                // The delay is the wait itself: it ends early with OperationCanceledException when
                // CheckCommand cancels Token, and otherwise runs out and falls through to record
                // the timeout.
                await Task.Delay(TimeSpan.FromMilliseconds(GetTimeout(timeout)), Token);
                Exception = new DaliTimeoutException("Wait Answer" + GetTimeout(timeout) + "msTimeout"); //抛出超时的异常处理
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

            // With DaliExceptionIgnore true, a timeout is not thrown, and GenerateAnswer(null) is
            // returned instead.
            if (Exception != null && !DaliSettingProperty.DaliExceptionIgnore)
                throw Exception;

            return GenerateAnswer(_answer);
        }

    }
}

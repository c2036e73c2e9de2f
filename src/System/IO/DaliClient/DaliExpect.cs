/*
 * Shared base for waiting on frames from the transport, with static helpers that read the frame
 * header. Byte 1 carries the data type in its upper four bits and the payload length in its lower
 * three bits, and the payload starts at byte 2. A frame counts as valid only when it is exactly 10
 * bytes long.
 */
using System.Threading;

namespace System.IO.DaliClient
{
    public class DaliExpect
    {
        public static readonly byte DaliInfoStartIdx = 2;//[00] [11] [81] [6D] [65] [78] [B1]

        protected readonly ClientInterface.IDaliTransport Transport;
        /// <summary>
        /// Created once and never replaced, so once a matching frame cancels it, Token stays
        /// cancelled for the life of this object.
        /// </summary>
        protected readonly CancellationTokenSource Cts;
        protected readonly CancellationToken Token;
        protected DaliCmdData CmdData;
        protected Exception Exception;

        public DaliExpect(ClientInterface.IDaliTransport transport)
        {
            Cts = new CancellationTokenSource();
            Token = Cts.Token;
            Transport = transport;
        }

        /// <summary>
        /// In a 10-byte frame the three-bit length is at most 7, and 10 - 2 leaves 8 payload bytes,
        /// so for frames of that size this check always passes.
        /// </summary>
        public static bool ValidDateLen(byte[] buffer)
        {
            if (GetDataLen(buffer) > buffer.Length - DaliInfoStartIdx)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Example: byte 1 of 0x33 gives type 3, and a buffer shorter than two bytes yields 0xFF.
        /// </summary>
        public static byte GetDataType(byte[] buffer) //数据类型，7bit，6bit，5bit，4bit，3/11bit，2/10bit，1bit
        {
            if (buffer.Length < DaliInfoStartIdx)  
                return 0xFF;
            else
                return (byte)(buffer[1] >> 4);

        }

        public static byte GetDataLen(byte[] buffer)
        {
            if (buffer.Length < DaliInfoStartIdx)
                return 0;
            else
                return (byte)(buffer[1] & 0x07);
        }

        public static bool IsFrameValid(byte[] buffer) //判断长度是否合理
        {
            if (buffer == null || buffer.Length != 10)
                return false;

            if (!ValidDateLen(buffer))
                return false;

            return true;
        }

        /// <summary>
        /// A timeout of zero or less falls back to the transport's TimeOut, in milliseconds.
        /// </summary>
        protected int GetTimeout(int timeout)
        {
            return timeout > 0 ? timeout : Transport.TimeOut;
        }
    }
}

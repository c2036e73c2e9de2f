/*
 * Process-wide switches that decide whether wait failures are thrown, plus the exception types the
 * wait classes raise.
 */
using System;

namespace System.IO.DaliClient
{
    public static class DaliSettingProperty
    {
        /// <summary>
        /// When true, the default, the Expect methods record timeouts and unexpected frames but
        /// return instead of throwing; because it is static, changing it affects every client.
        /// </summary>
        public static bool DaliExceptionIgnore = true;
        public static bool DaliTransmittedConfirmIgnore = true;
    }

    public class DaliTimeoutException : Exception
    {
        public DaliTimeoutException(string message) : base(message)
        {
        }
    }

    public class DaliUnexpectedFrameException : Exception
    {
        public DaliUnexpectedFrameException(string message) : base(message)
        {
        }
    }

    public class DaliTransportException : Exception
    {
        public DaliTransportException()
        {

        }
    }

    public class DaliClientUnlinkException : Exception
    {
        public DaliClientUnlinkException()
        {

        }
    }
}

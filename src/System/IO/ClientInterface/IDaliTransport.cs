namespace System.IO.ClientInterface
{
    /// <summary>
    /// Raised with each whole frame the transport receives.
    /// </summary>
    public delegate void DaliEventReceivedHandler(byte[] buffer);

    /// <summary>
    /// The link a DaliClient sends its frames over and hears the gateway's frames from.
    /// DaliTransportBase is the skeleton every concrete transport derives from.
    /// </summary>
    public interface IDaliTransport
    {
        event DaliEventReceivedHandler MessageReceived;

        /// <summary>
        /// The wait for an answer or a confirmation, in milliseconds, when the caller gives none.
        /// </summary>
        int TimeOut { get; }

        bool Connect();

        void DisConnect();

        bool IsConnected();

        void Send(byte[] buffer);
    }
}

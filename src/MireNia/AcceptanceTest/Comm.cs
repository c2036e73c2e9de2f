using System.IO.DaliClient;

namespace AcceptanceTest
{
    /// <summary>
    /// The add-in's one live DALI connection to the gateway; null while disconnected.
    /// </summary>
    public static class Comm
    {
        public static DaliClient ConnectedComm;
    }
}

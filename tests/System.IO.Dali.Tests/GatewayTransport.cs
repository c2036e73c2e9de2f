// Test transport: plugs the gateway stand-in into DaliClient in place of the KNX link to the gateway.
using System.IO.DaliClient;
using KnxDaliGateway;

namespace DaliLibraryTests
{
    public class GatewayTransport : DaliTransportBase
    {
        private readonly DaliGateway _gateway;

        public GatewayTransport(DaliGateway gateway)
        {
            _gateway = gateway;
            _gateway.FrameSent += EventRaise;
            TimeOut = 500;
        }

        public override bool ConnectDevice()
        {
            return true;
        }

        public override void WriteRequest(byte[] buffer)
        {
            _gateway.Receive(buffer);
        }

        /// <summary>A frame arriving from the link that the gateway did not send.</summary>
        public void Raise(byte[] frame)
        {
            EventRaise(frame);
        }
    }

    /// <summary>A gateway, its transport and a connected client.</summary>
    public class Rig
    {
        public readonly DaliGateway Gateway = new DaliGateway();
        public readonly GatewayTransport Transport;
        public readonly DaliClient Client;

        public Rig()
        {
            Transport = new GatewayTransport(Gateway);
            Client = new DaliClient(Transport);
            Client.Connect();
        }
    }
}

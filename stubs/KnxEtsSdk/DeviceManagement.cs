// Stand-in for the ETS SDK (host program): a management connection to one device. Besides the
// members the add-in uses, it carries DALI frames between the add-in's transport and the gateway
// stand-in (SendDaliFrame / DaliFrameReceived).
using System;
using Knx.Ets.Sdk.AddIns.AddInViews;
using KnxDaliGateway;

namespace Knx.Ets.Sdk.Network
{
    /// <summary>
    /// A connection to a device, opened by Connect and closed by Dispose.
    /// </summary>
    public class DeviceManagement : IDisposable
    {
        /// <summary>
        /// The key a device answers to when none was set on it; the gateway stand-in has no other.
        /// </summary>
        private const uint DeviceKey = uint.MaxValue;

        /// <summary>
        /// Access level of a connection that is not authorized (0 is full access).
        /// </summary>
        private const int NoAccess = 15;

        private readonly DaliGateway _gateway;
        private readonly uint _key;
        private readonly object _sync = new object();
        private bool _connected;
        private bool _disposed;

        internal DeviceManagement(DaliGateway gateway, uint key)
        {
            _gateway = gateway;
            _key = key;
            AccessLevel = NoAccess;
        }

        /// <summary>
        /// Frames the gateway sends, raised on the thread the gateway sends them on.
        /// </summary>
        public event Action<byte[]> DaliFrameReceived;

        /// <summary>
        /// 0 when the connection has full access; NoAccess before Connect and after Dispose.
        /// </summary>
        public int AccessLevel { get; private set; }

        /// <summary>
        /// Opens the connection and authorizes with the key it was created with.
        /// </summary>
        public void Connect()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(DeviceManagement));
                }
                if (!_connected)
                {
                    _gateway.FrameSent += OnGatewayFrameSent;
                    _connected = true;
                }
                ConnectedDevice.Connection = this;
            }
            TryChangeAuthorization(_key, 0);
        }

        /// <summary>
        /// Authorizes the open connection with a key: full access when the key is the device's,
        /// no access otherwise.
        /// </summary>
        /// <param name="key">the key to authorize with</param>
        /// <param name="flags">passed by the add-in as 0xff; the stand-in does not use it</param>
        /// <returns>true when the connection has full access afterwards</returns>
        public bool TryChangeAuthorization(uint key, byte flags)
        {
            lock (_sync)
            {
                if (!_connected)
                {
                    return false;
                }
                AccessLevel = key == DeviceKey ? 0 : NoAccess;
                return AccessLevel == 0;
            }
        }

        /// <summary>
        /// Hands a DALI frame to the gateway. The connection must be open with full access.
        /// </summary>
        public void SendDaliFrame(byte[] frame)
        {
            if (frame == null)
            {
                throw new ArgumentNullException(nameof(frame));
            }
            lock (_sync)
            {
                if (!_connected || AccessLevel != 0)
                {
                    throw new InvalidOperationException("The device management is not connected with full access.");
                }
            }
            _gateway.Receive(frame);
        }

        /// <summary>
        /// Closes the connection; no frame is received after this.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (_connected)
                {
                    _gateway.FrameSent -= OnGatewayFrameSent;
                    _connected = false;
                }
                if (ConnectedDevice.Connection == this)
                {
                    ConnectedDevice.Connection = null;
                }
                AccessLevel = NoAccess;
                _disposed = true;
            }
        }

        /// <summary>
        /// The host's connected device, whose property service reaches the gateway this connection
        /// was last opened to.
        /// </summary>
        private static ConnectedDevice ConnectedDevice
        {
            get { return EtsService.ConnectFeatureService.ConnectFeatureService.ConnectedDevice; }
        }

        /// <summary>
        /// The gateway this connection reaches.
        /// </summary>
        internal DaliGateway Gateway
        {
            get { return _gateway; }
        }

        private void OnGatewayFrameSent(byte[] frame)
        {
            DaliFrameReceived?.Invoke(frame);
        }
    }
}

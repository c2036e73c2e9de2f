/*
 * Base transport that a subclass completes by overriding ConnectDevice, WriteRequest and the two
 * additional-operation hooks, and by calling EventRaise for each incoming frame. Connect and Send
 * keep the connected flag consistent, and a failed connect or a failed write disposes the
 * transport. Dispose clears the flag under a lock before running the subclass cleanup.
 */
namespace System.IO.DaliClient
{
    public class DaliTransportBase: ClientInterface.IDaliTransport, IDisposable
    {
        /// <summary>
        /// Handlers run synchronously on the thread that calls EventRaise, and the Expect classes
        /// subscribe here only for the length of a wait.
        /// </summary>
        public event ClientInterface.DaliEventReceivedHandler MessageReceived;

        private readonly object _thisLock = new object();

        private bool _connected;

        public bool NeedAnswer { get; set; }

        public int TimeOut { get; set; }

        public virtual bool ConnectDevice()
        {
            return false;
        }

        public virtual void ConnectDeviceAdditionalOperation()
        {}

        public bool Connect()
        {
            try
            {
                bool tmp = ConnectDevice();

                if (tmp)
                {
                    // The flag is set before ConnectDeviceAdditionalOperation runs, so that hook
                    // can already write through Send.
                    _connected = true;
                    ConnectDeviceAdditionalOperation();
                }

                return tmp;
            }
            catch
            {
                // Any exception while connecting disposes the transport and reports false instead
                // of propagating.
                Dispose();
                return false;
            }
        }

        public void DisConnect()
        {
            Dispose();
        }

        public bool IsConnected()
        {
            return _connected;
        }

        public virtual void DisposeAdditionalOperation()
        {}

        public virtual void WriteRequest(byte [] buffer) { }

        public void Send(Byte[] buffer)
        {
            try
            {
                // Writes made while disconnected are dropped without an exception.
                if (!_connected) return;

                WriteRequest(buffer);
            }
            catch (Exception)
            {
                // The transport is marked disconnected before the write error is rethrown to the
                // caller.
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// May run more than once, and each call clears the flag and runs
        /// DisposeAdditionalOperation again.
        /// </summary>
        public void Dispose()
        {
            lock (_thisLock)
            {
                _connected = false;
                DisposeAdditionalOperation();
            }
        }
        protected void EventRaise(byte[] bytes)
        {
            // Having no subscribers is allowed, and the frame is then discarded.
            MessageReceived?.Invoke(bytes);
        }

    }
}

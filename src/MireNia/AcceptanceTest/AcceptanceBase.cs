using System.IO.DaliClient;
using Knx.Ets.Sdk.Network;

namespace AcceptanceTest
{
    /// <summary>
    /// Builds and tears down the DALI connection through ETS, and holds the arc power and percent
    /// tables under the names the add-in uses.
    /// </summary>
    public static class AcceptanceBase
    {
        /// <summary>
        /// Arc power level for each percent 0 to 100.
        /// </summary>
        public static readonly byte[] PercentToDACP = DaliCmd.PercentToDapc;

        /// <summary>
        /// Percent for each arc power level 0 to 254.
        /// </summary>
        public static readonly byte[] DACPToPercent = DaliCmd.DapcToPercent;

        /// <summary>
        /// Wraps a transport over the gateway's device management in a DaliClient and connects it.
        /// Returns null when the device management has no full access.
        /// </summary>
        public static DaliClient CreateDaliEtsComm(DeviceManagement deviceManagement)
        {
            var daliClient = new DaliClient(new EtsDaliTransport(deviceManagement));
            return daliClient.Connect() ? daliClient : null;
        }

        public static void DestroyDaliComm(DaliClient daliClient)
        {
            daliClient?.DisConnect();
        }

        /// <summary>
        /// "Ok" while the connection can carry commands, otherwise "Disconnected".
        /// </summary>
        public static string GetDaliCommStatus(DaliClient daliClient)
        {
            return daliClient != null && !daliClient.IsDisposed && daliClient.IsConnected() ? "Ok" : "Disconnected";
        }
    }

    /// <summary>
    /// Carries the library's frames to the gateway through ETS: a frame sent goes out over the
    /// device management, and every frame the gateway sends back is raised to the expect handlers.
    /// </summary>
    internal class EtsDaliTransport : DaliTransportBase
    {
        private readonly DeviceManagement _deviceManagement;

        public EtsDaliTransport(DeviceManagement deviceManagement)
        {
            _deviceManagement = deviceManagement;
            TimeOut = 1000;
        }

        public override bool ConnectDevice()
        {
            if (_deviceManagement == null || _deviceManagement.AccessLevel != 0)
                return false;
            _deviceManagement.DaliFrameReceived += EventRaise;
            return true;
        }

        public override void WriteRequest(byte[] buffer)
        {
            _deviceManagement.SendDaliFrame(buffer);
        }

        /// <summary>
        /// Closing the transport closes the device management it was built over.
        /// </summary>
        public override void DisposeAdditionalOperation()
        {
            if (_deviceManagement != null)
            {
                _deviceManagement.DaliFrameReceived -= EventRaise;
                _deviceManagement.Dispose();
            }
        }
    }
}

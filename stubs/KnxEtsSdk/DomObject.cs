// Stand-in for the ETS SDK (host program): the object model's base and its root, which opens
// device connections. The root holds the gateway device the connections reach.
using KnxDaliGateway;

namespace Knx.Ets.Sdk
{
    /// <summary>
    /// Base of the objects of a project.
    /// </summary>
    public class DomObject
    {
        public DomObject()
        {
            Root = new DomRoot();
        }

        /// <summary>
        /// The root of the object model this object belongs to.
        /// </summary>
        public DomRoot Root { get; }
    }

    /// <summary>
    /// Root of the object model: opens connections to the devices of the project.
    /// </summary>
    public class DomRoot
    {
        /// <summary>
        /// The gateway device on the bus; every device management this root creates talks to it.
        /// </summary>
        public DaliGateway Gateway { get; } = new DaliGateway();

        /// <summary>
        /// Creates an unconnected device management for the device at the individual address.
        /// The stand-in has one device on its bus, the gateway, whatever the address.
        /// </summary>
        /// <param name="individualAddress">the device's individual address</param>
        /// <param name="key">the key that Connect authorizes with (the add-in passes uint.MaxValue)</param>
        /// <param name="flag">passed by the add-in as false; the stand-in does not use it</param>
        public Knx.Ets.Sdk.Network.DeviceManagement CreateDeviceManagement(ushort individualAddress, uint key, bool flag)
        {
            return new Knx.Ets.Sdk.Network.DeviceManagement(Gateway, key);
        }
    }
}

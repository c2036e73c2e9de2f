// Stand-in for the ETS SDK (host program): the interface-object property service of the connected
// device, as far as group identify uses it (src/MireNia/ViewModel/ContentVm.3.cs:380-384 and the
// SetDaliProperties it calls). The connected device is the gateway stand-in a device management
// connection was last opened to.
using System;
using System.Collections.Generic;
using KnxDaliGateway;

namespace Knx.Ets.Sdk.AddIns.AddInViews
{
    /// <summary>
    /// Entry point to the host's services.
    /// </summary>
    public static class EtsService
    {
        public static ConnectFeatureServiceHost ConnectFeatureService { get; } = new ConnectFeatureServiceHost();
    }

    /// <summary>
    /// Holds the connect feature service.
    /// </summary>
    public class ConnectFeatureServiceHost
    {
        public ConnectFeatureService ConnectFeatureService { get; } = new ConnectFeatureService();
    }

    /// <summary>
    /// The service that knows the device the host is connected to.
    /// </summary>
    public class ConnectFeatureService
    {
        public ConnectedDevice ConnectedDevice { get; } = new ConnectedDevice();
    }

    /// <summary>
    /// The device the host is connected to.
    /// </summary>
    public class ConnectedDevice
    {
        public ConnectedDevice()
        {
            PropertiesService = new PropertiesService(this);
        }

        public PropertiesService PropertiesService { get; }

        /// <summary>
        /// The device management connection last opened (Connect sets it, its Dispose clears it);
        /// null while there is none.
        /// </summary>
        internal Knx.Ets.Sdk.Network.DeviceManagement Connection { get; set; }
    }

    /// <summary>
    /// Access to the connected device's interface-object properties.
    /// </summary>
    public class PropertiesService
    {
        private readonly ConnectedDevice _device;

        internal PropertiesService(ConnectedDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// Writes the values to the connected device's properties.
        /// </summary>
        /// <param name="propertiesToSet">the properties and their values</param>
        public void Set(IEnumerable<PropertyToSet> propertiesToSet)
        {
            if (propertiesToSet == null)
            {
                throw new ArgumentNullException(nameof(propertiesToSet));
            }
            DaliGateway gateway = Gateway();
            foreach (var property in propertiesToSet)
            {
                gateway.SetProperty(property.Instance.Name, property.Value);
            }
        }

        /// <summary>
        /// Resets the given properties of the connected device to their defaults.
        /// </summary>
        /// <param name="properties">the properties to reset</param>
        /// <param name="mode">passed by the add-in as 2; the stand-in does not use it</param>
        public void Reset(IEnumerable<IPropertyInstance> properties, int mode)
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }
            DaliGateway gateway = Gateway();
            foreach (var property in properties)
            {
                gateway.ResetProperty(property.Name);
            }
        }

        private DaliGateway Gateway()
        {
            var connection = _device.Connection;
            if (connection == null)
            {
                throw new InvalidOperationException("No device is connected.");
            }
            return connection.Gateway;
        }
    }

    /// <summary>
    /// One property of an interface object.
    /// </summary>
    public interface IPropertyInstance
    {
        /// <summary>
        /// The property's name, e.g. "DaliGroup".
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// The properties the add-in names.
    /// </summary>
    public static class PropertyInstances
    {
        public static IPropertyInstance DaliGroup { get; } = new PropertyInstance("DaliGroup");

        private class PropertyInstance : IPropertyInstance
        {
            public PropertyInstance(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }
    }

    /// <summary>
    /// Lists of properties that belong together.
    /// </summary>
    public static class StandardPropertyLists
    {
        public static IReadOnlyList<IPropertyInstance> DaliGroupOff { get; } = new[] { PropertyInstances.DaliGroup };
    }

    /// <summary>
    /// A property and the value to write to it.
    /// </summary>
    public class PropertyToSet
    {
        public PropertyToSet(IPropertyInstance instance, object value)
        {
            Instance = instance;
            Value = value;
        }

        public IPropertyInstance Instance { get; }

        public object Value { get; }
    }
}

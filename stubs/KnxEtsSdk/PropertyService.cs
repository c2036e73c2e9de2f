// Stand-in for the ETS SDK (host program): the interface-object property service of the connected
// device, as far as group identify uses it (src/MireNia/ViewModel/ContentVm.3.cs:380-384).
using System;
using System.Collections.Generic;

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
        public PropertiesService PropertiesService { get; } = new PropertiesService();
    }

    /// <summary>
    /// Access to the connected device's interface-object properties.
    /// </summary>
    public class PropertiesService
    {
        /// <summary>
        /// Resets the given properties. The stand-in's device has no interface-object properties,
        /// so this checks its arguments and changes nothing.
        /// </summary>
        /// <param name="properties">the properties to reset</param>
        /// <param name="mode">passed by the add-in as 2; the stand-in does not use it</param>
        public void Reset(IEnumerable<IPropertyInstance> properties, int mode)
        {
            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties));
            }
        }
    }

    /// <summary>
    /// One property of an interface object.
    /// </summary>
    public interface IPropertyInstance
    {
    }

    /// <summary>
    /// The properties the add-in names.
    /// </summary>
    public static class PropertyInstances
    {
        public static IPropertyInstance DaliGroup { get; } = new PropertyInstance();

        private class PropertyInstance : IPropertyInstance
        {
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

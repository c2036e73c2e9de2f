// Stand-in for the ETS SDK (host program): the add-in contract that MyEtsApp implements and the
// context the host hands to Initialize. Only the members the add-in uses.
using System.Xml;

namespace Knx.Ets.Sdk.AddIns.AddInViews
{
    /// <summary>
    /// Marks a device configuration add-in. The add-in calls no member through it.
    /// </summary>
    public interface IDeviceConfigurationAddIn
    {
    }

    /// <summary>
    /// Marks an add-in that takes the host's life-cycle events. The add-in calls no member through it.
    /// </summary>
    public interface IDeviceConfigurationLifeCycleEvent
    {
    }

    /// <summary>
    /// What the host gives the add-in once, before any UI is asked for.
    /// </summary>
    public interface IInitializationContext
    {
        XmlDocument Configuration { get; }

        XmlDocument UserConfiguration { get; }

        Knx.Ets.Sdk.Project.Project Project { get; }

        IHostNotification HostNotification { get; }
    }

    /// <summary>
    /// Calls from the add-in back to the host.
    /// </summary>
    public interface IHostNotification
    {
        void ShowAppHelp();
    }

    /// <summary>
    /// Why the host tells the add-in that an operation affecting its devices starts or ends.
    /// </summary>
    public enum DcaLifeCycleEventReasons
    {
        StartApplicationDataOperation,
        StartUploadiagnoseOperation,
        StartNetworkOperation,
        StartUploadDeviceOperation,
        FinishNetworkOperation
    }
}

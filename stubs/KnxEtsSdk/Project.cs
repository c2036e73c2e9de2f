// Stand-in for the ETS SDK (host program): the project and its devices, with the members the
// add-in reads and writes.
using System.Collections.Generic;

namespace Knx.Ets.Sdk.Project
{
    /// <summary>
    /// An ETS project.
    /// </summary>
    public class Project : DomObject
    {
        /// <summary>
        /// Data add-ins keep in the project, by key.
        /// </summary>
        public IDictionary<string, byte[]> AddinData { get; } = new Dictionary<string, byte[]>();
    }

    /// <summary>
    /// A device of the project.
    /// </summary>
    public class Device
    {
        public string Id { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The individual address as a number, null while none is set.
        /// </summary>
        public ushort? IndividualAddress { get; set; }

        /// <summary>
        /// The individual address as text, e.g. "1.1.10".
        /// </summary>
        public string IndividualAddressString { get; set; }

        /// <summary>
        /// The application program loaded into the device's hardware.
        /// </summary>
        public Hardware2Program Hardware2Program { get; set; }

        public IList<ParameterInstanceRef> ParameterInstanceRefs { get; } = new List<ParameterInstanceRef>();
    }

    /// <summary>
    /// The pairing of a hardware with an application program.
    /// </summary>
    public class Hardware2Program
    {
        public string Id { get; set; }
    }

    /// <summary>
    /// A parameter of a device's application program.
    /// </summary>
    public class ParameterInstanceRef
    {
        /// <summary>
        /// True when the parameter is shown under the current settings of the other parameters.
        /// </summary>
        public bool IsActive { get; set; }
    }
}

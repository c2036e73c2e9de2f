// Stand-in for the KNX-DALI gateway device (a device: a plain stand-in, not the real firmware):
// the interface-object properties the host's property service writes and resets (the add-in's
// group identify writes its DaliGroup property).
using System.Collections.Generic;

namespace KnxDaliGateway
{
    public partial class DaliGateway
    {
        /// <summary>
        /// The properties written and not reset since, by name, with the value last written.
        /// </summary>
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>Writes a property.</summary>
        public void SetProperty(string name, object value)
        {
            lock (_lock)
                _properties[name] = value;
        }

        /// <summary>Resets a property to its default: it holds no value.</summary>
        public void ResetProperty(string name)
        {
            lock (_lock)
                _properties.Remove(name);
        }
    }
}

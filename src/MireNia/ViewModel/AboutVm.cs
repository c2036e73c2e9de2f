using System;
using System.AddIn;

namespace MireNia.ViewModel
{
    /// <summary>
    /// View model of the About window: the add-in's name and version as registered with ETS
    /// (MyEtsApp's AddIn attribute).
    /// </summary>
    public class AboutVm
    {
        private static readonly AddInAttribute AddIn = (AddInAttribute)Attribute.GetCustomAttribute(typeof(MyEtsApp), typeof(AddInAttribute));

        /// <summary>
        /// Name of the add-in, e.g. "BRANELIX KNX-DALI-Gateways".
        /// </summary>
        public string Name
        {
            get { return AddIn.Publisher + " KNX-DALI-Gateways"; }
        }

        /// <summary>
        /// Version of the add-in, e.g. "2.1.17.4".
        /// </summary>
        public string Version
        {
            get { return AddIn.Version; }
        }
    }
}

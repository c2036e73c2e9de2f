using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Knx.Ets.Sdk;
using Knx.Ets.Sdk.ComObject;
using Knx.Ets.Sdk.Device;
using System.IO.ClientInterface;
using System.IO.DaliInfo;
using System.IO.KnxUtils;
using System.IO.ParameterInfomation;
using Newtonsoft.Json;
using Switch = System.IO.ParameterInfomation.Switch;
using System.IO.ProgressInfomation;

namespace System.IO.DaliInfo
{
    /// <summary>
    /// Holds the per-key lists of panels shown for devices.
    /// </summary>
    public class DaliPanel
    {
        public DaliPanel() { }

        /// <summary>
        /// Static and unsynchronised, so it is shared by all callers and must be used from one
        /// thread, such as the WPF UI thread.
        /// </summary>
        static public Dictionary<int, List<UserControl>> mPanelList = new Dictionary<int, List<UserControl>>();
    }
}

/*
 * Keeps one process-wide static map from integer keys to lists of WPF UserControl objects.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.IO.ClientInterface;
using System.IO.DaliInfo;

namespace System.IO.DaliInfo
{
    public class DaliPanel
    {
        public DaliPanel() { }

        static public Dictionary<int, List<UserControl>> mPanelList = new Dictionary<int, List<UserControl>>();
    }
}

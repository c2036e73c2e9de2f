using System;
using System.IO.ClientInterface;
using System.Windows;

namespace MireNia.View
{
    /// <summary>
    /// The bus monitor: lists, while open, every frame the connection's transport reports (the
    /// gateway's answers, confirmations and the frames it hears on the bus), with the time.
    /// </summary>
    public partial class DaliMonitorView : Window
    {
        private readonly IDaliTransport _transport;

        public DaliMonitorView(IDaliTransport transport)
        {
            InitializeComponent();
            _transport = transport;
            _transport.MessageReceived += Transport_MessageReceived;
        }

        /// <summary>
        /// Raised on the transport's thread; the line is added on the UI thread.
        /// </summary>
        private void Transport_MessageReceived(byte[] buffer)
        {
            string line = string.Format("{0:HH:mm:ss.fff}  {1}", DateTime.Now, BitConverter.ToString(buffer).Replace("-", " "));
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ListBoxFrames.Items.Add(line);
                ListBoxFrames.ScrollIntoView(line);
            }));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _transport.MessageReceived -= Transport_MessageReceived;
        }
    }
}

// Host example: does ETS's part with the ETS stand-in. It opens a project with one KNX-DALI
// gateway device, puts some DALI gear on the gateway stand-in's buses, initializes the add-in and
// shows the gateway screen GetDcaUi returns in a window.
using System;
using System.Windows;
using System.Xml;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Project;
using MireNia;

namespace HostExample
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var project = new Project();
            var device = new Device
            {
                Id = "P-0001-0_DI-1",
                IndividualAddressString = "1.1.10",
                IndividualAddress = 0x110A,
                Hardware2Program = new Hardware2Program { Id = "M-00C8_H-0001-1_HP-7401-10-DCDD" }
            };
            project.Root.Gateway.AddGear(0, 0, 6);
            project.Root.Gateway.AddGear(0, 1, 8);
            project.Root.Gateway.AddGear(0, 3, 1);
            project.Root.Gateway.AddDevice(0, 2).AddInstance(3);

            var application = new Application();
            var addIn = new MyEtsApp();
            addIn.Initialize(new InitializationContext(project));
            var window = new Window
            {
                Title = "KNX-DALI-Gateways",
                Content = addIn.GetDcaUi(new[] { device })
            };
            window.Closed += (sender, e) => addIn.Dispose();
            application.Run(window);
        }

        private class InitializationContext : IInitializationContext, IHostNotification
        {
            public InitializationContext(Project project)
            {
                Project = project;
            }

            public XmlDocument Configuration { get; } = new XmlDocument();

            public XmlDocument UserConfiguration { get; } = new XmlDocument();

            public Project Project { get; }

            public IHostNotification HostNotification => this;

            public void ShowAppHelp()
            {
                MessageBox.Show("KNX-DALI-Gateways");
            }
        }
    }
}

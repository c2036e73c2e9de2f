using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AcceptanceTest;
using Knx.Ets.Sdk.Project;
using MireNia.ClassContent;
using MireNia.View;

namespace MireNia.ViewModel
{
    /// <summary>
    /// View model of the gateway screen ETS shows (DcaView): it builds the Content view for the
    /// gateway device and tears the connection down when ETS closes the screen.
    /// </summary>
    public class DcaVm : ViewModelBase, IDisposable
    {
        /// <summary>
        /// True while Dispose runs, so the host's life-cycle events do not re-enter it.
        /// </summary>
        public static bool IsDcaDisposing;

        /// <summary>
        /// The Content view DcaView shows; MyEtsApp rebuilds it while the screen is hidden.
        /// </summary>
        public static Content _contentBinding;

        /// <summary>
        /// The add-in's folder, where its data files lie.
        /// </summary>
        public static string DirectoryPath = Path.GetDirectoryName(typeof(DcaVm).Assembly.Location);

        /// <summary>
        /// Writes the PDF report of a project.
        /// </summary>
        public static Action<ProjectItem> SavePdf;

        public DcaVm(IEnumerable<Device> devices, Func<string> title, Project project)
        {
            _contentBinding = new Content(project, devices.FirstOrDefault());
        }

        public void Dispose()
        {
            IsDcaDisposing = true;
            try
            {
                AcceptanceBase.DestroyDaliComm(Comm.ConnectedComm);
                Comm.ConnectedComm = null;
            }
            finally
            {
                IsDcaDisposing = false;
            }
        }
    }
}

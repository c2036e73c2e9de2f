/*
 * Serves as an ETS device-configuration add-in that supplies a view, with DcaVm as its data
 * context, for the selected devices and reacts to device lifecycle events. Initialize stores the
 * host's configuration documents, project and notification object, reads the title and seeds
 * project add-in data; ShowAppHelp depends on it having run. GetDcaUi builds the view and keeps it
 * in mDialog, with the devices in _devices. When a device operation starts or a network operation
 * finishes, a visible view has its view model disposed on the UI thread via UIAction, while a
 * hidden one makes DcaVm's static content binding be rebuilt.
 */
using MireNia.View;
using MireNia.ViewModel;

using Knx.Ets.Sdk;
using Knx.Ets.Sdk.AddIns.AddInViews;
using Knx.Ets.Sdk.Network;
using Knx.Ets.Sdk.Project;
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml;
using System.Diagnostics;

namespace MireNia
{
	[AddIn("93302", Version = "2.1.17.4", Publisher = "BRANELIX")]
	public class MyEtsApp : IDeviceConfigurationAddIn, IDeviceConfigurationLifeCycleEvent, IDisposable
	{
		private readonly Logger _logger = new Logger(typeof(MyEtsApp));
		private XmlDocument _configuration;
		private XmlDocument _userConfiguration;
		private Project _project;
		private IEnumerable<Device> _devices;
		private IHostNotification _hostNotification;

        /// <summary>
        /// Last view built by GetDcaUi; null until then. Dispose and the lifecycle handler check it
        /// for null and IsVisible before acting.
        /// </summary>
        private DcaView mDialog;

        public MyEtsApp()
        {
            // Default title; SetTitle replaces it when the user configuration holds an AppTitle
            // node, and the UserConfiguration getter writes it into a newly built document.
            Title = "BRANELIX KNX-DALI-Gateways";
            
        }

		/// <summary>
		/// Disposes the view model of the last built view through UIAction.DoInvoke, so the call
		/// reaches the dispatcher thread even when ETS calls from another thread; with no view
		/// built it does nothing. mDialog keeps its value afterwards.
		/// </summary>
		public void Dispose()
		{
            if (mDialog != null)
            {
                UIAction.DoInvoke(() =>
                {
                    (mDialog.DataContext as DcaVm).Dispose();

                });
            }
		}

		/// <summary>
		/// Also used as the root element name of the built user configuration and in its XPath
		/// lookups, so it must stay a valid XML name.
		/// </summary>
		public static string Id => "M00C8-A0103";

		public static string ProjectNotesId => "ProjectNotes";

		public string AppId => Id;

		public XmlDocument Configuration
		{
			get
			{
                // Each read builds a new document holding only a declaration and an empty project
                // root, independent of _configuration, so edits to a returned document are not
                // kept.
                var configDoc = new XmlDocument();
                configDoc.AppendChild(configDoc.CreateXmlDeclaration("1.0", "utf-8", null));
                var root = configDoc.CreateElement("project");
                configDoc.AppendChild(root);

                return configDoc;
            }
		}

		public XmlDocument UserConfiguration
		{
			get
			{
				// Builds a document only when none is held; a document handed over by Initialize
				// or ShowConfigurationDialog is returned as is, without an AppTitle being added.
				if (_userConfiguration == null) {

                    _userConfiguration = CreateDoc();
                    // With Id "M00C8-A0103" the selector is "//M00C8-A0103", which finds the root
                    // element made by CreateDoc, so the result is the root with one AppTitle child
                    // holding the current Title.
                    var xpathSelector = $"//{AppId}";
                    var setting = _userConfiguration.SelectSingleNode(xpathSelector);
                    if(setting != null)
                    {
                        var titleElement = _userConfiguration.CreateElement(string.Empty,"AppTitle",string.Empty);
                        titleElement.InnerText = Title;
                        setting.AppendChild(titleElement);
                    }
				}
				return _userConfiguration;
			}
		}

		private XmlDocument CreateDoc()
		{
			var doc = new XmlDocument();
			var header = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
			var documentElement = doc.DocumentElement;
			// A new document has no DocumentElement, so the reference node is null and
			// InsertBefore appends the declaration as the first child; the root element is
			// appended after it.
			doc.InsertBefore(header, documentElement);

			var addin = doc.CreateElement(string.Empty, AppId, string.Empty);

			doc.AppendChild(addin);
			return doc;
		}

        private string Title { get; set; }
        private void SetTitle()
        {
            // Example: "//M00C8-A0103/AppTitle". If no such node exists, Title keeps its current
            // value.
            var xpathSelector = "//" + AppId + "/AppTitle";
            // Reading UserConfiguration may build the default document when none is held, in which
            // case the title read back is the constructor's.
            var node = UserConfiguration.SelectSingleNode(xpathSelector);
            if (node != null)
            {
                Title = node.InnerText;
            }
        }

        public FrameworkElement GetAddInUI()
		{
			return null;
		}

		public void Ets4SelectionChanged(IEnumerable<DomObject> selectedObjects)
		{
        }

		public void ToolbarItemClick(string itemIdentifier)
		{
        }

		public void ShowAppHelp()
		{
			// _hostNotification is set only in Initialize, so this needs Initialize to have run
			// first.
			_hostNotification.ShowAppHelp();
        }

		public void Initialize(IInitializationContext initializationContext)
		{
            // Probe: write a small marker so we know Initialize was called inside ETS process
            try
            {
                var temp = Path.GetTempPath();
                var initFile = Path.Combine(temp, $"AddinInitialize_{Process.GetCurrentProcess().Id}.txt");
                File.WriteAllText(initFile, DateTime.UtcNow.ToString("o"));
            }
            catch { }

            // These fields are replaced again by ShowConfigurationDialog for the two configuration
            // documents.
            _configuration = initializationContext.Configuration;
            _userConfiguration = initializationContext.UserConfiguration;
            _project = initializationContext.Project;
            _hostNotification = initializationContext.HostNotification;
            if (_userConfiguration != null)
            {
            }

            // Must follow the assignment of _userConfiguration so the title comes from the host's
            // document rather than a default one.
            SetTitle();

            //Init Project
            if (!initializationContext.Project.AddinData.Any())
            {
                // Seeds an empty ProjectNotes entry only when the project has no add-in data at
                // all; if any entry exists, nothing is added, even if ProjectNotes is absent.
                initializationContext.Project.AddinData.Add(ProjectNotesId, new byte[0]);
            }
        }

        // Zusätzliche Diagnoseausgabe: Liste geladener Assemblies und probiert MahApps DLL zu laden
        private void LogAssemblyProbeInfo()
        {
            var sb = new StringBuilder();
            sb.AppendLine("===== Add-in assembly probe info =====");
            sb.AppendLine($"Timestamp: {DateTime.UtcNow:u}");
            try
            {
                sb.AppendLine($"Process: {Process.GetCurrentProcess().ProcessName} ({Process.GetCurrentProcess().Id})");
            }
            catch { }
            sb.AppendLine("AppDomain.BaseDirectory: " + AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                sb.AppendLine("AppDomain.PrivateBinPath: " + AppDomain.CurrentDomain.SetupInformation.PrivateBinPath);
            }
            catch { }
            try
            {
                sb.AppendLine("AssemblyLocation: " + Assembly.GetExecutingAssembly().Location);
            }
            catch { }

            sb.AppendLine("\nLoaded assemblies:");
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(asm => asm.FullName))
            {
                try
                {
                    var loc = assembly.IsDynamic ? "<dynamic>" : (string.IsNullOrEmpty(assembly.Location) ? "<no location>" : assembly.Location);
                    sb.AppendLine("  " + assembly.FullName + " -> " + loc);
                }
                catch { }
            }

            // Try probing candidate paths
            var candidates = new List<string>();
            try
            {
                var baseDir = AppDomain.CurrentDomain.BaseDirectory;
                candidates.Add(Path.Combine(baseDir, "MahApps.Metro.New.dll"));
                var asmDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? baseDir;
                candidates.Add(Path.Combine(asmDir, "MahApps.Metro.New.dll"));
                candidates.Add(Path.Combine(asmDir, "Assemblies", "MahApps.Metro.New.dll"));
                var envCandidate = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "KNX", "ETS5", "Apps", "AddIns", Id, "MahApps.Metro.New.dll");
                candidates.Add(envCandidate);
            }
            catch { }

            sb.AppendLine("\nCandidate probe paths for MahApps.Metro.New.dll:");
            foreach (var candidate in candidates.Distinct())
            {
                try
                {
                    sb.AppendLine($"  {candidate} -> exists: {File.Exists(candidate)}");
                    if (File.Exists(candidate))
                    {
                        // Try to load assembly name
                        try
                        {
                            var asmName = AssemblyName.GetAssemblyName(candidate);
                            sb.AppendLine($"    AssemblyName: {asmName.FullName}");
                        }
                        catch (Exception ex)
                        {
                            sb.AppendLine($"    GetAssemblyName error: {ex.Message}");
                        }
                        try
                        {
                            var loaded = Assembly.LoadFrom(candidate);
                            sb.AppendLine($"    Loaded: {loaded.FullName}");
                        }
                        catch (Exception ex)
                        {
                            sb.AppendLine($"    LoadFrom error: {ex.Message}");
                        }
                    }
                }
                catch { }
            }

            // Write to file as well so we can inspect in ETS process where Debug output may not be captured
            try
            {
                var outFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? AppDomain.CurrentDomain.BaseDirectory, "AddinAssemblyProbe.log");
                File.AppendAllText(outFile, sb.ToString() + Environment.NewLine + "----------------------------------------" + Environment.NewLine);
                Debug.WriteLine($"Wrote assembly probe log to: {outFile}");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to write assembly probe log: " + ex);
            }

            // Also attempt to write to ProgramData so it is visible to ProcMon / user even when add-in runs under different account
            try
            {
                var pd = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "KNX", "ETS5", "Apps", "AddIns", Id);
                try { Directory.CreateDirectory(pd); } catch { }
                var pdOut = Path.Combine(pd, "AddinAssemblyProbe.log");
                File.AppendAllText(pdOut, sb.ToString() + Environment.NewLine + "----------------------------------------" + Environment.NewLine);
                Debug.WriteLine($"Also wrote assembly probe log to: {pdOut}");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to write assembly probe log to ProgramData: " + ex);
            }

            // Try writing to the system temp folder as an additional fallback (helps when ETS process has different working dir)
            try
            {
                var temp = Path.GetTempPath();
                var ts = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
                var fileName = Path.Combine(temp, $"AddinAssemblyProbe_{Process.GetCurrentProcess().Id}_{ts}.log");
                File.WriteAllText(fileName, sb.ToString());
                // Also create a tiny initialized marker in Temp so ProcMon / Attach may see it
                var init = Path.Combine(temp, $"AddinProbeInitialized_{Process.GetCurrentProcess().Id}.txt");
                File.WriteAllText(init, DateTime.UtcNow.ToString("o"));
                Debug.WriteLine($"Also wrote assembly probe log to temp: {fileName}");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to write assembly probe log to Temp: " + ex);
            }

            Debug.WriteLine(sb.ToString());
        }

        public FrameworkElement GetSidebarControl(IEnumerable<object> selectedObjects)
		{
			return null;
		}

		/// <summary>
		/// Stores the given documents and returns true without showing a dialog; Title is not
		/// re-read from the new user configuration.
		/// </summary>
		public bool ShowConfigurationDialog(XmlDocument configuration, XmlDocument userConfiguration)
		{
			_configuration = configuration;
            _userConfiguration = userConfiguration;

            return true;
		}

		public FrameworkElement GetSidebarProperties(IEnumerable<object> selectedObjects)
		{
			return null;
		}

		private void EnforceWriteAccess(IEnumerable<Device> devices)
		{
			foreach (var dev in devices)
			{
				dev.Comment = string.Empty;
			}
        }

		public FrameworkElement GetDcaUi(IEnumerable<Device> devices)
		{
            // For null devices it returns null and leaves mDialog and _devices unchanged;
            // otherwise each call builds a new view and view model, replacing mDialog, and passes
            // a fixed name provider and the stored project to DcaVm.
            if (devices != null)
            {
                this._devices = devices;
                mDialog = new DcaView
                {
                    DataContext = new DcaVm(devices, () =>
                    {
                        return "KNX-DALI-Gateways";
                    }, this._project)
                };
                return mDialog;
            }
            else
                return null;
        }

        public void OnProjectOpened(Project openedProject)
        {
        }

        public void OnProjectClosing(Project closingProject, bool changesSinceProjectOpened)
        {
        }

        public void OnDeviceAffectingOperationIsStarting(DcaLifeCycleEventReasons reason, IEnumerable<Device> affectedDevices)
        {
            // Returns at once while DcaVm reports it is disposing, so no second dispose or content
            // rebuild starts during that time.
            if (DcaVm.IsDcaDisposing) return;
            // FinishNetworkOperation and the four start reasons below are handled the same way;
            // any other reason does nothing.
            if(reason == DcaLifeCycleEventReasons.FinishNetworkOperation)
            {
                if(mDialog != null && mDialog.IsVisible)
                {
                    Dispose();
                }
                else if (mDialog != null && !mDialog.IsVisible)
                {
                    // _devices is set together with mDialog in GetDcaUi, so it is non-null here;
                    // FirstOrDefault yields null for an empty device list.
                    DcaVm._contentBinding = new Content(_project, _devices.FirstOrDefault());
                }
            }
            else if ( reason == DcaLifeCycleEventReasons.StartApplicationDataOperation ||
                      reason == DcaLifeCycleEventReasons.StartUploadiagnoseOperation || 
                      reason == DcaLifeCycleEventReasons.StartNetworkOperation || 
                      reason == DcaLifeCycleEventReasons.StartUploadDeviceOperation)
            {
                if (mDialog != null && mDialog.IsVisible)
                {
                    Dispose();
                }
                else if (mDialog != null && !mDialog.IsVisible)
                {
                    DcaVm._contentBinding = new Content(_project, _devices.FirstOrDefault());
                }
            }
        }
    }
}

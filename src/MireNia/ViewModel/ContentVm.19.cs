using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.IO.DaliClient;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using AcceptanceTest;
using Knx.Ets.Sdk.Project;
using MireNia.ClassContent;
using MireNia.Properties;
using MireNia.View;
using PdfSharp.Fonts;
using PdfSharp.Snippets.Font;

namespace MireNia.ViewModel
{
    /// <summary>
    /// The members the other ContentVm files use and declare nowhere: command backing fields,
    /// state fields, the properties over ContentVm.18.cs's backing fields, and the statics the
    /// views read.
    /// </summary>
    public partial class ContentVm
    {
        /// <summary>
        /// PDFsharp finds no font by itself: the report's fonts come from Windows where it runs
        /// there, and otherwise from the fonts the package ships. This runs before the field
        /// initialisers create the report's fonts.
        /// </summary>
        static ContentVm()
        {
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            GlobalFontSettings.FallbackFontResolver = new FailsafeFontResolver();
        }

        #region Notification

        /// <summary>
        /// Raises PropertyChanged for the property the lambda names, e.g. o => o.ConnectEnabled.
        /// </summary>
        protected void OnPropertyChanged<TProperty>(Expression<Func<ContentVm, TProperty>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        #endregion

        #region Command backing fields

        private ICommand _addLampCommand;
        private ICommand _addEmLightCommand;
        private ICommand _addLedCommand;
        private ICommand _addSwitchCommand;
        private ICommand _addColorControlCommand;
        private ICommand _addPdMsCommand;
        private ICommand _addPdMsBmsCommand;
        private ICommand _addPbBleCommand;
        private ICommand _addPbmCommand;
        private ICommand _addPbmGen2Command;
        private ICommand _addPb2Command;
        private ICommand _addPb4Command;
        private ICommand _addPb6Command;
        private ICommand _addPb8Command;
        private ICommand _addPbmBmsCommand;
        private ICommand _addPb2BmsCommand;
        private ICommand _addPb4BmsCommand;
        private ICommand _addPb6BmsCommand;
        private ICommand _addPb8BmsCommand;
        private ICommand _addSbaCommand;
        private ICommand _newProjectCommand;
        private ICommand _loadProjectCommand;
        private ICommand _saveProjectCommand;
        private ICommand _addTimerCommand;
        private ICommand _addGatewayCommand;
        private ICommand _addGateway12Command;
        private ICommand _addGateway2Command;
        private ICommand _addGatewayMinusCommand;
        private ICommand _addUsbCommand;
        private ICommand _connectMainEquipmentCommand;
        private ICommand _disconnectMainEquipmentCommand;
        private ICommand _openMonitorCommand;
        private ICommand _openSearchDaliDeviceCommand;
        private ICommand _replaceDaliDeviceCommand;
        private ICommand _configMainEquipmentCommand;
        private ICommand _writeAllParaCommand;
        private ICommand _writePartialParaCommand;
        private ICommand _writeGroupCommand;
        private ICommand _writeSceneCommand;
        private ICommand _syncDeviceNumCommand;
        private ICommand _readParaCommand;
        private ICommand _commonDaliCommand;
        private ICommand _contentViewLoaded;
        private ICommand _languageEnCommand;
        private ICommand _languageDeCommand;
        private ICommand _languageFrCommand;
        private ICommand _languageEsCommand;
        private ICommand _languageItCommand;
        private ICommand _languagePoCommand;
        private ICommand _treeDaliDevicesSelectionChangedCommand;
        private ICommand _treeDaliDevicesUpCommand;
        private ICommand _treeDaliDevicesDownCommand;
        private ICommand _daliDeviceAddCommand;
        private ICommand _daliDeviceBindingCommand;
        private ICommand _daliDeviceUnbindingCommand;
        private ICommand _searchedDaliDevicesSelectionChangedCommand;
        private ICommand _searchedDaliDevicesUpCommand;
        private ICommand _searchedDaliDevicesDownCommand;
        private ICommand _startSearchViewIdentifyCommand;
        private ICommand _stopSearchViewIdentifyCommand;

        #endregion

        #region Fields

        private Project etsProject;
        private Device etsDevice;
        /// <summary>
        /// The gateway device's ETS parameters, kept only when ETS hosts the add-in.
        /// </summary>
        private IList<ParameterInstanceRef> paraCollection;

        private bool _buttonAddDaliDeviceEnabled;
        private bool _isDaliDeviceSearchEnabled = true;
        private bool _isSearchedDeviceChecked;
        private bool _isSearchWinClose;
        private bool _newInitChecked;
        private Visibility _isShareAddressVisibile = Visibility.Collapsed;

        /// <summary>
        /// The answer of the last query on the read path.
        /// </summary>
        private DaliAnswer _daliAnswer;

        private CancellationTokenSource _groupIdentifyCancellationTokenSource;
        private CancellationTokenSource _groupIdentifyTimeoutTimer;
        private CancellationToken _loadUiCancellationToken;
        private CancellationToken _replaceCancellationToken;

        /// <summary>
        /// The write commands by name, the counterpart of _readCommands.
        /// </summary>
        private Dictionary<string, ModDaliCommand> _writeCommands = new Dictionary<string, ModDaliCommand>();

        /// <summary>
        /// The device selected in the project's device tree, and the one selected among the found
        /// devices.
        /// </summary>
        private DaliDevice daliDeviceIsBind;
        private DaliDevice daliDeviceDiscover;

        private DaliDeviceSearchView searchDaliDevices;
        private System.Timers.Timer timerDaliDeviceWrite;

        /// <summary>
        /// Font sizes of the PDF report's headers and text.
        /// </summary>
        private const int headerFontSize = 20;
        private const int normalFontSize = 12;

        #endregion

        #region Properties

        public DataTable DataTableMainDevice { get; set; } = new DataTable();

        public DataTable DataTableProductName { get; set; } = new DataTable();

        public List<int> DeviceNumOccupyList { get; set; } = new List<int>();

        public bool GroupOnOff { get; set; }

        public bool HasDeviceNumChanged { get; set; }

        public CancellationTokenSource LoadUiCancellationCts { get; set; }

        public ProjectItem ToSaveProjectItem { get; set; }

        public bool IsParaChangeChecked
        {
            get { return _isParaChangeChecked; }
            set
            {
                _isParaChangeChecked = value;
                OnPropertyChanged(o => o.IsParaChangeChecked);
            }
        }

        public bool IsRadioParaChecked
        {
            get { return _isRadioParaChecked; }
            set
            {
                _isRadioParaChecked = value;
                OnPropertyChanged(o => o.IsRadioParaChecked);
            }
        }

        public bool ConnectEnabled
        {
            get { return _connectEnabled; }
            set
            {
                _connectEnabled = value;
                OnPropertyChanged(o => o.ConnectEnabled);
            }
        }

        public bool DisconnectEnabled
        {
            get { return _disconnectEnabled; }
            set
            {
                _disconnectEnabled = value;
                OnPropertyChanged(o => o.DisconnectEnabled);
            }
        }

        public bool ButtonBindingEnabled
        {
            get { return _buttonBindingEnabled; }
            set
            {
                _buttonBindingEnabled = value;
                OnPropertyChanged(o => o.ButtonBindingEnabled);
            }
        }

        public bool ButtonUnBindingEnabled
        {
            get { return _buttonUnBindingEnabled; }
            set
            {
                _buttonUnBindingEnabled = value;
                OnPropertyChanged(o => o.ButtonUnBindingEnabled);
            }
        }

        private bool _updateProgressIndeterminate;
        public bool UpdateProgressIndeterminate
        {
            get { return _updateProgressIndeterminate; }
            set
            {
                _updateProgressIndeterminate = value;
                OnPropertyChanged(o => o.UpdateProgressIndeterminate);
            }
        }

        private Visibility _waitVisibility = Visibility.Collapsed;
        public Visibility WaitVisibility
        {
            get { return _waitVisibility; }
            set
            {
                _waitVisibility = value;
                OnPropertyChanged(o => o.WaitVisibility);
                OnPropertyChanged(o => o.CanvasTextWait);
            }
        }

        public ObservableCollection<ProjectItem> TreeViewItemsProject
        {
            get { return _treeViewItemsProject; }
        }

        public ObservableCollection<DaliDevice> ItemTreeDaliDevices
        {
            get { return _itemTreeDaliDevices; }
        }

        public ObservableCollection<DaliDevice> ItemSearchedDaliDevices
        {
            get { return _itemSearchedDaliDevices; }
        }

        public ObservableCollection<GroupDataItem> TreeViewGroupItems
        {
            get { return _treeViewGroupItems; }
        }

        public ObservableCollection<SceneDataItem> TreeViewSceneItems
        {
            get { return _treeViewSceneItems; }
        }

        public ObservableCollection<TimerHoliday> TimerHolidayCollection
        {
            get { return _timerHolidayCollection; }
        }

        public ObservableCollection<TimerSpecialDay> TimerSpecialDayCollection
        {
            get { return _timerSpecialDayCollection; }
        }

        #endregion

        #region Language menu

        private bool _languageDeChecked;
        private bool _languageEnChecked;
        private bool _languageEsChecked;
        private bool _languageFrChecked;
        private bool _languageItChecked;
        private bool _languagePoChecked;
        private bool _languageNlChecked;
        private bool _languageDaChecked;
        private bool _languageZhChecked;

        public bool LanguageDeChecked { get { return _languageDeChecked; } set { _languageDeChecked = value; OnPropertyChanged(o => o.LanguageDeChecked); } }
        public bool LanguageEnChecked { get { return _languageEnChecked; } set { _languageEnChecked = value; OnPropertyChanged(o => o.LanguageEnChecked); } }
        public bool LanguageEsChecked { get { return _languageEsChecked; } set { _languageEsChecked = value; OnPropertyChanged(o => o.LanguageEsChecked); } }
        public bool LanguageFrChecked { get { return _languageFrChecked; } set { _languageFrChecked = value; OnPropertyChanged(o => o.LanguageFrChecked); } }
        public bool LanguageItChecked { get { return _languageItChecked; } set { _languageItChecked = value; OnPropertyChanged(o => o.LanguageItChecked); } }
        public bool LanguagePoChecked { get { return _languagePoChecked; } set { _languagePoChecked = value; OnPropertyChanged(o => o.LanguagePoChecked); } }
        public bool LanguageNlChecked { get { return _languageNlChecked; } set { _languageNlChecked = value; OnPropertyChanged(o => o.LanguageNlChecked); } }
        public bool LanguageDaChecked { get { return _languageDaChecked; } set { _languageDaChecked = value; OnPropertyChanged(o => o.LanguageDaChecked); } }
        public bool LanguageZhChecked { get { return _languageZhChecked; } set { _languageZhChecked = value; OnPropertyChanged(o => o.LanguageZhChecked); } }

        #endregion

        #region Database

        /// <summary>
        /// The folder of the product tables that ship with the add-in: main_device.csv,
        /// product_name.csv, command.csv and parameter.csv.
        /// </summary>
        private static readonly string DatabaseFolder = Path.Combine(DcaVm.DirectoryPath, "Database");

        /// <summary>
        /// The backup of this ETS device's project, the file SaveBackUpFile writes.
        /// </summary>
        private string BackUpFilePath
        {
            get
            {
                string name = string.Concat((etsDevice?.Id ?? "BackUp").Split(Path.GetInvalidFileNameChars()));
                return Path.Combine(BackUpFolder, name + ".proj");
            }
        }

        /// <summary>
        /// Loads the product tables and fills the command dictionaries (commands that answer read
        /// parameters back, the others write them), then the project of the ETS device: its backup
        /// when there is one, otherwise a new project holding the gateway the device is. Runs on a
        /// worker thread (ContentViewLoaded), so the shown collections change on the UI thread; a
        /// cancelled token stops it between steps.
        /// </summary>
        private void LoadDatabase(CancellationToken token)
        {
            try
            {
                DataTableMainDevice = ClassCsvToDatatable.GetDataTableFromFile(Path.Combine(DatabaseFolder, "main_device.csv"));
                DataTableProductName = ClassCsvToDatatable.GetDataTableFromFile(Path.Combine(DatabaseFolder, "product_name.csv"));
                DataTableCommand = ClassCsvToDatatable.GetDataTableFromFile(Path.Combine(DatabaseFolder, "command.csv"));
                DataTableParameter = ClassCsvToDatatable.GetDataTableFromFile(Path.Combine(DatabaseFolder, "parameter.csv"));
                token.ThrowIfCancellationRequested();

                Dictionary<string, ModDaliCommand> readCommands = new Dictionary<string, ModDaliCommand>();
                Dictionary<string, ModDaliCommand> writeCommands = new Dictionary<string, ModDaliCommand>();
                foreach (DataRow row in DataTableCommand.Rows)
                {
                    Dictionary<string, ModDaliCommand> commands = int.Parse(row["need_answer"].ToString()) != 0 ? readCommands : writeCommands;
                    commands[row["name"].ToString()] = new ModDaliCommand(row);
                }
                _readCommands = readCommands;
                _writeCommands = writeCommands;
                token.ThrowIfCancellationRequested();

                ProjectItem project = LoadBackUpProject(token);
                if (project == null)
                {
                    project = new ProjectItem { Id = 0, Date = DateTime.Now };
                    project.Name = string.Format("{0} {1}",
                        LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_PROJECT", "Project"), project.Id);
                    project.ItemMainEquipments.Add(DcaAddMainEquipment(project.Id, 0));
                }
                token.ThrowIfCancellationRequested();
                Application.Current.Dispatcher.Invoke(new Action(() => ShowLoadedProject(project)));
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                WriteLog.WritingLog("Load the database", exception.Message);
            }
            finally
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    isLoadingData = false;
                    ProgressIndeterminate = false;
                }));
            }
        }

        /// <summary>
        /// The project of the ETS device's backup file, or null when there is none or it cannot be
        /// read (the failure is logged).
        /// </summary>
        private ProjectItem LoadBackUpProject(CancellationToken token)
        {
            if (!File.Exists(BackUpFilePath))
            {
                return null;
            }
            try
            {
                ProjectItem project = JsonToProject(token, File.ReadAllText(BackUpFilePath, Encoding.UTF8));
                return project.ItemMainEquipments.Count > 0 ? project : null;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                WriteLog.WritingLog("Load the backup file", exception.Message);
                return null;
            }
        }

        /// <summary>
        /// Shows the loaded project as the only one, with its first gateway and that gateway's
        /// first channel selected, as opening a project file does; the loaded state counts as
        /// unchanged.
        /// </summary>
        private void ShowLoadedProject(ProjectItem project)
        {
            TreeViewItemsProject.Clear();
            selectProjItem = project;
            ToSaveProjectItem = project;
            TreeViewItemsProject.Add(project);
            selectMainEquipItem = null;
            selectDaliChannel = null;
            foreach (MainEquipment mainEquipment in project.ItemMainEquipments)
            {
                if (mainEquipment.IsDaliEquip)
                {
                    selectMainEquipItem = mainEquipment;
                    selectDaliChannel = mainEquipment.ItemDaliChannel.Count > 0 ? mainEquipment.ItemDaliChannel[0] : null;
                    break;
                }
            }
            selectDaliDeviceItem = null;
            SortDaliDevice(Settings.Default.SortIndex);
            IsDcaProjectChanged = false;
        }

        /// <summary>
        /// The gateway the ETS device is, as main equipment id of project projId: its type,
        /// hardware version, name and channels come from the DataTableMainDevice row whose
        /// program_id the device's application program id contains (as JsonToGateway matches it).
        /// It is real equipment at the device's individual address; without a matching row it has
        /// no channels.
        /// </summary>
        private MainEquipment DcaAddMainEquipment(int projId, int id)
        {
            MainEquipment mainEquipment = new MainEquipment
            {
                Id = id,
                ProjId = projId,
                IsOnline = true,
                IsVirtual = false,
                Ip = etsDevice.IndividualAddressString
            };
            string programId = etsDevice.Hardware2Program.Id;
            foreach (DataRow dataRow in DataTableMainDevice.Rows)
            {
                if (programId.Contains(dataRow["program_id"].ToString()))
                {
                    mainEquipment.MainEquipType = int.Parse(dataRow["type"].ToString());
                    mainEquipment.HwVersion = dataRow["hw_version"].ToString();
                    AddNewGatewayCh(dataRow, mainEquipment);
                    break;
                }
            }
            return mainEquipment;
        }

        #endregion

        #region Statics the views use

        /// <summary>
        /// The parameter rows of every device type, loaded by LoadDatabase.
        /// </summary>
        public static DataTable DataTableParameter = new DataTable();

        /// <summary>
        /// The device being dragged onto the group, scene or device number trees, and where the
        /// drag started.
        /// </summary>
        public static DaliDevice DragDevice;
        public static bool IsDragging;
        public static bool IsTreeViewDrag;

        /// <summary>
        /// The number of the group, scene or device number whose removal menu is open.
        /// </summary>
        public static int ToDeleteNum;

        public static bool IsSelectGatewayNewHw;

        /// <summary>
        /// Short addresses in use on the selected channel, by control gear and control devices.
        /// </summary>
        public static List<int> ExistingCgShortAddrList = new List<int>();
        public static List<int> ExistingCdShortAddrList = new List<int>();

        /// <summary>
        /// Puts every control device and vendor device on the bus into quiescent and configuration
        /// mode, as the parameter write does, so they send nothing while a view talks to the bus.
        /// </summary>
        public static void StartQuiescent(byte busNo)
        {
            Comm.ConnectedComm?.WriteToCDDevice(busNo, CDAddr.Broadcast, CDDevCmd.Start_Quiescent_Mode);
            Comm.ConnectedComm?.WriteToMiriVan(busNo, CGAddr.Broadcast, MiriVan.BraviVo_Start);
        }

        public static void StopQuiescent(byte busNo)
        {
            Comm.ConnectedComm?.WriteToCDDevice(busNo, CDAddr.Broadcast, CDDevCmd.Stop_Quiescent_Mode);
            Comm.ConnectedComm?.WriteToMiriVan(busNo, CGAddr.Broadcast, MiriVan.BraviVo_Stop);
        }

        #endregion
    }
}

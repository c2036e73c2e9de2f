/*
 * Holds part of the content view model: the state fields its pieces share, its constructor, and
 * helpers for device groups, report handlers, copying localized resources and the language menu.
 * GetDeviceGroup turns a device's group parameters into one integer. CopyDirectory keeps the
 * newest numbered file for each name prefix, copies it, loads language files as they arrive, then
 * hides a configured path through setHidden. The constructor calls UpdateLanguageChecked so the
 * menu checks match the stored setting. Each language command saves a new code, reruns that method
 * and offers a restart.
 */
using MireNia.ClassContent;
using MireNia.Properties;
using LanguageSwitch;
using Knx.Ets.Sdk.Project;
using Newtonsoft.Json;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.DaliClient;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Timer = System.Timers.Timer;

namespace MireNia.ViewModel
{
    /// <summary>
    /// EasyConfigTool main windows content view model
    /// </summary>
    public partial class ContentVm : ViewModelBase
    {
        /// <summary>
        /// Returns one integer whose form depends on the device kind: a 16-bit membership mask for
        /// lights, or the raw value of a single group or target parameter for the other kinds.
        /// Kinds are tested in the order light, SBA, PB, then the common target-group parameter, so
        /// a device flagged as more than one kind uses the first match. A device that matches none
        /// of them, or whose channel list is empty, yields 0.
        /// </summary>
        private int GetDeviceGroup(DaliDevice device)
        {
            int groupNum = 0;
            if (device.IsLight)
            {
                // Each of the 16 group parameters is keyed by its index appended to a fixed
                // prefix, so index 3 reads the key ending in _3. A value of exactly 1 sets bit i,
                // and any other value leaves that bit clear. Example: parameters 0 and 3 equal to
                // 1 and all others 0 give 1 + 8 = 9.
                for (int i = 0; i < 16; i++)
                {
                    int groupValue = (int)device.Paras[string.Format("LNG_PARAM_GROUPLNG_PARAM_GROUP_{0}", i)].Value;
                    if (groupValue == 1)
                    {
                        groupNum |= 1 << i;
                    }
                    else
                    {
                        groupNum &= ~(1 << i);
                    }
                }

            }
            else if (device.IsSba)
            {
                // Channel keys are numbered from 1, hence j + 1. Each pass assigns groupNum, so
                // the value returned is the one read for the last channel; with two channels
                // holding 2 and 5 the result is 5.
                for (int j = 0; j < device.ItemMultiChannelDevice.Count; j++)
                {
                    groupNum = (int)device.Paras[string.Format("LNG_PARAM_SBA_{0}LNG_PARAM_GROUP", j + 1)].Value;
                }
            }
            else if (device.IsPb)
            {
                // Same pattern as the SBA branch but with the PB target-address keys: the key uses
                // j + 1, and the value read for the last channel is the one returned.
                for (int j = 0; j < device.ItemMultiChannelDevice.Count; j++)
                {
                    groupNum = (int)device.Paras[string.Format("LNG_PARAM_PB{0}LNG_PARAM_TARGET_ADDRESS", j + 1)].Value;
                }
            }
            else if(device.Paras.ContainsKey("LNG_PARAM_COMMON_PARAMETERSLNG_PARAM_TARGET_GROUP"))
            {
                groupNum = (int)device.Paras["LNG_PARAM_COMMON_PARAMETERSLNG_PARAM_TARGET_GROUP"].Value;
            }
            return groupNum;

        }
        #region Parameter
        #endregion

        #region variables
        /// <summary>
        /// event handler to open Dca convas message view
        /// </summary>
        public delegate void DcaConvasEventHandler();

        /// <summary>
        /// DcaConvasEvent to open Dca convas message view
        /// </summary>
        public event DcaConvasEventHandler DcaConvasEvent;

        private List<DaliDevice> actualBindedDeviceList = new List<DaliDevice>();

        private bool hasBinding = false;

        private bool isClosedByOk = false;

        private Dictionary<int, int> originalDeviceNumList = new Dictionary<int, int>();
        private Dictionary<int, int> newDeviceNumList = new Dictionary<int, int>();
        private int SearchRemainTime = 0;

        List<int> bindedDeviceList = new List<int>();

        private bool isChanged = false;

        private bool isDeviceDiscoverSelected = true;
        private bool isStartIdentify = false;
        /// <summary>
        /// Starts at -1, which lies outside every list index range and so keeps the unset state
        /// apart from a real index 0.
        /// </summary>
        private int _shareAdressIndex = -1;


        /// <summary>
        /// There are twenty adding counters, one per device kind, and each starts at 1. Because
        /// every kind has its own field, advancing one kind's counter never moves another's.
        /// </summary>
        private int _addingLampNumer = 1;
        private int _addingEmNumer = 1;
        private int _addingLedNumer = 1;
        private int _addingSwNumer = 1;
        private int _addingCrNumer = 1;
        private int _addingMsNumer = 1;
        private int _addingMsBmsNumer = 1;
        private int _addingBleNumer = 1;
        private int _addingPbmNumer = 1;
        private int _addingIm4Numer = 1;
        private int _addingPb2Numer = 1;
        private int _addingPb4Numer = 1;
        private int _addingPb6Numer = 1;
        private int _addingPb8Numer = 1;
        private int _addingPbmBmsNumer = 1;
        private int _addingPb2BmsNumer = 1;
        private int _addingPb4BmsNumer = 1;
        private int _addingPb6BmsNumer = 1;
        private int _addingPb8BmsNumer = 1;
        private int _addingSbaNumer = 1;

        /// <summary>
        /// Determine sub-menus are open or closed
        /// On a normal computer, the mouse moves so fast that when the metrocontextmenu closes it does not register any leave events, so I have used a flag to check if the mouse have left the items
        /// </summary>
        private bool _isSubmenuItemOpen = false;

        /// <summary>
        /// currently selected project item in treeView
        /// </summary>
        private ProjectItem selectProjItem = null;

        /// <summary>
        /// currently selected main equipment item in main equipment config window 
        /// </summary>
        private MainEquipment selectMainEquipItem = null;

        /// <summary>
        /// currently selected dali device
        /// </summary>
        private DaliChannel selectDaliChannel = null;

        /// <summary>
        /// currently opened timerChannel
        /// </summary>
        private TimerChannel selectTimerChannel = null;

        /// <summary>
        /// currently opened timetable
        /// </summary>
        private TimerTime selectTimerTime = null;
        private Task TaskDeleteAddress=null;
        
        #endregion

        #region uint
        private uint InstanceNum = 0;
        #endregion

        #region bool
        /// <summary>
        /// is interface updating or not, to preventing the interface display refreshing up and down continuously, you can update multiple properties at once
        /// </summary>
        private bool _updating = false;

        /// <summary>
        /// currently selected group in DCA group config 
        /// </summary>
        private GroupDataItem selectGroupItem = null;
        /// <summary>
        /// currently selected scene in group config 
        /// </summary>
        private SceneDataItem selectSceneItem = null;

        DaliDevice selectGroupSceneDevice = null;
        private DeviceNumDataItem selectDeviceNumItem = null;

        #endregion

        #region Collection

        List<int> CheckedDeviceIdList = new List<int>();
        List<DaliDevice> DeleteDeviceNumList = new List<DaliDevice>();
        List<int> AddDeviceNumList = new List<int>();


        #endregion

        #region bool

        bool isSelectFromOtherPanel = true;

        /// <summary>
        /// judge Changed event
        /// </summary>
        private bool isDeviceNumChanged = false;
        #endregion
        bool isGroupIdentifyStart = false;
        int currentGroupNum = -1;

        #region Visibility

        int cdIndex = 0;
        int emIndex = 0;
        private Visibility _contextMenuGroupIdentifyVisibility = Visibility.Collapsed;
        private Visibility _contextMenuGroupDeleteVisibility = Visibility.Collapsed;

        #endregion

        #region bool
        bool isLoadingData = false;
        #endregion


        #region collection

        /// <summary>
        /// Created once and never replaced here. Because it is an ObservableCollection, a bound
        /// tree view follows items as they are added or removed.
        /// </summary>
        private ObservableCollection<ProjectItem> _treeViewItemsProject = new ObservableCollection<ProjectItem>();

        #endregion

        #region Visibility
        /// <summary>
        /// the visibility of Main menu item 
        /// </summary>
        private Visibility _menuItemToolsVisibility = Visibility.Collapsed;
        private Visibility _knxUpdateVisibility = Visibility.Visible;
        private Visibility _projectSearchVisibility = Visibility.Collapsed;
        private Visibility _projectVisibility = Visibility.Visible;
        private Visibility _mainEquipmentVisibility = Visibility.Collapsed;
        private Visibility _mainEquipmentConfigVisibility = Visibility.Collapsed;
        private Visibility _mainDaliEquipmentVisibility = Visibility.Collapsed;
        private Visibility _daliDeviceVisibility = Visibility.Collapsed;
        private Visibility _syncDeviceNumVisibility = Visibility.Collapsed;
        private Visibility _writeParaVisibility = Visibility.Collapsed;
        private Visibility _writeGroupSceneVisibility = Visibility.Collapsed;

        private Visibility _readVisibility = Visibility.Collapsed;
        private Visibility _connectVisibility = Visibility.Collapsed;

        private Visibility _buttonConnectVisibility = Visibility.Collapsed;

        private Visibility _addChannelVisibility = Visibility.Collapsed;
        private Visibility _addHolidayVisibility = Visibility.Collapsed;
        private Visibility _addSpecialDayVisibility = Visibility.Collapsed;
        private Visibility _addTimeVisibility = Visibility.Collapsed;

        private Visibility _parameterEditVisibility = Visibility.Collapsed;
        private Visibility _groupEditVisibility = Visibility.Collapsed;
        private Visibility _deviceNumVisibility = Visibility.Collapsed;
        private Visibility _menuItemVisibility = Visibility.Visible;
        private Visibility _addDaliDeviceVisibility = Visibility.Collapsed;
        private Visibility _buttonCheckChangeVisibility = Visibility.Collapsed;
        #endregion
        #region Enabled
        /// <summary>
        /// DCA project view enabled
        /// </summary>
        private bool _projectEnabled = false;
        private bool _connectEnabled = true;
        private bool _disconnectEnabled = false;

        private bool _buttonBindingEnabled = true;
        private bool _buttonUnBindingEnabled = true;
        private bool _progressIndeterminate = false;

        #endregion

        #region Int
        /// <summary>
        /// Progress value
        /// </summary>
        private int _progressing = 0;
        #endregion

        #region Collections

        private ObservableCollection<TimerHoliday> _timerHolidayCollection = new ObservableCollection<TimerHoliday>();
        private ObservableCollection<TimerSpecialDay> _timerSpecialDayCollection = new ObservableCollection<TimerSpecialDay>();
        private ObservableCollection<Property> _propertyCollection = new ObservableCollection<Property>();

        /// <summary>
        /// device list on the main equipment config tree view
        /// </summary>
        private ObservableCollection<MainEquipment> _itemTreeDevices = new ObservableCollection<MainEquipment>();

        /// <summary>
        /// discovered device list on the main equipment config tree view
        /// </summary>
        private ObservableCollection<MainEquipment> _itemDiscoveredDevices = new ObservableCollection<MainEquipment>();

        /// <summary>
        /// dali device list on the main equipment config tree view
        /// </summary>
        private ObservableCollection<DaliDevice> _itemTreeDaliDevices = new ObservableCollection<DaliDevice>();

        /// <summary>
        /// dali device list on the dali device config tree view
        /// </summary>
        private ObservableCollection<DaliDevice> _itemSearchedDaliDevices = new ObservableCollection<DaliDevice>();

        /// <summary>
        /// DCA group list on the DCA group config tree view
        /// </summary>
        private ObservableCollection<GroupDataItem> _treeViewGroupItems = new ObservableCollection<GroupDataItem>();

        /// <summary>
        /// DCA scene list on the DCA group config tree view
        /// </summary>
        private ObservableCollection<SceneDataItem> _treeViewSceneItems = new ObservableCollection<SceneDataItem>();

        /// <summary>
        /// 设备编号数据项目集合
        /// </summary>
        private ObservableCollection<DeviceNumDataItem> _treeViewDeviceNumItems = new ObservableCollection<DeviceNumDataItem>();
        #endregion

        #region Dictionary

        /// <summary>
        /// Holiday saved in a dictionary, the dictionary key is time channel number, Dictionary value is Holiday collection
        /// </summary>
        public Dictionary<int, ObservableCollection<TimerHoliday>> HolidayDictionary = new Dictionary<int, ObservableCollection<TimerHoliday>>();

        /// <summary>
        /// Special day saved in a dictionary, the dictionary key is time channel number, Dictionary value is Special day collection
        /// </summary>
        public Dictionary<int, ObservableCollection<TimerSpecialDay>> SpecialDayDictionary = new Dictionary<int, ObservableCollection<TimerSpecialDay>>();

        #endregion

        #region bool
        private bool _isTreeViewItemSelected = false;
        private Visibility _parameterCheckBoxVisibility = Visibility.Collapsed;
        private bool _parameterCheckBoxEnabled = true;

        private bool _isRadioDeviceNumChecked = false;
        private bool _isRadioParaChecked = false;
        private bool _isParaChangeChecked = false;
        private bool _paraNotWrittenChecked = true;
        private bool isLoadingParas = false;
        private bool isUpdating = false;
        #endregion
        #region Visibility

        #endregion
        #region ObservableCollection
        /// <summary>
        /// viewModels定义 集合_视图模型
        /// </summary>
        ObservableCollection<Property> viewModels = new ObservableCollection<Property>();
        #endregion
        #region List
        List<string> _pbControlTypeList = new List<string> { "LNG_PARAM_OFF_ON",
            "LNG_PARAM_ON_OFF" };
        List<string> _pbPressList = new List<string> { "LNG_PARAM_SHORT_PRESS",
            "LNG_PARAM_LONG_PRESS" };
        /// <summary>
        /// The short-press and long-press value and scene lists pair up by position. Each
        /// long-press entry is its short-press partner plus 2, so 7 becomes 9 and 4 becomes 6;
        /// changing one list without the other breaks that offset.
        /// </summary>
        List<int> _pbValueList = new List<int> { 7, 8, 9 };
        List<int> _pbSceneList = new List<int> { 4, 5, 6 };
        List<int> _pbValueLongPressList = new List<int> { 9, 10, 11 };
        List<int> _pbSceneLongPressList = new List<int> { 6, 7, 8 };
        #endregion
        /// <summary>
        /// 联机复制地址
        /// </summary>
        private uint ReplaceAddrMethod = 0x03;
        private bool isReplaceClosedByOk = false;

        int CheckConflictRemainTime = 0;
        bool isConflict = false;
        #region ObservableCollection
        private ObservableCollection<DaliDevice> _itemLostDevices = new ObservableCollection<DaliDevice>();
        private ObservableCollection<DaliDevice> _itemNewDevices = new ObservableCollection<DaliDevice>();
        #endregion

        #region bool
        private bool _isReplaceEnable = false;
        #endregion
        #region DaliAnswer
        DaliAnswer daliAnswer = new DaliAnswer();
        #endregion
        #region Visibility
        private Visibility _contextMenuDaliDeviceVisibility = Visibility.Collapsed;
        private Visibility _contextMenuColorControlVisibility = Visibility.Collapsed;
        private Visibility _contextMenuEmLightVisibility = Visibility.Collapsed;
        private Visibility _contextMenuTestVisibility = Visibility.Collapsed;
        private Visibility _contextMenuBurnInVisibility = Visibility.Collapsed;
        private Visibility _contextMenuSwitchVisibility = Visibility.Collapsed;
        private Visibility _contextMenuUpdateVisibility = Visibility.Collapsed;
        #endregion

        #region bool
        bool isDeviceIdentifyStart = false;
        /// <summary>
        /// A lock object separate from syncObj further down. A section locked on one of them does
        /// not block a section locked on the other, so code guarding the same data must use the
        /// same object.
        /// </summary>
        private readonly object _lockObject = new object();
        List<int> copyDeviceIdList = new List<int>();
        List<SceneDataItem> copySceneList = new List<SceneDataItem>();
        /// <summary>
        /// A twelve-byte buffer allocated once with the view model and zero-filled until written.
        /// </summary>
        byte[] daliDeviceUpdateUniqueId = new byte[12];
        #endregion
        #region String
        private string _sceneName = "";
        private ObservableCollection<DaliDevice> _sceneDeviceList = new ObservableCollection<DaliDevice>();
        #endregion

        #region DaliDevice集合

        #endregion
        #region Dictionary
        /// <summary>
        /// 数字与DaliDevice匹配字典
        /// </summary>
        public Dictionary<int, DaliDevice> DeviceList = new Dictionary<int, DaliDevice>();

        /// <summary>
        /// 选中的DaliDevice Id
        /// </summary>
        public int SelectedDeviceId = 255;
        /// <summary>
        /// 是否在搜索或读取设备地址中
        /// </summary>
        public bool IsSearching = false;

        /// <summary>
        /// Each table is a reordering: the short-press table holds every value from 0 to 14 exactly
        /// once, and the long-press table every value from 0 to 16 exactly once. No position is
        /// lost or duplicated, so an entry must be moved rather than added or removed if the order
        /// changes.
        /// </summary>
        int[] shortPressParamToIndex = new int[15] { 0, 2, 3, 4, 5, 7, 10, 11, 13, 14, 8, 9, 12, 1, 6 };//描述短按设置数组
        int[] longPressParamToIndex = new int[17] { 3, 4, 5, 6, 7, 9, 12, 13, 15, 16, 10, 11, 14, 8, 0, 1, 2 };//描述长按设置数组
        /// <summary>
        /// 线程 Object类，用于锁
        /// </summary>
        object syncObj = new object();
        #endregion

        #region String
        /// <summary>
        /// Dca报告第一页文字
        /// </summary>
        public string PdfFirstPageString = "";
        #endregion
        #region Dictionary
        /// <summary>
        /// 用于保存pdf文件导出中的设备信息字典
        /// </summary>
        public Dictionary<string, string> PdfDeviceList = new Dictionary<string, string>();
        /// <summary>
        /// 用于保存pdf文件导出中的设备信息字典
        /// </summary>
        public Dictionary<string, string> PdfEquipmentList = new Dictionary<string, string>();
        #endregion

        #region int
        /// <summary>
        /// 搜索设备剩余时间
        /// </summary>
        private int ReadRemainTime = 0;
        #endregion

        #region string
        /// <summary>
        /// 搜索设备剩余时间
        /// </summary>
        private string DaliDeviceReadRemainTime = "";
        /// <summary>
        /// 参数读取值存储列表
        /// </summary>
        List<Parameter> missingParaList = new List<Parameter>();
        /// <summary>
        /// 数据通信命令队列字典（集合）
        /// </summary>
        private Dictionary<Parameter, string> _commandsToRead = new Dictionary<Parameter, string>();

        string currentDeviceName = "";

        bool isReadGroup = false;
        #endregion
        #region PdfSharp       

        // Pdf 导出内容相关的一些变量
        XFont fontHeader = new XFont("Tahoma", 20, XFontStyleEx.BoldItalic);
        /// <summary>
        /// Both report fonts are Tahoma, the header at 20 points bold italic and the body at 12
        /// points regular. They are built once, when the view model is created.
        /// </summary>
        XFont fontNormal = new XFont("Tahoma", 12, XFontStyleEx.Regular);
        int parameterTotalLines = 0;
        bool isFirstShowMessageBox = true;
        /// <summary>
        /// The image path is fixed when the field initializer runs, from DcaVm.DirectoryPath at
        /// that moment. A later change to that value does not move this path.
        /// </summary>
        string jpegSamplePath = DcaVm.DirectoryPath + @"\images\prilaVan.png";
        XGraphicsState _state = null;
        #endregion
        #region Dictionary
        public Dictionary<string, ModDaliCommand> _readCommands = new Dictionary<string, ModDaliCommand>();
        private Dictionary<Parameter, ModDaliCommand> _commandsToWrite = new Dictionary<Parameter, ModDaliCommand>();
        #endregion

        bool isWriteDefaultDifferent = false;
       
        public DataTable DataTableCommand = new DataTable();
        #region NoIdea
        /// <summary>
        /// 构造函数 ContentVm
        /// </summary>
        /// <param name="proj">ets project</param>
        /// <param name="device">ets device/main equipment</param>
        public ContentVm(Project proj, Device device)
        {
            // The project and device are stored first, because the DCA branch below reads from
            // etsDevice.
            etsProject = proj;
            etsDevice = device;
            // paraCollection is taken from the device only when the DCA setting is on; otherwise
            // this constructor leaves it untouched. With a null device this line throws, but only
            // in DCA mode.
            if (Settings.Default.IsDca)
            {
                paraCollection = etsDevice.ParameterInstanceRefs;
            }
            // The language menu shows the language the settings hold.
            UpdateLanguageChecked();
          }
        #endregion
        #region NoIdea
        /// <summary>
        /// get visible app params
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="args">event arg</param>
        private void OnParameterRefViewSourceOnFilter(object sender, FilterEventArgs args)
        {
            // Sets Accepted from IsActive, so inactive parameter refs are hidden from the view
            // without being removed from the source collection. The cast throws if the view holds
            // any item that is not a ParameterInstanceRef.
            args.Accepted = ((ParameterInstanceRef) args.Item).IsActive;
        }
        #endregion

        #region NoIdea
        /// <summary>
        /// 验证Dca报告是否已生成
        /// </summary>
        /// <param name="strMethodName">方法名</param>
        private bool JudgeIsAddSavePdf(string strMethodName)
        {
            // Returns false at once when no handler is attached, because GetInvocationList cannot
            // be called on a null delegate.
            if (DcaVm.SavePdf == null) return false;
            Delegate[] MethodsInvocationList = DcaVm.SavePdf.GetInvocationList();
            // Handlers are matched by method name only. A handler with the same name from another
            // instance or class also counts, and the target object is never compared.
            foreach (Delegate item in MethodsInvocationList)
            {
                if (item.Method.Name == strMethodName)
                {
                    //存在已注册的方法时，跳回上一层调用中继续执行它的事件
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 复制指定文件下目录到另一个指定文件下
        /// </summary>
        /// <param name="sourceDir">源目录</param>
        /// <param name="targetDir">目标目录</param>
        public void CopyDirectory(string sourceDir, string targetDir)
        {
            // Any exception in the body is swallowed and reported as one generic message box. This
            // includes a missing source folder, a suffix that is not a number and any I/O failure.
            // Files already copied before the failure stay in the target.
            try
            {
                var sourceInfo = new DirectoryInfo(sourceDir);

                var dir = sourceInfo.GetDirectories();

                if (!sourceInfo.Exists)
                {
                    throw new DirectoryNotFoundException(
                        "Source directory does not exist or could not be found: " + sourceDir);
                }

                // CreateDirectory also creates any missing parent folders, so the copies below
                // always have a folder to land in.
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                var files = sourceInfo.GetFiles();
                // First pass: for each name prefix before the first underscore, record the highest
                // number that follows it. Example: de_2.xml and de_5.xml store de → 5. A name with
                // no underscore is stored with 0 under its whole name. Only the text between the
                // first and second underscore is parsed, so a name like a_b_3 makes int.Parse
                // throw.
                Dictionary<string, int> languagelist = new Dictionary<string, int>();
                foreach (var file in files)
                {
                    string languageCode = Path.GetFileNameWithoutExtension(file.FullName);
                    if (languageCode.Contains("_"))
                    {
                        if(languagelist.ContainsKey(languageCode.Split('_')[0]))
                        {
                            // Keeps the larger number when a prefix appears again, so the order in
                            // which the folder lists its files does not change the result.
                            if(int.Parse(languageCode.Split('_')[1]) > languagelist[languageCode.Split('_')[0]])
                            {
                                languagelist[languageCode.Split('_')[0]] = int.Parse(languageCode.Split('_')[1]);
                            }
                        }
                        else
                        {
                            languagelist[languageCode.Split('_')[0]] = int.Parse(languageCode.Split('_')[1]);
                        }
                    }
                    else
                    {
                        languagelist[languageCode] = 0;
                    }
                }
                // Second pass copies only files whose number equals the recorded maximum for their
                // prefix; with de_2 and de_5, only de_5 is copied. Every file sharing the winning
                // number is copied, for example both de_5.xml and de_5.bak. Files without an
                // underscore leave isBelong false and are not copied.
                foreach (var file in files)
                {
                    bool isBelong = false;
                    string languageCode = Path.GetFileNameWithoutExtension(file.FullName);
                    if (languageCode.Contains("_"))
                    {
                        if(languagelist.ContainsKey(languageCode.Split('_')[0]))
                        {
                            if (languagelist[languageCode.Split('_')[0]] == int.Parse(languageCode.Split('_')[1]))
                            {
                                isBelong = true;
                            }
                        }
                        else
                        {
                            isBelong = true;
                        }
                    }
                    if(isBelong)
                    {
                        string targetFilePath = Path.Combine(targetDir, file.Name);
                        if (File.Exists(targetFilePath))
                        {
                            // Clears Hidden on an existing target before overwriting it, because
                            // copying over a hidden file fails on Windows. The attribute is set
                            // again afterwards only for the path handed to setHidden at the end.
                            File.SetAttributes(targetFilePath, File.GetAttributes(targetFilePath) & ~FileAttributes.Hidden);
                        }
                        // Overwrite is true, so an older file of the same name in the target is
                        // replaced.
                        file.CopyTo(targetFilePath, true);
   
                        // The test looks at the file name only and is case sensitive. Any copied
                        // file whose name contains the lowercase word language is loaded at once,
                        // from its target path rather than its source.
                        if(file.Name.Contains("language")) 
                        {
                            Language.DataLanguageLoad(targetFilePath);
                        }
                    }
                }
                // Runs only after every chosen file has been copied and marks the constant path as
                // hidden. If that path does not exist, the attribute call throws and the catch
                // shows the failure message even though the copies succeeded.
                setHidden(ClassConstant.JalraRel);
            }
            catch
            {
                MessageBox.Show("Copy directory failed.");
            }
        }
        /// <summary>
        /// Marks the path hidden and, when it is a directory, recurses depth first into every file
        /// and subfolder beneath it, so the whole tree ends up hidden. The directory itself is
        /// marked before its contents. A missing path makes GetAttributes throw, and nothing in
        /// this method catches it.
        /// </summary>
        private void setHidden(string path)
        {
            // OR-ing in Hidden keeps every other attribute the item already had.
            File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.Hidden);

            if (Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path);
                string[] subDirectories = Directory.GetDirectories(path);

                foreach (string file in files)
                {
                    setHidden(file);
                }

                foreach (string subDirectory in subDirectories)
                {
                    setHidden(subDirectory);
                }
            }
        }

        /// <summary>
        /// 更新语言菜单的选中状态
        /// </summary>
        private void UpdateLanguageChecked()
        {
            // Each case accepts either the short code or a longer name and rewrites the setting to
            // the short code, so a setting stored as Deutsch becomes de. Every branch leaves
            // exactly one of the nine flags true. The setting changes only in memory here, because
            // this method never calls Save.
            switch(Settings.Default.Language)
            {
                case "de":
                case "Deutsch":
                    Settings.Default.Language = "de";
                    LanguageDeChecked = true;
                    LanguageEnChecked = false;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
                case "en":
                case "English":
                    Settings.Default.Language = "en";
                    LanguageDeChecked = false;
                    LanguageEnChecked = true;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
                case "es":
                case "Español":
                    Settings.Default.Language = "es";
                    LanguageDeChecked = false;
                    LanguageEnChecked = false;
                    LanguageEsChecked = true;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
                case "fr":
                case "Français":
                    Settings.Default.Language = "fr";
                    LanguageDeChecked = false;
                    LanguageEnChecked = false;
                    LanguageEsChecked = false;
                    LanguageFrChecked = true;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
                case "it":
                case "Italiano":
                    Settings.Default.Language = "it";
                    LanguageDeChecked = false;
                    LanguageEnChecked = false;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = true;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
                // Portuguese is stored under the code pt, while its flag is named Po; both
                // spellings must stay in step with the pt code used by LanguagePoCommand.
                case "pt":
                case "Português":
                    Settings.Default.Language = "pt";
                    LanguageDeChecked = false;
                    LanguageEnChecked = false;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = true;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
                // For this language the long form accepted is the English word Dutch.
                case "nl":
                case "Dutch":
                    Settings.Default.Language = "nl";
                    LanguageDeChecked = false;
                    LanguageEnChecked = false;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = true;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
                case "da":
                case "Dansk":
                    Settings.Default.Language = "da";
                    LanguageDeChecked = false;
                    LanguageEnChecked = false;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = true;
                    LanguageZhChecked = false;
                    break;
                case "zh":
                case "中文":
                    Settings.Default.Language = "zh";
                    LanguageDeChecked = false;
                    LanguageEnChecked = false;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = true;
                    break;
                // Any unrecognised value falls back to English: the setting is reset to en and
                // only the English flag is checked.
                default:
                    Settings.Default.Language = "en";
                    LanguageDeChecked = false;
                    LanguageEnChecked = true;
                    LanguageEsChecked = false;
                    LanguageFrChecked = false;
                    LanguageItChecked = false;
                    LanguagePoChecked = false;
                    LanguageNlChecked = false;
                    LanguageDaChecked = false;
                    LanguageZhChecked = false;
                    break;
            }
        }
        /// <summary>
        /// Created on first read and cached in _languageEnCommand, so every binding shares one
        /// RelayCommand instance.
        /// </summary>
        public ICommand LanguageEnCommand
        {
            get
            {
                return _languageEnCommand ?? (_languageEnCommand =
                    new RelayCommand((o) =>
                    {
                        try
                        {
                            // Choosing the language already in use does nothing: there is no save
                            // and no prompt.
                            if (Settings.Default.Language == "en") return;
                            Settings.Default.Language = "en";
                            // Saved before the prompt so a restarted process reads the new code.
                            // The saved choice stays stored even if the user cancels the restart.
                            Settings.Default.Save();
                            // Refreshes the menu checks right away, so the menu shows the new
                            // choice before any restart.
                            UpdateLanguageChecked();

                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_LANGUAGE_RESTART"),
                                LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_RESTART"),
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                // Starts a new process from the assembly's own file path, then
                                // shuts this application down.
                                Process.Start(Application.ResourceAssembly.Location);
                                Application.Current.Shutdown();
                            }

                        }
                        catch (Exception ex)
                        {
                            // Failures in saving, prompting or starting the process are logged
                            // with the exception message only and are not shown to the user.
                            WriteLog.WritingLog("Language change to English", ex.Message);
                        }
                    }));
            }
        }

        /// <summary>
        /// Same steps as the English command, with de as the code checked, saved and passed through
        /// UpdateLanguageChecked.
        /// </summary>
        public ICommand LanguageDeCommand
        {
            get
            {
                return _languageDeCommand ?? (_languageDeCommand =
                    new RelayCommand((o) =>
                    {
                        try
                        {
                            if (Settings.Default.Language == "de") return;
                            Settings.Default.Language = "de";
                            Settings.Default.Save();
                            UpdateLanguageChecked();

                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_LANGUAGE_RESTART"),
                                LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_RESTART"),
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                Process.Start(Application.ResourceAssembly.Location);
                                Application.Current.Shutdown();
                            }

                        }
                        catch (Exception ex)
                        {
                            WriteLog.WritingLog("Language change to Deutsch", ex.Message);
                        }
                    }));
            }
        }

        /// <summary>
        /// Same flow as the English command with the code fr; the early return and the
        /// save-before-prompt order work the same way.
        /// </summary>
        public ICommand LanguageFrCommand
        {
            get
            {
                return _languageFrCommand ?? (_languageFrCommand =
                    new RelayCommand((o) =>
                    {
                        try
                        {
                            if (Settings.Default.Language == "fr") return;
                            Settings.Default.Language = "fr";
                            Settings.Default.Save();
                            UpdateLanguageChecked();

                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_LANGUAGE_RESTART"),
                                LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_RESTART"),
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                Process.Start(Application.ResourceAssembly.Location);
                                Application.Current.Shutdown();
                            }

                        }
                        catch (Exception ex)
                        {
                            WriteLog.WritingLog("Language change to Français", ex.Message);
                        }
                    }));
            }
        }

        /// <summary>
        /// Same flow as the English command with the code es.
        /// </summary>
        public ICommand LanguageEsCommand
        {
            get
            {
                return _languageEsCommand ?? (_languageEsCommand =
                    new RelayCommand((o) =>
                    {
                        try
                        {
                            if (Settings.Default.Language == "es") return;
                            Settings.Default.Language = "es";
                            Settings.Default.Save();
                            UpdateLanguageChecked();

                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_LANGUAGE_RESTART"),
                                LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_RESTART"),
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                Process.Start(Application.ResourceAssembly.Location);
                                Application.Current.Shutdown();
                            }

                        }
                        catch (Exception ex)
                        {
                            WriteLog.WritingLog("Language change to Español", ex.Message);
                        }
                    }));
            }
        }

        /// <summary>
        /// Same flow as the English command with the code it.
        /// </summary>
        public ICommand LanguageItCommand
        {
            get
            {
                return _languageItCommand ?? (_languageItCommand =
                    new RelayCommand((o) =>
                    {
                        try
                        {
                            if (Settings.Default.Language == "it") return;
                            Settings.Default.Language = "it";
                            Settings.Default.Save();
                            UpdateLanguageChecked();

                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_LANGUAGE_RESTART"),
                                LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_RESTART"),
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                Process.Start(Application.ResourceAssembly.Location);
                                Application.Current.Shutdown();
                            }

                        }
                        catch (Exception ex)
                        {
                            WriteLog.WritingLog("Language change to Italiano", ex.Message);
                        }
                    }));
            }
        }

        /// <summary>
        /// Portuguese uses the code pt in the early return, in the save and in the
        /// UpdateLanguageChecked case that sets LanguagePoChecked. Changing one of these alone
        /// would make the menu check and the stored setting disagree.
        /// </summary>
        public ICommand LanguagePoCommand
        {
            get
            {
                return _languagePoCommand ?? (_languagePoCommand =
                    new RelayCommand((o) =>
                    {
                        try
                        {
                            if (Settings.Default.Language == "pt") return;
                            Settings.Default.Language = "pt";
                            Settings.Default.Save();
                            UpdateLanguageChecked();

                            if (MessageBox.Show(LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_LANGUAGE_RESTART"),
                                LanguageSwitch.XmlLangDictionary.Get("LNG_MENU_RESTART"),
                                MessageBoxButton.OKCancel,
                                MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                Process.Start(Application.ResourceAssembly.Location);
                                Application.Current.Shutdown();
                            }
                        }
                        catch (Exception ex)
                        {
                            WriteLog.WritingLog("Language change to Português", ex.Message);
                        }
                    }));
            }
        }
    }
}

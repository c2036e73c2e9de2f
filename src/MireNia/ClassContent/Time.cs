/*
 * Defines a timer time entry whose settings live in a dictionary of Parameter objects loaded from
 * the view-model's shared parameter table, and a Parameter subclass holding byte-valued timer
 * settings. TimerTime's constructor filters that table to category 300 rows. It builds one
 * Parameter per row, keyed by section name plus name, and starts each at its default value. Name
 * and Description setters flag the project as changed and notify listeners. Name and Id form a
 * display label. DeepCopy builds a fresh instance, then copies field values and the values of
 * matching parameters across.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
namespace MireNia.ClassContent
{
    public class TimerTime : INotifyPropertyChanged
    {
        #region Properties
        private byte _belongToChannel;

        private int _id;

        private string _displayName;

        private string _description;

        /// <summary>
        /// Keys are a row's SectionName followed directly by its Name with no separator; Active
        /// reads one such concatenated key.
        /// </summary>
        [Browsable(false)] public Dictionary<string, Parameter> Paras { get; set; } = new Dictionary<string, Parameter>();

        private string _name = "Time";
        #endregion
        #region General
        
        /// <summary>
        /// Plain public field, copied as-is by DeepCopy.
        /// </summary>
        [Browsable(false)] public int OffsetPositive;

        [Browsable(false)] public string parameters;
        #endregion
        #region Public methods
        /// <summary>
        /// 构造方法
        /// </summary>
        public TimerTime()
        {           
            
            // Setting Name here marks the project as changed and builds the label while Id is
            // still 0, so it ends in " (1/20)".
            Name = LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_TIMER_TIME");
            Paras.Clear();
            DataView paratblview = MireNia.ViewModel.ContentVm.DataTableParameter.DefaultView;
            // Filter and sort are set on the shared DefaultView itself, so they remain in effect
            // for any other reader of that view after the constructor returns.
            paratblview.RowFilter = "device_category_id = '300'";
            paratblview.Sort = "id";
            // ToTable copies the filtered, sorted rows into a new table, so the loop works on that
            // snapshot.
            DataTable paramDt = paratblview.ToTable();
            for (int j = 0; j < paramDt.Rows.Count; j++)
            {
                DataRow row = paramDt.Rows[j];
                var oneparam = new Parameter(row);
                oneparam.Value = (uint)oneparam.DefaultValue;
                // Rows arrive sorted by id, so if two rows produce the same key the later row's
                // parameter replaces the earlier one.
                Paras[oneparam.SectionName + oneparam.Name] = oneparam;
            }
        }        
        /// <summary>
        /// 名称
        /// </summary>
        [Category("General")]
        public string Name
        {
            get { return _name; }
            // With Name "T" and Id 4 the label is "T (5/20)"; Id is zero-based, hence Id + 1.
            set  { _name = value; DisplayName = string.Format("{0} ({1}/{2})", Name, Id + 1, 20);
                // The change flag is set on every assignment, even when the new name equals the
                // old one.
                MireNia.ViewModel.ContentVm.IsDcaProjectChanged = true; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Category("General")]
        public string Description { get => _description; set { _description = value; MireNia.ViewModel.ContentVm.IsDcaProjectChanged = true; OnPropertyChanged("Description"); } }

        /// <summary>
        /// ID
        /// </summary>
        [Browsable(false)]
        public int Id {
            get => _id;
            // Unlike Name and Description, changing Id refreshes the label but does not mark the
            // project as changed.
            set { _id = value; DisplayName = string.Format("{0} ({1}/{2})", Name, Id + 1, 20); } }

        /// <summary>
        /// 激活
        /// </summary>
        [Browsable(false)]
        public bool Active
        {
            get
            {
                // True only when that parameter's Value is exactly 1. A dictionary without this
                // key makes the getter throw KeyNotFoundException.
                return Paras["LNG_PARAM_COMMON_PARAMETERSLNG_PARAM_ACTIVE"].Value == 1;
            }
        }


        [Browsable(false)]
        public byte BelongToChannel
        {
            get { return _belongToChannel; }
            set { _belongToChannel = value; OnPropertyChanged("BelongToChannel"); }
        }

        [Browsable(false)]
        public int BelongToMain { get; set; }

        [Browsable(false)]
        public int BelongToProject { get; set; }

        /// <summary>
        /// 配置界面显示的名字
        /// </summary>
        [Browsable(false)]
        public string DisplayName { get => $"{Name} ({Id + 1}/{20})"; set { _displayName = value; OnPropertyChanged("DisplayName"); } }
        #endregion
        #region Methods
        /// <summary>
        /// The copy is built through the constructor, so the parameter table is read again and the
        /// project is flagged as changed. The copy keeps its own parameters and takes the values of
        /// inputcls's.
        /// </summary>
        public TimerTime DeepCopy(TimerTime inputcls)
        {
            var newRow = new TimerTime();
            // Id is copied before Name, so the label passed to DisplayName in Name's setter
            // already uses the copied Id.
            newRow.Id = inputcls.Id;
            newRow.Name = inputcls.Name;
            newRow.Description = inputcls.Description;
            newRow.OffsetPositive = inputcls.OffsetPositive;
            newRow.BelongToMain = inputcls.BelongToMain;
            newRow.BelongToProject = inputcls.BelongToProject;
            newRow.parameters = inputcls.parameters;
            newRow.BelongToChannel = inputcls.BelongToChannel;
            foreach (KeyValuePair<string, Parameter> para in inputcls.Paras)
            {
                Parameter parameter;
                // Only keys present in the copy's freshly loaded Paras receive values; keys found
                // only in inputcls are skipped. The copy's Parameter objects stay separate from
                // the source's; just their Value is transferred.
                if (newRow.Paras.TryGetValue(para.Key, out parameter))
                {
                    parameter.Value = para.Value.Value;
                }
            }
            return newRow;
        }
        #endregion
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
    /// <summary>
    /// A Parameter built from a table row through the base constructor, adding byte-valued timer
    /// settings that each notify on change.
    /// </summary>
    public class ParameterTimer : Parameter
    {
        #region Constructor
        public ParameterTimer(DataRow row) : base(row) { }
        #endregion

        #region Properties
        /// <summary>
        /// Each new instance starts with these values, e.g. StartHour 6, StartMinute 0, EndHour 6,
        /// EndMinute 1, OffsetTime 30, Operation 1.
        /// </summary>
        private byte _type;
        private byte _timeSet;
        private byte _active = 1;
        private byte _weekdays = 127;
        private byte _startHour = 6;
        private byte _startMinute = 0;
        private byte _endHour = 6;
        private byte _endMinute = 1;
        private byte _offsetTime = 30;
        private byte _offsetPositive = 0;
        private byte _operation = 1;

        public byte Active
        {
            get { return _active; }
            // As with every setter below, the value is stored without a range check and
            // PropertyChanged is raised even if it did not change.
            set { _active = value; OnPropertyChanged("Active"); }
        }
        public byte Type
        {
            get { return _type; }
            set { _type = value; OnPropertyChanged("Type"); }
        }
        public byte Weekdays
        {
            get { return _weekdays; }
            set { _weekdays = value; OnPropertyChanged("Weekdays"); }
        }
        public byte TimeSet
        {
            get { return _timeSet; }
            set { _timeSet = value; OnPropertyChanged("TimeSet"); }
        }
        public byte StartHour
        {
            get { return _startHour; }
            set { _startHour = value; OnPropertyChanged("StartHour"); }
        }
        public byte StartMinute
        {
            get { return _startMinute; }
            set { _startMinute = value; OnPropertyChanged("StartMinute"); }
        }
        public byte EndHour
        {
            get { return _endHour; }
            set { _endHour = value; OnPropertyChanged("EndHour"); }
        }
        public byte EndMinute
        {
            get { return _endMinute; }
            set { _endMinute = value; OnPropertyChanged("EndMinute"); }
        }
        public byte OffsetTime
        {
            get { return _offsetTime; }
            set { _offsetTime = value; OnPropertyChanged("OffsetTime"); }
        }
        public byte OffsetPositive
        {
            get { return _offsetPositive; }
            set { _offsetPositive = value; OnPropertyChanged("OffsetPositive"); }
        }
        public byte Operation
        {
            get { return _operation; }
            set { _operation = value; OnPropertyChanged("Operation"); }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners of this class's own PropertyChanged event; the setters above pass
        /// their own property names.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

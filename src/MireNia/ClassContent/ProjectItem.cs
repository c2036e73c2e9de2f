using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MireNia.ClassContent
{
    /// <summary>
    /// Root of the project tree: the project's header data, printed on the report's cover and
    /// held in the project file, and its main equipments (gateways and timers).
    /// </summary>
    public class ProjectItem : INotifyPropertyChanged
    {
        #region Fields
        private string _name = "";
        private string _description = "";
        #endregion

        #region Properties
        [Browsable(false)]
        public int Id { get; set; }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; OnPropertyChanged("Description"); }
        }

        /// <summary>
        /// Date of the project; a new project is dated now.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;

        public string Customer { get; set; } = "";

        public string IntegratorCompany { get; set; } = "";

        public string IntegratorPerson { get; set; } = "";

        public string ProgrammingVersion { get; set; } = "";

        /// <summary>
        /// Gateways and timers of the project.
        /// </summary>
        public ObservableCollection<MainEquipment> ItemMainEquipments { get; } = new ObservableCollection<MainEquipment>();
        #endregion

        #region Methods
        /// <summary>
        /// A new project with the header data of src and its own list of src's main equipments.
        /// The equipments themselves are shared, not copied.
        /// </summary>
        public ProjectItem DeepCopy(ProjectItem src)
        {
            ProjectItem copy = new ProjectItem
            {
                Id = src.Id,
                Name = src.Name,
                Description = src.Description,
                Date = src.Date,
                Customer = src.Customer,
                IntegratorCompany = src.IntegratorCompany,
                IntegratorPerson = src.IntegratorPerson,
                ProgrammingVersion = src.ProgrammingVersion
            };
            foreach (MainEquipment mainEquipment in src.ItemMainEquipments)
            {
                copy.ItemMainEquipments.Add(mainEquipment);
            }
            return copy;
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

using System.Collections.Generic;

namespace MireNia.ViewModel.PropertyGridTemp
{
    /// <summary>
    /// Choice editor part of a property-grid row: the parameter's choices as a dictionary from the
    /// value (the choice Id) to its localised text, shown as a combo box.
    /// </summary>
    public class DecimalDictionaryProperty : PropertyNotifier
    {
        #region Fields

        private bool _paraEnabled = true;

        #endregion

        /// <summary>
        /// Takes the choices of a RADIO parameter; each choice's Name is a language key, looked up
        /// now (a key with no text shows as itself). A repeated Id keeps the last text.
        /// </summary>
        public DecimalDictionaryProperty(List<RadioValue> values)
        {
            Values = new Dictionary<int, string>();
            if (values == null)
            {
                return;
            }
            foreach (RadioValue value in values)
            {
                Values[value.Id] = LanguageSwitch.XmlLangDictionary.Get(value.Name, value.Name);
            }
        }

        #region Properties

        /// <summary>
        /// The choices, value to text, in the parameter's order.
        /// </summary>
        public Dictionary<int, string> Values { get; }

        /// <summary>
        /// Whether another choice can be made; the availability rules switch it.
        /// </summary>
        public bool ParaEnabled
        {
            get { return _paraEnabled; }
            set { SetField(ref _paraEnabled, value); }
        }

        #endregion
    }
}

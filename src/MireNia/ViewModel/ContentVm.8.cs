/*
 * Keeps the editable parameter list of a content view and re-derives the on-screen state of its
 * items after a value changes. PropertyCollection is the shared state: every helper finds its
 * items by Name, and for the channel helper also by SectionName, always taking the first match and
 * skipping any name that is absent. GenerateMultiChannelGroup numbers the enabled outputs with
 * consecutive group labels. ParameterAvailable25 enables or disables reaction, slat and scene
 * controls of one channel section. ParameterAvailableLight reconciles level and colour-temperature
 * pairs, copies them onto the device and toggles controls by device type and feature bits read
 * through ValBit. The helpers read whatever values the collection holds, so they reflect an edit
 * only when called after that edit is stored.
 */
using System;
using System.Collections.ObjectModel;
using System.AddIn.Hosting;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Data;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Linq;
using System.IO.DaliInfo;
using Newtonsoft.Json;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Newtonsoft.Json.Linq;
using Colors = System.Windows.Media.Colors;
using Color = System.Windows.Media.Color;
using Binding = System.Windows.Data.Binding;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace MireNia.ViewModel
{
    /// <summary>
    /// ViewModel for the Content
    /// </summary>
    public partial class ContentVm : ViewModelBase
    {
        #region Property

        /// <summary>
        /// Replacing the whole collection goes through this setter and notifies bindings. Items
        /// added to or removed from the existing ObservableCollection do not pass through here;
        /// that collection raises its own change events.
        /// </summary>
        public ObservableCollection<Property> PropertyCollection
        {
            get { return _propertyCollection; }
            set
            {
                _propertyCollection = value;
                // Raised after the field is assigned, so a listener that re-reads the property
                // receives the new collection.
                OnPropertyChanged(o => o.PropertyCollection);
            }
        }

        #endregion
        /// <summary>
        /// Labels each enabled output with the next group number, visiting them in the fixed order
        /// ch2, ch3, board, pbControl, and collapses the label of each disabled output. Every Value
        /// must hold a boxed bool, or the casts throw. The branches cover all sixteen on/off
        /// combinations, so exactly one branch runs. currentGroup is passed by value, so the
        /// caller's variable is not advanced. Example: currentGroup 14 with all four enabled yields
        /// groups 15, 0, 1, 2.
        /// </summary>
        private void GenerateMultiChannelGroup(int currentGroup, Property ch2, Property ch3, Property board, Property pbControl)
        {
            // Localized prefix looked up under the key "Group"; each label is this prefix followed
            // by the group number.
            string GroupString = LanguageSwitch.XmlLangDictionary.Get("Group", "G");
            // A starting group of 16, or no output enabled, hides all four labels and assigns no
            // group numbers.
            if (currentGroup == 16 || ((bool)ch2.Value == false && (bool)ch3.Value == false && (bool)board.Value == false && (bool)pbControl.Value == false))
            {
                // Only visibility changes here, so any CheckBoxText left from an earlier call
                // stays on the hidden label.
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == true && (bool)board.Value == true && (bool)pbControl.Value == true)
            {
                // Increment with wrap-around. A value below 15 goes up by one, and anything else
                // becomes 0. So 15 gives 0, 20 gives 0 and -1 gives 0.
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == true && (bool)board.Value == true && (bool)pbControl.Value == false)
            {
                // Three outputs on: the enabled ones take three consecutive numbers in the fixed
                // order, and the disabled one is hidden.
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                pbControl.CheckBoxText = "";
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == true && (bool)board.Value == false && (bool)pbControl.Value == true)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == false && (bool)board.Value == true && (bool)pbControl.Value == true)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == false && (bool)ch3.Value == true && (bool)board.Value == true && (bool)pbControl.Value == true)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == true && (bool)board.Value == false && (bool)pbControl.Value == false)
            {
                // Two outputs on: they take two consecutive numbers and the other two labels are
                // hidden.
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == false && (bool)board.Value == true && (bool)pbControl.Value == false)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == false && (bool)ch3.Value == true && (bool)board.Value == true && (bool)pbControl.Value == false)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == false && (bool)board.Value == false && (bool)pbControl.Value == true)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == false && (bool)ch3.Value == true && (bool)board.Value == false && (bool)pbControl.Value == true)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == false && (bool)ch3.Value == false && (bool)board.Value == true && (bool)pbControl.Value == true)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == true && (bool)ch3.Value == false && (bool)board.Value == false && (bool)pbControl.Value == false)
            {
                // One output on: it alone receives the next number after currentGroup.
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch2.CheckBoxText = GroupString + currentGroup.ToString();
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == false && (bool)ch3.Value == true && (bool)board.Value == false && (bool)pbControl.Value == false)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                ch3.CheckBoxText = GroupString + currentGroup.ToString();
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == false && (bool)ch3.Value == false && (bool)board.Value == true && (bool)pbControl.Value == false)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                board.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                board.CheckBoxText = GroupString + currentGroup.ToString();
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
            else if ((bool)ch2.Value == false && (bool)ch3.Value == false && (bool)board.Value == false && (bool)pbControl.Value == true)
            {
                currentGroup = currentGroup < 15 ? currentGroup + 1 : 0;
                pbControl.BooleanProperty.TextBlockVisibility = Visibility.Visible;
                pbControl.CheckBoxText = GroupString + currentGroup.ToString();
                board.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                ch2.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
                ch3.BooleanProperty.TextBlockVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Recomputes which reaction, slat and scene controls of one channel section are editable,
        /// based on that section's work mode and reaction values. It does nothing for a null
        /// device, a device whose IsSba is false, or a parameter from the common section. param
        /// itself is dereferenced after the device checks, so a null param reaches that line.
        /// </summary>
        public void ParameterAvailable25(DaliDevice device, Parameter param)
        {
            if (device == null || !device.IsSba || param.SectionName == "LNG_PARAM_COMMON_PARAMETERS") return;
            // The channel number is all digits of the section name joined together.
            // "LNG_PARAM_SBA_2" gives 2, but a name with two digit runs such as "A1B2" gives 12. A
            // name without digits gives an empty string, and int.Parse throws FormatException on
            // it.
            int SbaChannel = int.Parse(System.Text.RegularExpressions.Regex.Replace(param.SectionName, @"[^0-9]+", ""));
            // Stays 0 when the work-mode item is missing, so an absent work mode is treated like
            // mode 0 and leaves the slat controls enabled below.
            int sbaMode = 0;
            Property ch = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_WORK_MODE").FirstOrDefault();
            // Value must hold a boxed int for this unboxing cast; any other boxed type throws
            // InvalidCastException.
            if (ch != null) sbaMode = (int)ch.Value;
            // Reused as scratch for each of the five reaction items. Each block overwrites it
            // before use, so one reaction never affects another.
            int centerOff = 0;
            Property o = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_CENTRAL_OFF_REACTION").FirstOrDefault();
            if (o != null)
            {
                centerOff = (int)o.Value;
                // The slat choice needs reaction value 4 and work mode 0, while the blind choice
                // needs only value 4. Example: reaction 4 in mode 1 enables blind but not slat.
                o.ComboValueProperty.SbaSlatEnable = centerOff == 4 && sbaMode == 0;
                o.ComboValueProperty.SbaBlindEnable = centerOff == 4;
            }
            // Same rule as the central-off reaction, applied to the unlock reaction of the same
            // channel section.
            Property p = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_UNLOCK_REACTION").FirstOrDefault();
            if (p != null)
            {
                centerOff = (int)p.Value;
                p.ComboValueProperty.SbaSlatEnable = centerOff == 4 && sbaMode == 0;
                p.ComboValueProperty.SbaBlindEnable = centerOff == 4;
            }
            // Same rule again, for the lock reaction.
            Property s = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_LOCK_REACTION").FirstOrDefault();
            if (s != null)
            {
                centerOff = (int)s.Value;
                s.ComboValueProperty.SbaSlatEnable = centerOff == 4 && sbaMode == 0;
                s.ComboValueProperty.SbaBlindEnable = centerOff == 4;
            }
            // Same rule again, for the system-failure reaction.
            Property t = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_SYSFAIL_REACTION").FirstOrDefault();
            if (t != null)
            {
                centerOff = (int)t.Value;
                t.ComboValueProperty.SbaSlatEnable = centerOff == 4 && sbaMode == 0;
                t.ComboValueProperty.SbaBlindEnable = centerOff == 4;
            }
            // Same rule again, for the power-on reaction.
            Property v = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_POWER_ON_REACTION").FirstOrDefault();
            if (v != null)
            {
                centerOff = (int)v.Value;
                v.ComboValueProperty.SbaSlatEnable = centerOff == 4 && sbaMode == 0;
                v.ComboValueProperty.SbaBlindEnable = centerOff == 4;
            }

            // Stays 0 when the slat reaction item is missing, which keeps the slat position
            // disabled below.
            int drv = 0;
            Property x = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_SLAT_REACTION").FirstOrDefault();
            if (x != null)
            {
                // The slat reaction is editable only in work mode 0, but its value is read in
                // every mode and feeds the position check.
                x.DecimalDictionaryProperty.ParaEnabled = (sbaMode == 0);
                drv = (int)x.Value;
            }
            Property y = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                && d.Name == "LNG_PARAM_SLAT_POSITION").FirstOrDefault();
            // The position is editable only when both conditions hold. Example: mode 0 with slat
            // reaction 2 enables it; mode 0 with reaction 1, or mode 1 with reaction 2, disables
            // it.
            if (y != null) y.PercentProperty.ParaEnabled = ((sbaMode == 0) && drv == 2);
            // Scene items 0 through 15 of the channel. A scene's slat control is enabled only in
            // work mode 0 and only while that scene is checked.
            for (int i = 0; i < 16; i++)
            {
                Property j = PropertyCollection.Where(d => d.SectionName == string.Format("LNG_PARAM_SBA_{0}", SbaChannel)
                                           && d.Name == string.Format("LNG_PARAM_SCENE_{0}", i)).FirstOrDefault();
                if (j != null) j.SwitchPctProperty.SbaSlatEnable = ((sbaMode == 0) && j.SceneChecked);
            }
        }

        /// <summary>
        /// Reconciles device-wide level and colour-temperature pairs, writes them to the device,
        /// then enables or disables type-specific controls. It exits for a null device or
        /// device_type above 10. Lookups here match on Name alone, without a section filter.
        /// parameter is only read in the type 8 branch, so the other types work with a null
        /// parameter.
        /// </summary>
        public void ParameterAvailableLight(DaliDevice device, Parameter parameter)
        {
            if (device == null || device.device_type > 10) return;
            // A missing max-level item leaves 0. Any min level above 0 is then pulled down to 0 by
            // the check below.
            uint maxLevel = 0;
            Property ch = PropertyCollection.Where(d => d.Name == "LNG_PARAM_MAX_LEVEL").FirstOrDefault();
            if (ch != null) maxLevel = (uint)ch.ScrollValue;
            uint minLevel = 0;
            Property ff = PropertyCollection.Where(d => d.Name == "LNG_PARAM_MIN_LEVEL").FirstOrDefault();
            if (ff != null) minLevel = (uint)ff.ScrollValue;
            // When the pair is inverted, min is lowered to max, both in the item and in the local
            // value. Example: min 200 and max 150 become 150 and 150.
            if (minLevel > maxLevel)
            {
                if (ff != null) ff.ScrollValue = maxLevel;
                minLevel = maxLevel;
            }
            if (maxLevel < minLevel)
            {
                if (ch != null) ch.ScrollValue = minLevel;
                maxLevel = minLevel;
            }
            // The device receives the reconciled pair, so MinLev is never above MaxLev.
            device.MinLev = (int)minLevel;
            device.MaxLev = (int)maxLevel;

            // Defaults used when the white or warm colour item is missing.
            uint wht = 6535;
            Property op = PropertyCollection.Where(d => d.Name == "LNG_PARAM_PHYSICAL_WHITE_COLOR").FirstOrDefault();
            if (op != null) wht = (uint)op.ScrollValue;
            uint wrm = 2700;
            Property ss = PropertyCollection.Where(d => d.Name == "LNG_PARAM_PHYSICAL_WARM_COLOR").FirstOrDefault();
            if (ss != null) wrm = (uint)ss.ScrollValue;

            // An inverted colour pair is reconciled the same way, lowering warm to white. Example:
            // white 4000 and warm 5000 become 4000 and 4000.
            if (wrm > wht)
            {
                if (ss != null) ss.ScrollValue = wht;
                wrm = wht;
            }
            if (wht < wrm)
            {
                if (op != null) op.ScrollValue = wrm;
                wht = wrm;
            }
            // The white value becomes the upper bound and the warm value the lower bound on the
            // device.
            device.TcMax = (int)wht;
            device.TcMin = (int)wrm;

            if (device.device_type == 1)
            {
                Property cn = PropertyCollection.Where(d => d.Name == "LNG_PARAM_EMLEVEL").FirstOrDefault();
                // The emergency level control follows one feature bit. The four test delay and
                // interval controls below all follow a single shared auto-test bit.
                if (cn != null) cn.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_EMLIGHT_INFO.FTE_ADJUSTABLE_EM_LEVEL);
                Property gg = PropertyCollection.Where(d => d.Name == "LNG_PARAM_FTDELAY").FirstOrDefault();
                if (gg != null) gg.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_EMLIGHT_INFO.FTE_AUTO_TEST_CAPABILITY);
                Property kk = PropertyCollection.Where(d => d.Name == "LNG_PARAM_DTDELAY").FirstOrDefault();
                if (kk != null) kk.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_EMLIGHT_INFO.FTE_AUTO_TEST_CAPABILITY);
                Property oo = PropertyCollection.Where(d => d.Name == "LNG_PARAM_FTINTERVAL").FirstOrDefault();
                if (oo != null) oo.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_EMLIGHT_INFO.FTE_AUTO_TEST_CAPABILITY);
                Property rr = PropertyCollection.Where(d => d.Name == "LNG_PARAM_DTINTERVAL").FirstOrDefault();
                if (rr != null) rr.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_EMLIGHT_INFO.FTE_AUTO_TEST_CAPABILITY);
            }
            else if (device.device_type == 7)
            {
                // The down/off and up/on levels are kept inside the reconciled min..max range.
                // This relies on the level reconciliation above having run first. The values 0 and
                // 0x65 are exempt and pass through unchanged.
                Property ffh = PropertyCollection.Where(d => d.Name == "LNG_PARAM_DOWNOFF").FirstOrDefault();
                if (ffh != null)
                {
                    if (((ffh.ScrollValue != 0) && (ffh.ScrollValue != 0x65)) && ffh.ScrollValue < minLevel)
                    {
                        // ScrollValue and Value are both written so the displayed and stored
                        // values stay equal. Example: with min 50 and max 200, a value of 30
                        // becomes 50, 250 becomes 200, and 0 stays 0.
                        ffh.ScrollValue = minLevel;
                        ffh.Value = minLevel;
                    }
                    if (((ffh.ScrollValue != 0) && (ffh.ScrollValue != 0x65)) && ffh.ScrollValue > maxLevel)
                    {
                        ffh.ScrollValue = maxLevel;
                        ffh.Value = maxLevel;
                    }
                }
                Property llh = PropertyCollection.Where(d => d.Name == "LNG_PARAM_UPON").FirstOrDefault();
                if (llh != null)
                {
                    if (((llh.ScrollValue != 0) && (llh.ScrollValue != 0x65)) && llh.ScrollValue < minLevel)
                    {
                        llh.ScrollValue = minLevel;
                        llh.Value = minLevel;
                    }
                    if (((llh.ScrollValue != 0) && (llh.ScrollValue != 0x65)) && llh.ScrollValue > maxLevel)
                    {
                        llh.ScrollValue = maxLevel;
                        llh.Value = maxLevel;
                    }
                }

                // Both default to 0 when their items are missing. An operation mode of 0 enables
                // the repeater and power-down controls and disables the delay controls.
                int offMo = 0;
                int sketch = 0;
                Property o = PropertyCollection.Where(d => d.Name == "LNG_PARAM_OPERATIONM").FirstOrDefault();
                if (o != null) offMo = (int)o.Value;
                Property g = PropertyCollection.Where(d => d.Name == "LNG_PARAM_CURRENTFEEDBACK").FirstOrDefault();
                if (g != null) sketch = (int)g.Value;

                Property p = PropertyCollection.Where(d => d.Name == "LNG_PARAM_DELAYEDOFF").FirstOrDefault();
                // Delayed-off time and both delayed-off levels are editable only in operation
                // modes 1 and 2. Delayed-on is editable only in mode 2. Repeater and power-down
                // are editable only in modes 0 and 1.
                if (p != null && p.TimeSecondsProperty != null) p.TimeSecondsProperty.ParaEnabled = (offMo == 1 || offMo == 2);
                Property qq = PropertyCollection.Where(d => d.Name == "LNG_PARAM_DELAYEDOFF_MIN").FirstOrDefault();
                if (qq != null && qq.PercentProperty != null) qq.PercentProperty.ParaEnabled = (offMo == 1 || offMo == 2);
                Property ww = PropertyCollection.Where(d => d.Name == "LNG_PARAM_DELAYEDOFF_S").FirstOrDefault();
                if (ww != null && ww.PercentProperty != null) ww.PercentProperty.ParaEnabled = (offMo == 1 || offMo == 2);
                Property e = PropertyCollection.Where(d => d.Name == "LNG_PARAM_DELAYEDON").FirstOrDefault();
                // Unlike the neighbouring lookups, this one has no null check on the sub-property,
                // so a LNG_PARAM_DELAYEDON item must carry a DecimalDictionaryProperty.
                if (e != null) e.DecimalDictionaryProperty.ParaEnabled = (offMo == 2);
                Property rr = PropertyCollection.Where(d => d.Name == "LNG_PARAM_REPEATERF").FirstOrDefault();
                if (rr != null) rr.DecimalDictionaryProperty.ParaEnabled = (offMo == 0 || offMo == 1);
                Property tt = PropertyCollection.Where(d => d.Name == "LNG_PARAM_POWERDOWN").FirstOrDefault();
                if (tt != null && tt.DecimalDictionaryProperty != null) tt.DecimalDictionaryProperty.ParaEnabled = (offMo == 0 || offMo == 1);
                Property yy = PropertyCollection.Where(d => d.Name == "LNG_PARAM_AVGCURRENT").FirstOrDefault();
                // Average current is editable only for feedback value 1. Hysteresis is editable
                // for feedback values 1 and 2.
                if (yy != null) yy.PercentProperty.ParaEnabled = (sketch == 1);
                Property uu = PropertyCollection.Where(d => d.Name == "LNG_PARAM_CURRENTHYS").FirstOrDefault();
                if (uu != null) uu.PercentProperty.ParaEnabled = (sketch == 1 ||
                                                        sketch == 2);
            }
            else if (device.device_type == 5)
            {
                // Each converter control follows its own feature bit in device.feature.
                Property hk = PropertyCollection.Where(d => d.Name == "LNG_PARAM_LINEARDIMCURVEACTIVE").FirstOrDefault();
                if (hk != null) hk.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_CONVERTER_INFO.FEATURE_LINEAR_DIMCURVE_SUPPORTED);
                Property zz = PropertyCollection.Where(d => d.Name == "LNG_PARAM_010MODEACTIVE").FirstOrDefault();
                if (zz != null) zz.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_CONVERTER_INFO.FEATURE_0_10V_SUPPORTED);
                Property cc = PropertyCollection.Where(d => d.Name == "LNG_PARAM_INTERNALPULLUPACTIVE").FirstOrDefault();
                if (cc != null) cc.PercentProperty.ParaEnabled = ValBit(device.feature, DEV_CG_CONVERTER_INFO.FEATURE_INTERNAL_PULLUP_SUPPORTED);
            }
            else if (device.device_type == 6)
            {
                // The current protector switch follows a single feature bit.
                Property bn = PropertyCollection.Where(d => d.Name == "LNG_PARAM_CURRENTPROTECTOR").FirstOrDefault();
                if (bn != null) bn.BooleanProperty.ParaEnabled = ValBit(device.feature, DEV_CG_LED_MODULE_INFO.FEATURE_CURRENT_PROTECTOR_SUPPORTED);
            }
            else if (device.device_type == 8)
            {
                // Runs only when the changed parameter is a scene level, the power-on level or the
                // system-failure level. Any other parameter on this type leaves the controls
                // untouched.
                if (parameter.Name.Contains("SCENE")
                    || parameter.Name == "LNG_PARAM_POWERON_LEVEL"
                    || parameter.Name == "LNG_PARAM_SYSFAIL_LEVEL"
                   )
                {
                    // Looks up the first item with the changed parameter's name, not an item
                    // chosen by section.
                    Property dd = PropertyCollection.Where(d => d.Name == parameter.Name).FirstOrDefault();
                    if (dd != null)
                    {
                        if (parameter.Name == "LNG_PARAM_SYSFAIL_LEVEL" || parameter.Name == "LNG_PARAM_POWERON_LEVEL")
                        {
                            // The power-on and system-failure levels enable colour value editing
                            // whenever the scene is active.
                            dd.SwitchPctProperty.TcRgbValueEnabled = (parameter.SceneActive != 0);
                        }
                        else
                        {
                            // A scene also needs ColorComboboxValue equal to 1. An active scene
                            // with any other combo value keeps colour editing disabled.
                            dd.SwitchPctProperty.TcRgbValueEnabled = (parameter.SceneActive != 0 && dd.ColorComboboxValue == 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests one bit of a byte, counting from 0 at the least significant bit. Example: var 0x05
        /// with place 2 uses mask 4 and returns true; with place 1 it uses mask 2 and returns
        /// false. For place 8 through 31 the mask cast to byte is 0, so the result is false.
        /// </summary>
        private bool ValBit(byte var, byte place)
        {
            if ((var & (byte)(1 << place)) > 0) { return true; }
            else return false;
        }
    }
}

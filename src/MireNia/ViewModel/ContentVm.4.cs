/*
 * Builds property-grid entries for a device's numbered instance parameters and encodes parameter
 * values into the data lists their write commands send. LoadInstanceToCollection walks a snapshot
 * of the parameter keys and keeps only instance parameters. For each one it strips the instance
 * number from name and section, builds typed Property objects per UiType and adds them to
 * viewModels with paraChanged attached. It then puts the number back, resolves the write command
 * through _writeCommands and calls setWriteData before colouring the entry. setWriteData chooses
 * its encoding from how many entries ByteLength has and, for one entry, from that entry's code;
 * the suffix must be restored first because the instance-active encoding reads the number from the
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using MireNia.ClassContent;
using MireNia.Properties;
using MireNia.ViewModel.PropertyGridTemp;
using AcceptanceTest;
using LanguageSwitch;
using PropertyTools.Wpf;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Prepares write data and highlight colours for each instance parameter of the device.
        /// With isReadOrWrite true the UI-type switch is skipped, so nothing is added to
        /// viewModels, but names, write commands and write data are still updated.
        /// </summary>
        private void LoadInstanceToCollection(DaliDevice device, bool isReadOrWrite = false, IProgress<Property> progress = null)
        {
            // The keys are copied to an array so the loop indexes a fixed list and can tell which
            // key is the last one.
            string[] tempKeys = device.Paras.Keys.ToArray();
            for (int m = 0; m < tempKeys.Length; ++m)
            {
                Parameter item = device.Paras[tempKeys[m]];
                // With the DCA setting on, parameters not marked as available for it are left out
                // entirely, including their write data.
                if (Settings.Default.IsDca && !item.DcaAvaliable)
                {
                    continue;
                }

                // Only names containing _INSTANCE_ are handled, and the group parameter is
                // excluded by its exact name.
                if (!item.Name.Contains("_INSTANCE_") || item.Name == "LNG_PARAM_INSTANCE_GROUP")
                {
                    continue;
                }
                // Starts as an empty Property so the colour steps below have an object even when
                // no grid entry is built.
                Property tempProperty = new Property();

                // An out-of-range stored value is reset to the default before it is shown or
                // encoded, e.g. Value 300 with Max 254 becomes DefaultValue.
                if (item.Value > item.Max || item.Value < item.Min)
                {
                    item.Value = (uint)item.DefaultValue;
                }

                var index = 0;
                // A digit in the second-to-last place marks a two-digit instance number: a name
                // ending in 12 gives index 12 and loses two characters from both Name and
                // SectionName, so the section name must carry the same suffix.
                if (item.Name.Length > 1 && Regex.IsMatch(item.Name[item.Name.Length - 2].ToString(), @"\d"))
                {
                    var instanceNumber = Regex.Match(item.Name, @"\d{2}$").Value;
                    index = int.Parse(instanceNumber);
                    item.Name = item.Name.Substring(0, item.Name.Length - 2);
                    item.SectionName = item.SectionName.Substring(0, item.SectionName.Length - 2);
                }
                else
                {
                    // Otherwise the last character alone is the instance number, e.g. a name
                    // ending in 3 gives index 3 and both strings are shortened by one character.
                    index = int.Parse(item.Name.Last().ToString());
                    item.Name = item.Name.Substring(0, item.Name.Length - 1);
                    item.SectionName = item.SectionName.Substring(0, item.SectionName.Length - 1);
                }

                if (!isReadOrWrite)
                {
                    // Each UI type maps to one Property builder; every built entry is added to
                    // viewModels and wired to paraChanged, and unknown types add nothing.
                    switch (item.UiType)
                    {
                        case "SWITCH":
                            if (item.Name != "LNG_PARAM_ACTIVE")
                            {
                                tempProperty = Property.BuildBoolean(item.Id, item.Name + index.ToString(),
                                 item.SectionName + index.ToString(),
                                 item.Value == 1,
                                 new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.Name),
                                     XmlLangDictionary.Get(item.HelpText)),
                                 BooleanProperty.BuildReadWrite());
                                viewModels.Add(tempProperty);
                                tempProperty.PropertyChanged += paraChanged;
                            }
                            break;
                        case "TIME":
                            tempProperty = Property.BuildTime(item.Id, item.Name + index.ToString(),
                                    item.SectionName + index.ToString(),
                                    (int)item.Value,
                                    new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.Name),
                                        XmlLangDictionary.Get(item.HelpText)),
                                    TimeProperty.BuildReadWrite(item.Min, item.Max));
                            viewModels.Add(tempProperty);
                            tempProperty.PropertyChanged += paraChanged;
                            break;
                        case "TIME_SECONDS":
                            tempProperty = Property.BuildTimeSeconds(item.Id, item.Name + index.ToString(),
                                    item.SectionName + index.ToString(),
                                    (int)item.Value,
                                    new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.Name),
                                        XmlLangDictionary.Get(item.HelpText)), TimeSecondsProperty.BuildReadWrite(item.Min, item.Max));
                            viewModels.Add(tempProperty);
                            tempProperty.PropertyChanged += paraChanged;
                            break;
                        case "DECIMAL":
                            // Unlike the other types, the decimal entry keeps the bare name and
                            // section and has no instance label, so each instance of such a
                            // parameter gets the same keys and caption.
                            tempProperty = Property.BuildPercent(item.Id, item.Name, item.SectionName,
                                    (int)item.Value,
                                    "",
                                    "",
                                    new DisplayProperty(XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.Name),
                                        XmlLangDictionary.Get(item.HelpText)), PercentProperty.BuildReadWrite(item.Min, item.Max, 1));
                                    viewModels.Add(tempProperty);
                            tempProperty.PropertyChanged += paraChanged;
                            break;
                        case "SWITCH_PCT":
                            // The choice list stays empty and the remaining builder arguments are
                            // fixed; only id, value, min, max and the labels come from the
                            // parameter.
                            var ls = new List<string>();
                            tempProperty = Property.BuildSwitchPct(item.Id, item.Name + index.ToString(),
                                 item.SectionName + index.ToString(),
                                    (int)item.Value,
                                    new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.Name),
                                        XmlLangDictionary.Get(item.HelpText)), SwitchPctProperty.BuildReadWrite(item.Min,
                                        item.Max, true, 0, 0, Visibility.Collapsed, Visibility.Collapsed, Visibility.Collapsed,
                                        Visibility.Collapsed, Visibility.Collapsed, false),
                                    ls, 0, 6535, Color.FromRgb(0, 0, 0), 255, 100);
                            tempProperty.PropertyChanged += paraChanged;
                            viewModels.Add(tempProperty);
                            break;
                        case "PERCENTAGE":
                            tempProperty = Property.BuildPercent(item.Id, item.Name + index.ToString(),
                                    item.SectionName + index.ToString(),
                                    (int)item.Value, item.ValueToString((int)item.Value), item.MultipleString,
                                    new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.Name),
                                        XmlLangDictionary.Get(item.HelpText)), PercentProperty.BuildReadWrite(item.Min, item.Max, 1));
                            tempProperty.PropertyChanged += paraChanged;
                            viewModels.Add(tempProperty);
                            break;
                        case "TIME_HOURS":
                            tempProperty = Property.BuildDecimal(item.Id, item.Name + index.ToString(),
                                    item.SectionName + index.ToString(),
                                    (int)item.Value,
                                    new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.Name),
                                        XmlLangDictionary.Get(item.HelpText)), DecimalProperty.BuildReadWrite(item.Min, item.Max));
                            tempProperty.PropertyChanged += paraChanged;
                            viewModels.Add(tempProperty);
                            break;
                        case "RADIO":
                            // The selectable values come from the parameter's RadioValue list.
                            DecimalDictionaryProperty decimalDictionaryProperty = new DecimalDictionaryProperty(item.RadioValue);
                            tempProperty = Property.BuildDecimalDictionary(item.Id, item.Name + index.ToString(),
                                    item.SectionName + index.ToString(),
                                    (int)item.Value,
                                    new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName),  XmlLangDictionary.Get(item.Name),
                                        XmlLangDictionary.Get(item.HelpText)), decimalDictionaryProperty);
                            tempProperty.PropertyChanged += paraChanged;
                            viewModels.Add(tempProperty);
                            break;
                        case "MULTI_CHOICE":
                            // One boolean entry is built per choice, each sharing the parameter id
                            // and suffixed name and captioned with that choice's translated name.
                            for (int n = 0; n < item.RadioValue.Count; ++n)
                            {
                                int value = 0;
                                // Only primary-group and filter parameters read checkbox state
                                // from Value as a bit mask; for any other name every choice starts
                                // unchecked.
                                if (item.Name.Contains("LNG_PARAM_INSTANCE_PRIMARY_GROUP") ||
                                    item.Name.Contains("LNG_PARAM_INSTANCE_FILTER"))
                                {
                                    // The choice Id selects the bit: with Value 5 (binary 101),
                                    // choices with Id 0 and 2 are checked and Id 1 is not.
                                    if ((item.Value & (0x01 << item.RadioValue[n].Id)) != 0)
                                    {
                                        value = 1;
                                    }
                                    else
                                    {
                                        value = 0;
                                    }
                                }
                                tempProperty = Property.BuildBoolean(item.Id, item.Name + index.ToString(),
                                  item.SectionName + index.ToString(),
                                  value == 1,
                                       new DisplayProperty($"Instance Number {index} " + XmlLangDictionary.Get(item.SectionName), XmlLangDictionary.Get(item.RadioValue[n].Name),
                                           XmlLangDictionary.Get(item.HelpText)),
                                       BooleanProperty.BuildReadWrite());
                                tempProperty.PropertyChanged += paraChanged;
                                viewModels.Add(tempProperty);
                            }
                            break;
                        default:
                            {
                                break;
                            }
                    }
                }

                // Puts the instance number back so later lookups and setWriteData see the full
                // name; a two-digit suffix is rebuilt from the parsed int, so 05 comes back as 5.
                item.Name = $"{item.Name}{index}";
                item.SectionName = $"{item.SectionName}{index}";

                // A comma-separated WriteType lists code=command pairs, each storing the named
                // command under its numeric code in writeCmdSwitch; e.g. "0=A,1=B" fills codes 0
                // and 1.
                if (item.WriteType.Contains(","))
                {
                    var writeTypes = item.WriteType.Split(',');
                    for (int k = 0; k < writeTypes.Length; k++)
                    {
                        var writeType = writeTypes[k].Split('=');
                        item.writeCmdSwitch[int.Parse(writeType[0])] = _writeCommands[writeType[1]];
                    }
                }
                else if (item.WriteType != null && item.WriteType.Length > 0)
                {
                    // A single command name picks the command directly from _writeCommands.
                    item.writeCmd = _writeCommands[item.WriteType];
                }
                // GetWriteCommand's result replaces whatever writeCmd was set just above, so the
                // final command is decided there.
                item.writeCmd = item.GetWriteCommand();

                // Encodes the current value into writeCmd's data list.
                setWriteData(item);

                // With change highlighting on, entries whose value differs from the default get a
                // light yellow background; with it off, the entry is reset to white.
                if (IsParaChangeChecked)
                {
                    // For MULTI_CHOICE, tempProperty is the last choice built, so only that entry
                    // is coloured here and in the steps below.
                    if (item.Value != item.DefaultValue && tempProperty.DisplayProperty != null)
                    {
                        tempProperty.DisplayProperty.BackGroundColor = Brushes.LightYellow;
                    }
                }
                else
                {
                    if (tempProperty.DisplayProperty != null)
                    {
                        tempProperty.DisplayProperty.BackGroundColor = Brushes.White;
                    }
                }

                if (ParaNotWrittenChecked && tempProperty.DisplayProperty != null)
                {
                    // The lookup key is section plus name, both with the instance number restored;
                    // a value that differs from the ParasBackUp copy is shown brown, otherwise
                    // dark blue. ParasBackUp is indexed directly, so it must hold every key found
                    // in Paras.
                    if (device.Paras.ContainsKey(item.SectionName + item.Name) &&
                        device.Paras[item.SectionName + item.Name].Value != device.ParasBackUp[item.SectionName + item.Name].Value)
                    {
                        tempProperty.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
                    }
                    else
                    {
                        tempProperty.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                    }
                }
                else
                {
                    // With the not-written check off, the text is reset to dark blue.
                    if (tempProperty.DisplayProperty != null)
                    {
                        tempProperty.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                    }
                }

                // ParameterAvailable101 runs only when the last key's parameter passes both
                // filters; if that parameter is skipped, the call does not happen.
                if (m == tempKeys.Length - 1)
                {
                    ParameterAvailable101(device, item);
                }
            }
        }

        private void taskCancel()
        {
            
        }

        /// <summary>
        /// Writes the parameter's value into writeCmd._writeData in the layout given by ByteLength:
        /// one entry selects an encoding by code, two, three and four entries build fixed layouts,
        /// and any other count leaves the data unchanged.
        /// </summary>
        public void setWriteData(Parameter parameter)
        {
            // No byte layout means nothing is encoded.
            if (parameter.ByteLength.Count == 0) return;
            if (parameter.ByteLength.Count == 1)
            {
                var lng = parameter.ByteLength[0];
                var value = parameter.Value;

                // Two codes are remapped first, headerFontSize to 0 and 21 to 1, so the later
                // position branches treat them as entries 0 and 1.
                lng = lng == headerFontSize ? 0 : lng;
                lng = lng == 21 ? 1 : lng;

                // Code 256 writes a big-endian pair, e.g. value 300 becomes [1, 44].
                if (lng == 256)
                {
                    parameter.writeCmd._writeData = new List<uint>();
                    parameter.writeCmd._writeData = new List<uint>()
                    {
                        value / 256,
                        value % 256,
                    };
                }
                else if (lng == 253)
                {
                    // Values above 255 leave the existing data unchanged; 255 and 101 are both
                    // written as 255 and other values go through the PercentToDACP table.
                    if (value <= 255)
                    {
                        int temp = ((value == 255 || value == 101) ? 255 : AcceptanceBase.PercentToDACP[(int)value]);
                        parameter.writeCmd._writeData = new List<uint>()
                        {
                            (uint)temp
                        };
                    }
                }
                else if (lng == 60)
                {
                    // Code 60 pads the list to three entries and splits the value into whole
                    // sixties and remainder in entries 1 and 2, e.g. 135 gives 2 and 15; entry 0
                    // keeps its old value or 0.
                    if (parameter.writeCmd._writeData.Count < 1)
                    {
                        parameter.writeCmd._writeData.Add(0);
                    }
                    if (parameter.writeCmd._writeData.Count < 2)
                    {
                        parameter.writeCmd._writeData.Add(0);
                    }
                    parameter.writeCmd._writeData[1] = value / 60;
                    if (parameter.writeCmd._writeData.Count < 3)
                    {
                        parameter.writeCmd._writeData.Add(0);
                    }
                    parameter.writeCmd._writeData[2] = value % 60;
                }
                else if (lng > 9 && lng < headerFontSize)
                {
                    // Codes between 9 and headerFontSize pack a nibble: the last decimal digit
                    // picks the nibble, two per byte, e.g. 13 gives nibble 3, the high half of
                    // byte 1. Only one zero is appended when the list is short, so that byte may
                    // be at most one past the end.
                    int index = lng % 10;
                    int offset = index / 2;
                    if (!(parameter.writeCmd._writeData.Count > offset))
                    {
                        parameter.writeCmd._writeData.Add(0);
                    }
                    if (index % 2 == 0)
                    {
                        // Even nibbles replace the low half and keep the high half; the value must
                        // fit in four bits for the byte to stay intact.
                        parameter.writeCmd._writeData[offset] = (parameter.writeCmd._writeData[offset] & 0xF0) + value;
                    }
                    else
                    {
                        // Odd nibbles keep the low half and place the value in the high half, e.g.
                        // 5 into 0x03 gives 0x53.
                        parameter.writeCmd._writeData[offset] = (parameter.writeCmd._writeData[offset] & 0x0F) + (value << 4);
                    }
                }
                else if (lng == 30)
                {
                    int index = lng % 10;
                    // Code 30 maps the value through this 15-entry table and stores the result in
                    // entry 0, so the value must be 0 to 14 and entry 0 must already exist.
                    int[] ints = { 0, 13, 1, 2, 3, 4, 14, 5, 10, 11, 6, 7, normalFontSize, 8, 9 };
                    parameter.writeCmd._writeData[index] = (uint)ints[value];
                }
                else if (lng == 31)
                {
                    int index = lng % 10;
                    // Code 31 uses a 17-entry table and stores the result in entry 1, so the value
                    // must be 0 to 16.
                    int[] ints = { 14, 15, 16, 0, 1, 2, 3, 4, 13, 5, 10, 11, 6, 7, normalFontSize, 8, 9 };
                    parameter.writeCmd._writeData[index] = (uint)ints[value];
                }
                else if (lng == 32)
                {
                    // Code 32 uses the same table as code 30 but stores in entry 1, since 32 % 10
                    // - 1 is 1.
                    int index = lng % 10 - 1;
                    int[] ints = { 0, 13, 1, 2, 3, 4, 14, 5, 10, 11, 6, 7, normalFontSize, 8, 9 };
                    parameter.writeCmd._writeData[index] = (uint)ints[value];
                }
                else if (lng == 80)
                {
                    // Code 80 writes 1000000 / value as a two-byte little-endian word. As for codes
                    // 128 and 130, a value of 0 is replaced by 4000, giving 250.
                    if (value == 0)
                    {
                        value = 4000;
                    }
                    // For example, value 500 gives 2000 (0x7D0), written as [208, 7].
                    uint temp = 1000000 / value;
                    parameter.writeCmd._writeData = new List<uint>() {
                        (0xFF & temp),
                        temp >> 8,
                    };
                }
                else if (parameter.Name.Contains("LNG_PARAM_INSTANCE_ACTIVE"))
                {
                    // The written byte is the instance number made of all digits in the name, not
                    // Value, e.g. a name ending in 3 writes [3]; this relies on
                    // LoadInstanceToCollection restoring the suffix first.
                    var temp = uint.Parse(Regex.Replace(parameter.Name, "[^0-9]+", ""));
                    parameter.writeCmd._writeData = new List<uint>() {
                        temp
                    };
                }
                else if (parameter.Name != "LNG_PARAM_INSTANCE_GROUP" && parameter.Name.Contains("_INSTANCE_"))
                {
                    // Other instance parameters send their raw value as a single entry when a
                    // command is present.
                    if (parameter.writeCmd != null)
                    {
                        parameter.writeCmd._writeData = new List<uint>() {
                            parameter.Value
                        };
                    }
                }
                else if (lng < parameter.writeCmd._writeData.Count)
                {
                    // Reached when the code is an existing position in the list: the value
                    // replaces that entry only.
                    parameter.writeCmd._writeData[lng] = value;
                }
                else if (lng == 128 || lng == 130)
                {
                    // As with code 80, but the result is packed into one 32-bit entry: low byte,
                    // next byte, then 1 for code 128 or 0 for 130, then 0. On a little-endian
                    // machine, value 4000 with code 128 gives 250 + 65536 = 65786.
                    if (value == 0)
                    {
                        value = 4000;
                    }
                    int temp = (int)(1000000 / value);
                    byte[] bytes = {
                        (byte)(0xFF & temp),
                        (byte)((0xFF00 & temp) >> 8),
                        (byte)(lng == 128 ? 1 : 0),
                        (byte)0,
                    };
                    parameter.writeCmd._writeData = new List<uint>() { BitConverter.ToUInt32(bytes, 0)};
                }
                else if (lng > 2000)
                {
                    // Codes above 2000 replace the list with the single value.
                    parameter.writeCmd._writeData = new List<uint>() {
                        value,
                    };
                }
                else
                {
                    // Any other code is a position: the list is padded with zeros to lng + 1
                    // entries and the value stored there, e.g. two entries and code 3 add two
                    // zeros and set entry 3.
                    List<uint> temps = new List<uint>();
                    for (int index = 0; index < lng + 1 - parameter.writeCmd._writeData.Count; index++)
                    {
                        temps.Add(0);
                    }
                    parameter.writeCmd._writeData.AddRange(temps);
                    parameter.writeCmd._writeData[lng] = value;
                }
            }
            else if (parameter.ByteLength.Count == 2)
            {
                // Two entries write Value big-endian, e.g. 0x1234 becomes [0x12, 0x34]; the codes
                // themselves are not read.
                parameter.writeCmd._writeData = new List<uint>() {
                        parameter.Value >> 8,
                        parameter.Value & 0xFF,
                    };
            }
            else if (parameter.ByteLength.Count == 3)
            {
                // Scene parameters send their active state first, then the value and slat value;
                // other three-entry parameters send value, blind value and slat value.
                if (parameter.Name.Contains("LNG_PARAM_SCENE"))
                {
                    parameter.writeCmd._writeData = new List<uint>() {
                        (uint)parameter.SceneActive,
                        parameter.Value,
                        (uint)parameter.SlatValue,
                    };
                }
                else
                {
                    parameter.writeCmd._writeData = new List<uint>() {
                        parameter.Value,
                        (uint)parameter.BlindValue,
                        (uint)parameter.SlatValue,
                    };
                }
            }
            else if (parameter.ByteLength.Count == 4)
            {
                // RgbValue is split into four bytes, most significant first.
                byte[] bytes = {
                    (byte)((0xFF000000 & parameter.RgbValue) >> 24),
                    (byte)((0xFF0000 & parameter.RgbValue) >> 16),
                    (byte)((0xFF00 & parameter.RgbValue) >> 8),
                    (byte)(0xFF & parameter.RgbValue),
                };
                // The three low colour bytes are written lowest first and the top byte is replaced
                // by WValue, e.g. 0x00112233 gives [0x33, 0x22, 0x11, WValue].
                parameter.writeCmd._writeData = new List<uint>() {(uint)bytes[3] , (uint)bytes[2], (uint)bytes[1], (uint)parameter.WValue };
            }
        }

    }
}

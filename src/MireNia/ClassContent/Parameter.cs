using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using MireNia.ClassContent;
using Newtonsoft.Json;

/// <summary>
/// One parameter of a DALI device or of a timer entry: its definition, read from a row of the
/// parameter table (ContentVm.DataTableParameter), and its current value. Devices and timer
/// entries keep their parameters keyed by SectionName followed by Name.
/// <para>
/// Columns read from the row: id, section, name, ui_type, read_type, write_type, default_value,
/// min, max, byte_length, help_text, multiple_string, radio_value and dca_available. A missing
/// column or an empty cell gives the default named at each property. byte_length is a comma
/// separated list of layout codes ("1", "0,1"), radio_value a comma separated list of
/// "id=LNG_KEY" choices, write_type either one command name or "value=command" pairs separated
/// by commas.
/// </para>
/// </summary>
public class Parameter
{
    #region Fields
    private uint _value;
    #endregion

    #region Constructor
    /// <summary>
    /// Builds the parameter from a parameter-table row. Value starts at 0; callers set it to
    /// DefaultValue or to a stored value. A null row (as the JSON reader passes) leaves every
    /// property at its default.
    /// </summary>
    public Parameter(DataRow row)
    {
        if (row == null)
        {
            return;
        }
        Id = ToInt(Cell(row, "id"), 0);
        SectionName = Cell(row, "section");
        Name = Cell(row, "name");
        UiType = Cell(row, "ui_type");
        ReadType = Cell(row, "read_type");
        WriteType = Cell(row, "write_type");
        DefaultValue = ToInt(Cell(row, "default_value"), 0);
        Min = ToUInt(Cell(row, "min"), 0);
        // No maximum in the table means no upper limit.
        Max = ToUInt(Cell(row, "max"), uint.MaxValue);
        HelpText = Cell(row, "help_text");
        MultipleString = Cell(row, "multiple_string");
        string dca = Cell(row, "dca_available");
        DcaAvaliable = dca.Length == 0 || ToInt(dca, 1) != 0;

        foreach (string code in Cell(row, "byte_length").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            ByteLength.Add(ToInt(code, 0));
        }

        foreach (string choice in Cell(row, "radio_value").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // "3=LNG_PARAM_SCENE_3": the part before '=' is the value or bit number, the rest the
            // language key of the choice.
            int separator = choice.IndexOf('=');
            if (separator < 0)
            {
                continue;
            }
            RadioValue.Add(new RadioValue
            {
                Id = ToInt(choice.Substring(0, separator), 0),
                Name = choice.Substring(separator + 1).Trim()
            });
        }
    }
    #endregion

    #region Definition
    /// <summary>
    /// Row id of the definition.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Language key of the section (group of parameters) the parameter belongs to. Instance
    /// parameters carry the instance number at its end.
    /// </summary>
    public string SectionName { get; set; } = "";

    /// <summary>
    /// Language key of the parameter, e.g. "LNG_PARAM_POWERON_LEVEL".
    /// </summary>
    public string Name { get; set; } = "";

    /// <summary>
    /// Editor kind: SWITCH, TIME, TIME_SECONDS, DECIMAL, SWITCH_PCT, PERCENTAGE, TIME_HOURS, RADIO,
    /// MULTI_CHOICE, COMBOVALUE or COLOR.
    /// </summary>
    public string UiType { get; set; } = "";

    /// <summary>
    /// Name of the command that reads the parameter back (key of ContentVm._readCommands).
    /// </summary>
    public string ReadType { get; set; } = "";

    /// <summary>
    /// Name of the write command, or "value=command" pairs separated by commas when the value
    /// chooses the command. Empty when the parameter is not written.
    /// </summary>
    public string WriteType { get; set; } = "";

    public int DefaultValue { get; set; }

    public uint Min { get; set; }

    public uint Max { get; set; } = uint.MaxValue;

    /// <summary>
    /// Language key of the help text shown with the parameter.
    /// </summary>
    public string HelpText { get; set; } = "";

    /// <summary>
    /// Multiplier and unit of the raw value, e.g. "x 0.1 s" (the raw value times 0.1, in
    /// seconds). Empty when the raw value is shown as it is.
    /// </summary>
    public string MultipleString { get; set; } = "";

    /// <summary>
    /// Whether the parameter is shown and written when ETS hosts the add-in.
    /// </summary>
    public bool DcaAvaliable { get; set; } = true;

    /// <summary>
    /// Layout codes of the value in the device's answer and write data (see
    /// ModDaliCommand.getValue and ContentVm.setWriteData); memory-location parameters use
    /// bank * 1000 + offset.
    /// </summary>
    public List<int> ByteLength { get; set; } = new List<int>();

    /// <summary>
    /// Choices of RADIO and MULTI_CHOICE parameters.
    /// </summary>
    public List<RadioValue> RadioValue { get; set; } = new List<RadioValue>();
    #endregion

    #region Value
    /// <summary>
    /// Raw value as read from or written to the device. Setting a different value marks the
    /// parameter as changed.
    /// </summary>
    public uint Value
    {
        get { return _value; }
        set
        {
            if (_value != value)
            {
                IsChanged = true;
            }
            _value = value;
        }
    }

    /// <summary>
    /// Set when Value changes; cleared once the parameter has been handled by a write.
    /// </summary>
    public bool IsChanged { get; set; }

    /// <summary>
    /// Whether the parameter applies with the device's other settings; the availability rules
    /// switch it, and writes skip it when false.
    /// </summary>
    public bool IsAvailable { get; set; } = true;

    /// <summary>
    /// Scene and level parameters: 1 when the scene or level is set, 0 when it is masked.
    /// </summary>
    public int SceneActive { get; set; }

    /// <summary>
    /// Colour temperature in kelvin; null or 15 means not set.
    /// </summary>
    public int? TcValue { get; set; }

    /// <summary>
    /// RGB colour packed as bytes R, G, B, 0 (low byte first).
    /// </summary>
    public int RgbValue { get; set; }

    /// <summary>
    /// White channel level of RGBW colour gear.
    /// </summary>
    public int WValue { get; set; }

    /// <summary>
    /// Blind position of sun-blind actuator parameters.
    /// </summary>
    public int BlindValue { get; set; }

    /// <summary>
    /// Slat position of sun-blind actuator parameters.
    /// </summary>
    public int SlatValue { get; set; }
    #endregion

    #region Write commands
    /// <summary>
    /// Command that writes the parameter; the final one is chosen by GetWriteCommand.
    /// </summary>
    [JsonIgnore]
    public ModDaliCommand writeCmd;

    /// <summary>
    /// Commands by value, filled from a WriteType of "value=command" pairs.
    /// </summary>
    [JsonIgnore]
    public Dictionary<int, ModDaliCommand> writeCmdSwitch = new Dictionary<int, ModDaliCommand>();

    /// <summary>
    /// The command that writes the current value: when the value chooses the command
    /// (writeCmdSwitch filled) the command of the current value, or null when the value has none;
    /// otherwise writeCmd.
    /// </summary>
    public ModDaliCommand GetWriteCommand()
    {
        if (writeCmdSwitch.Count > 0)
        {
            ModDaliCommand command;
            return writeCmdSwitch.TryGetValue((int)Value, out command) ? command : null;
        }
        return writeCmd;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Text of a raw value for display. With a MultipleString "x factor unit" the value is scaled:
    /// "x 0.1 s" shows 25 as "2.5 s". Without a multiplier the raw value is shown, followed by
    /// MultipleString as its unit when there is one.
    /// </summary>
    public string ValueToString(int value)
    {
        string multiple = (MultipleString ?? "").Trim();
        if (multiple.StartsWith("x ", StringComparison.Ordinal))
        {
            string rest = multiple.Substring(2).TrimStart();
            int end = 0;
            while (end < rest.Length && (char.IsDigit(rest[end]) || rest[end] == '.' || rest[end] == '-'))
            {
                end++;
            }
            double factor;
            if (double.TryParse(rest.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out factor))
            {
                string unit = rest.Substring(end).Trim();
                string number = (value * factor).ToString("0.###", CultureInfo.InvariantCulture);
                return unit.Length > 0 ? number + " " + unit : number;
            }
        }
        string text = value.ToString(CultureInfo.InvariantCulture);
        return multiple.Length > 0 ? text + " " + multiple : text;
    }

    /// <summary>
    /// Text of a cell, or "" when the table has no such column or the cell is empty.
    /// </summary>
    private static string Cell(DataRow row, string column)
    {
        if (!row.Table.Columns.Contains(column) || row.IsNull(column))
        {
            return "";
        }
        return row[column].ToString().Trim();
    }

    private static int ToInt(string text, int fallback)
    {
        int result;
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
    }

    private static uint ToUInt(string text, uint fallback)
    {
        uint result;
        return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
    }
    #endregion
}


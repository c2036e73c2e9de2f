/*
 * Wraps one command definition row so the command can be sent over a DALI client and its reply
 * turned into device parameter values. FromMap loads the category and value, GetDaliCmdT uses them
 * to find the matching entry in static command tables, and DaliCommandSend sends it by command
 * type and keeps the reply in _daliAnswer. Read sets para and device, sends, then copies the reply
 * bytes into AnswerData. The AnswerData setter pads those bytes and hands them to SetReadData,
 * which decodes them with getValue into the device's Paras entries. Read must run before
 * AnswerData is assigned, because SetReadData does nothing while para or device is null.
 */
using System.Collections.Generic;
using System.Data;
using System.IO.DaliClient;
using System.Linq;

namespace MireNia.ClassContent
{
    public class ModDaliCommand
    {
        private int _id;
        public string _name;
        /// <summary>
        /// Search key for GetDaliCmdT: matched against DaliCmdCode in most categories and against
        /// DaliCmdAddr for "CgSpecial".
        /// </summary>
        private int _value;
        /// <summary>
        /// Selects which static command table GetDaliCmdT searches; an unrecognised value makes the
        /// lookup return null, so nothing is sent.
        /// </summary>
        private string _category;
        private bool _needDtr0;
        private bool _needDtr1;
        private bool _needDtr2;
        private bool _needAnswer;
        private bool _needRepeat;
        /// <summary>
        /// When this equals "binary", SetReadData splits the first reply byte into eight bits
        /// instead of keeping the raw bytes.
        /// </summary>
        private string _answerType;
        /// <summary>
        /// Set by Read before the reply is decoded; SetReadData needs it to be non-null.
        /// </summary>
        public Parameter para;
        public DaliDevice device;

        /// <summary>
        /// The setter accepts at most three entries, since the padded list has exactly three slots.
        /// Missing slots stay 255, so [0x12] becomes [0x12, 255, 255] before decoding. A null value
        /// passes null on, which makes SetReadData skip all updates.
        /// </summary>
        public List<int> AnswerData
        {
            get => _answerData;
            set
            {
                List<uint> temp = null;
                if (value != null)
                {
                    temp = new List<uint> { 255, 255, 255 };
                    for (var i = 0; i < value.Count; ++i)
                    {
                        temp[i] = (uint)value[i];
                    }
                }
                // SetReadData fills _answerData while it decodes and then returns null, so after
                // this assignment the backing list is null and the decoded values have already
                // been written to the device parameters.
                _answerData = SetReadData(temp, para, device);
            }
        }
        private List<int> _answerData = new List<int>();

        /// <summary>
        /// Holds raw reply bytes that SetReadData copies into the write command of matching
        /// memory-location parameters.
        /// </summary>
        public List<uint> _writeData = new List<uint>();

        /// <summary>
        /// Reply of the latest send; DaliCommandSend replaces it for most command types and Read
        /// then inspects it.
        /// </summary>
        private DaliAnswer _daliAnswer = new DaliAnswer();

        public ModDaliCommand(DataRow row)
        {
            FromMap(row);
        }

        /// <summary>
        /// Every column except name, category and answer_type goes through int.Parse, so a missing
        /// or non-numeric cell throws. Flag columns count as true for any non-zero number. A null
        /// row leaves all fields at their defaults.
        /// </summary>
        public void FromMap(DataRow row)
        {
            if (row == null)
                return;
            _id = int.Parse(row["id"].ToString());
            _name = row["name"].ToString();
            _value = int.Parse(row["value"].ToString());
            _category = row["category"].ToString();
            _needDtr0 = int.Parse(row["need_dtr0"].ToString()) != 0;
            _needDtr1 = int.Parse(row["need_dtr1"].ToString()) != 0;
            _needDtr2 = int.Parse(row["need_dtr2"].ToString()) != 0;
            _needAnswer = int.Parse(row["need_answer"].ToString()) != 0;
            _needRepeat = int.Parse(row["need_repeat"].ToString()) != 0;
            _answerType = row["answer_type"].ToString();
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        public DaliAnswer Read(DaliClient daliClient, Parameter p, DaliDevice daliDevice, byte busNo, int shortAddr, bool isCgBeg, int cmdValue = 0, byte byte1 = 0, byte byte0 = 0, byte cdOffsetValue = 0)
        {
            // Both fields are stored before sending because the AnswerData setter reads them
            // further down to decode the reply.
            para = p;
            device = daliDevice;
            // If no table entry matches, nothing is sent and the reply from an earlier call is
            // inspected below.
            DaliCommandSend(daliClient, GetDaliCmdT(), busNo, (byte)shortAddr, isCgBeg, (uint)cmdValue, byte1, byte0, cdOffsetValue);

            // Only replies of one, two or three bytes are copied; any other length leaves
            // AnswerData unchanged and no parameter is updated.
            var count = _daliAnswer.AnswerData.Length;
            if (_daliAnswer.AnswerType == DaliAnswerType.Answer_Received_Normal)
            {
                if (count == 1)
                {
                    AnswerData = new List<int>() {
                        (int)_daliAnswer.AnswerData[0],
                    };
                }
                else if (count == 2)
                {
                    AnswerData = new List<int>() {
                        (int)_daliAnswer.AnswerData[0],
                        (int)_daliAnswer.AnswerData[1],
                    };
                }
                else if (count == 3)
                {
                    AnswerData = new List<int>() {
                        (int)_daliAnswer.AnswerData[0],
                        (int)_daliAnswer.AnswerData[1],
                        (int)_daliAnswer.AnswerData[2],
                    };
                }
            }
            else
            {
                // A reply that is not received normally clears an instance-active parameter to 0;
                // the normal path through SetReadData sets the device's copy to 1 instead.
                if (para.Name.Contains("LNG_PARAM_INSTANCE_ACTIVE"))
                {
                    para.Value = 0;
                }
            }

            return _daliAnswer;

        }

        /// <summary>
        /// 写数据
        /// </summary>
        public void Write(List<uint> writeValue, byte busNo, int shortAddr, bool isCgBeg)
        {
            // Missing entries default to 0, so a one-item list sends [v, 0, 0].
            var value0 = (uint)(writeValue.Count > 0 ? writeValue[0] : 0);
            var value1 = (uint)(writeValue.Count > 1 ? writeValue[1] : 0);
            var value2 = (uint)(writeValue.Count > 2 ? writeValue[2] : 0);
            // This command sends only the second value through WriteToCGStandard, and its reply is
            // not stored. Every other command goes through DaliCommandSend, where the first value
            // is the command value and the next two become byte1 and byte0.
            if (_name == "CG_STORE_DTR_AS_FADE_RATE")
                AcceptanceTest.Comm.ConnectedComm?.WriteToCGStandard(
                    busNo, (CGAddr)(byte)shortAddr, (CGStdCmd)GetDaliCmdT().DaliCmdNumber, value1);
            else
                DaliCommandSend(AcceptanceTest.Comm.ConnectedComm, GetDaliCmdT(), busNo, (byte)shortAddr,
                    isCgBeg, value0, (byte)value1, (byte)value2, 0);
        }

        /// <summary>
        /// 读取返回
        /// </summary>
        public List<int> SetReadData(List<uint> data, Parameter p, DaliDevice daliDevice)
        {
            // Nothing is decoded unless all three inputs are non-null. Device parameters are keyed
            // by SectionName followed by Name, and only keys already present are updated.
            if (data != null && p != null && daliDevice != null)
            {
                // In binary mode only data[0] is used: 5 gives [1, 0, 1, 0, 0, 0, 0, 0], least
                // significant bit first.
                if (_answerType == "binary")
                    _answerData = translateToBinaryString((int)data[0], 8);
                else
                {
                    _answerData = new List<int>();
                    for (int i = 0; i < data.Count; i++)
                    {
                        _answerData.Add((int)data[i]);
                    }
                }

                // Three cases follow: an instance-active parameter is marked 1, any other instance
                // parameter is decoded alone, and everything else may update several parameters
                // from the same reply.
                if (p.Name.Contains("LNG_PARAM_INSTANCE_ACTIVE"))
                {
                    if (daliDevice.Paras.ContainsKey(p.SectionName + p.Name))
                        daliDevice.Paras[p.SectionName + p.Name].Value = 1;
                }
                else
                {
                    if (p.Name.Contains("LNG_PARAM_INSTANCE_"))
                    {
                        // Decodes using p's own ByteLength rule against the _answerData just built
                        // above.
                        var value = getValue(p);
                        if (daliDevice.Paras.ContainsKey(p.SectionName + p.Name))
                            daliDevice.Paras[p.SectionName + p.Name].Value = (uint)value;
                    }
                    else
                    {
                        // Walks a snapshot of the keys and decodes every parameter that shares
                        // this reply, each with its own ByteLength rule.
                        var keys = daliDevice.Paras.Keys.ToArray();
                        for (var e = 0; e < keys.Length; e++)
                        {
                            var element = daliDevice.Paras[keys[e]];
                            if (element.ReadType == "CG_READ_MEMORY_LOCATION" || element.ReadType == "CD_DEV_READ_MEMORY_LOCATION")
                            {
                                // A memory-location parameter is updated only when its ByteLength
                                // list equals p's, item by item.
                                if (element.ByteLength.SequenceEqual(p.ByteLength))
                                {
                                    var value = getValue(element);
                                    if (daliDevice.Paras.ContainsKey(p.SectionName + p.Name))
                                        daliDevice.Paras[element.SectionName + element.Name].Value = (uint)value;

                                    if (element.writeCmd != null)
                                    {
                                        // The write command gets a fresh copy of the raw reply
                                        // bytes, not the decoded value.
                                        element.writeCmd._writeData = new List<uint>();
                                        for (var i = 0; i < data.Count; i++)
                                        {
                                            element.writeCmd._writeData.Add(data[i]);
                                        }
                                    }
                                }
                            }
                            else if (element.ReadType == p.ReadType)
                            {
                                // Parameters with the same read type and section are all updated
                                // from this one reply.
                                if (element.SectionName == p.SectionName)
                                {
                                    // On/off is kept apart from short press and target address in
                                    // both directions, so a reply to one never overwrites the
                                    // other.
                                    if ((p.Name == "LNG_PARAM_SHORT_PRESS" || p.Name == "LNG_PARAM_TARGET_ADDRESS") && element.Name == "LNG_PARAM_ON_OFF")
                                        continue;
                                    else if (p.Name == "LNG_PARAM_ON_OFF" && (element.Name == "LNG_PARAM_SHORT_PRESS" || element.Name == "LNG_PARAM_TARGET_ADDRESS"))
                                        continue;
                                    else if (daliDevice.Paras.ContainsKey(element.SectionName + element.Name))
                                    {
                                        var value = getValue(element);
                                        daliDevice.Paras[element.SectionName + element.Name].Value = (uint)value;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// ByteLength[0] chooses how the reply bytes in _answerData become one number; an empty
        /// list gives 0, and a list with more than one entry also falls through to 0. The checks
        /// run in order, so a special code wins over the plain byte index at the end.
        /// </summary>
        public int getValue(Parameter p, List<int> data = null)
        {
            if (p.ByteLength.Count == 0)
                return 0;
            // Passing data replaces _answerData for this call and for any later call that passes
            // none.
            if (data != null)
            {
                _answerData = data;
            }
            if (p.ByteLength.Count == 1)
            {
                var cmdLength = p.ByteLength[0];
                // Code 255 only reports whether a reply is present, using the property rather than
                // the backing list.
                if (cmdLength == 255)
                {
                    return AnswerData == null ? 0 : 1;
                }
                // Big-endian 16-bit value: [0x12, 0x34] gives 0x1234, which is 4660.
                if (cmdLength == 256)
                {
                    var h = _answerData.Count > 0 ? _answerData[0] : 0;
                    var l = _answerData.Count > 1 ? _answerData[1] : 0;
                    return h * 0x100 + l;
                }
                // Converts the first byte through DACPToPercent; 0xFF maps to 101 instead of a
                // table lookup.
                if (cmdLength == 253)
                {
                    var v = _answerData.Count > 0 ? _answerData[0] : 0;
                    return v == 0xFF ? 101 : AcceptanceTest.AcceptanceBase.DACPToPercent[v];
                }
                // Byte 1 times 60 plus byte 2, with byte 0 ignored: [x, 2, 30] gives 150.
                if (cmdLength == 60)
                {
                    var m = _answerData.Count > 1 ? _answerData[1] : 0;
                    var s = _answerData.Count > 2 ? _answerData[2] : 0;
                    return m * 60 + s;
                }
                // Divides 1000000 by the 16-bit value: [0x01, 0xF4] is 500 and gives 2000. A first
                // byte of 0xFF returns 0xFF, and a zero value returns the fixed constant 0x1987
                // instead of dividing.
                if (cmdLength == 80)
                {
                    var h = _answerData.Count > 0 ? _answerData[0] : 0;
                    var l = _answerData.Count > 1 ? _answerData[1] : 0;
                    if (h == 0xFF)
                    {
                        return 0xFF;
                    }

                    if ((h << 8) + l == 0)
                    {
                        return 0x1987;
                    }

                    return 1000000 / ((h << 8) + l);
                }
                // Same big-endian combination as code 256, built with a shift and OR.
                if (cmdLength == 40)
                {
                    var h = _answerData.Count > 0 ? _answerData[0] : 0;
                    var l = _answerData.Count > 1 ? _answerData[1] : 0;
                    return (h << 8) | l;
                }
                // Code 20 takes the high nibble of byte 0 and code 21 the low nibble: 0xA7 gives
                // 10 and 7.
                if (cmdLength == 20)
                {
                    var h = _answerData.Count > 0 ? _answerData[0] : 0;
                    return h >> 4;
                }
                if (cmdLength == 21)
                {
                    var l = _answerData.Count > 0 ? _answerData[0] : 0;
                    return l & 0x0F;
                }

                // Codes 10 to 19 pick a nibble: the last digit halved is the byte index, and an
                // even digit takes the low nibble while an odd one takes the high nibble. Code 13
                // gives byte 1, high nibble; code 12 gives byte 1, low nibble. An index past the
                // reply falls through to the checks below.
                if (cmdLength > 9 && cmdLength < 20)
                {
                    var index = cmdLength % 10;
                    var dataLength = index / 2;
                    if (dataLength < _answerData.Count)
                    {
                        if (index % 2 == 0)
                        {
                            return _answerData[dataLength] & 0x0F;
                        }

                        return _answerData[dataLength] >> 4;
                    }
                }
                if (cmdLength == 30)
                {
                    // This reads byte 0. Values above 14 are treated as 0 before the lookup, as for
                    // code 32, so this table cannot overflow.
                    var temp = _answerData[cmdLength % 10];
                    if (temp > 14)
                        temp = 0;
                    var arry = new[] { 0, 2, 3, 4, 5, 7, 10, 11, 13, 14, 8, 9, 12, 1, 6 };
                    return arry[temp];
                }
                if (cmdLength == 31)
                {
                    // This reads byte 1 and maps it through a 17-entry table. Values above 16, such
                    // as the 255 padding of a one-byte reply, are treated as 0 before the lookup.
                    var temp = _answerData[cmdLength % 10];
                    if (temp > 16)
                        temp = 0;
                    var arry = new[] { 3, 4, 5, 6, 7, 9, 12, 13, 15, 16, 10, 11, 14, 8, 0, 1, 2 };
                    return arry[temp];
                }
                if (cmdLength == 32)
                {
                    // 32 % 10 - 1 is 1, so this reads byte 1 through the same 15-entry table as
                    // code 30.
                    var temp = _answerData[cmdLength % 10 - 1];
                    if (temp > 14)
                        temp = 0;
                    var arry = new[] { 0, 2, 3, 4, 5, 7, 10, 11, 13, 14, 8, 9, 12, 1, 6 };
                    return arry[temp];
                }

                // Codes above 2000 all read byte 0.
                if (cmdLength > 2000)
                {
                    return _answerData[0];
                }

                // Any other code is used directly as a byte index when it lies within the reply.
                if (cmdLength < _answerData.Count)
                {
                    // Code 0 on a scene parameter in an SBA section is converted to a percentage
                    // like code 253, again with 0xFF giving 101.
                    if (cmdLength == 0 && p.Name.Contains("SCENE") && p.SectionName.Contains("SBA"))
                    {
                        var temp = _answerData.Count > 0 ? _answerData[0] : 0;
                        return temp == 0xFF ? 101 : AcceptanceTest.AcceptanceBase.DACPToPercent[temp];
                    }
                    return _answerData[cmdLength];
                }
            }
            return 0;
        }
        /// <summary>
        /// Writes the binary digits of val into a fixed eight-slot list, lowest bit in slot 0, with
        /// unused high slots left 0.
        /// </summary>
        private List<int> translateToBinaryString(int val, int size)
        {
            var temp = System.Convert.ToString(val, 2);
            var result = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };
            int index = 0;
            for (var i = temp.Length - 1; i >= 0; --i)
            {
                result[index] = int.Parse(temp[i].ToString());
                index++;
            }

            return result;
        }

        /// <summary>
        /// Linear search of the static table for _category. The first entry that matches wins, and
        /// an unknown category or a search with no match returns null.
        /// </summary>
        private DaliCmdT GetDaliCmdT()
        {
            switch (_category)
            {
                case "CgNormal":
                    foreach (var cmd in DaliCmdCgStd.DaliCgStdCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                // Unlike the other categories, this one matches on the command address.
                case "CgSpecial":
                    foreach (var cmd in DaliCmdCgStd.DaliCgStdCmd)
                    {
                        if (cmd.DaliCmdAddr == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CgEmergency":
                    foreach (var cmd in DaliCmdCgEmLight.DaliCgEmLightCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CgConversion":
                    foreach (var cmd in DaliCmdCgConvertor.DaliCgConverterCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CgLedModule":
                    foreach (var cmd in DaliCmdCgLedModule.DaliCgLedModuleCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CgSwitch":
                    foreach (var cmd in DaliCmdCgSwitch.DaliCgSwitchCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CgColorful":
                    foreach (var cmd in DaliCmdCgColorLight.DaliCgCrLightCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "Beg2":
                    foreach (var cmd in DaliCmdMiriVan.DaliMiriVan)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "Beg5":
                    foreach (var cmd in DaliCmdBegValue.DaliBegValueCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                // CdDev and CdSpecial search the same table and differ only in the address they
                // require, 0x01 or 0xC1.
                case "CdDev":
                    foreach (var cmd in DaliCmdCdDev.DaliCdDeviceCmd)
                    {
                        if (cmd.DaliCmdAddr == 0x01 && cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CdSpecial":
                    foreach (var cmd in DaliCmdCdDev.DaliCdDeviceCmd)
                    {
                        if (cmd.DaliCmdAddr == 0xC1 && cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CdIns":
                    foreach (var cmd in DaliCmdCdInstance.DaliCdInstanceCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CdPushButton":
                    foreach (var cmd in DaliCmdCdInstancePb.DaliCdInstancePbCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CdMotionSensor":
                    foreach (var cmd in DaliCmdCdInstanceMotion.DaliCdInstanceMsCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CdLightSensor":
                    foreach (var cmd in DaliCmdCdInstanceLight.DaliCdInstanceLsCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CdSwitch":
                    foreach (var cmd in DaliCmdCdInstanceSwitch.DaliCdInstanceSwCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "CdComm":
                    foreach (var cmd in DaliCmdCdInstanceCom.DaliCdInstanceComCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                case "DaliCtrl":
                    foreach (var cmd in DaliCmdControl.DaliControlCmd)
                    {
                        if (cmd.DaliCmdCode == _value)
                        {
                            return cmd;
                        }
                    }
                    break;
                default:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Sends one table entry, choosing the client method from DaliCmdType. A null entry sends
        /// nothing and leaves _daliAnswer unchanged.
        /// </summary>
        private void DaliCommandSend(System.IO.DaliClient.DaliClient daliClient, DaliCmdT selected,
            byte busNo, byte daliAddr, bool isCgBeg, uint cmdValue, byte byte1 = 0, byte byte0 = 0, byte cdOffsetValue = 0)
        {
            if (selected == null)
                return;
            var hasAnswer = false;
            // Commands that take no device address use the fixed address from their table entry
            // instead of the caller's.
            if (!selected.DaliNeedAddress)
            {
                daliAddr = selected.DaliCmdAddr;
            }
            hasAnswer = selected.DaliNeedAnswer;

            // Type 21 is the only path that uses byte1 and byte0, and its result is not kept, so
            // _daliAnswer still holds the previous reply.
            if (selected.DaliCmdType == 21)
            {
                daliClient.WriteToBEGValue(busNo, (CGAddr)daliAddr, (BEGValueType)selected.DaliCmdNumber, (byte)cmdValue, byte1, byte0, !isCgBeg);
            }
            else
            {
                switch (selected.DaliCmdType)
                {
                    case 20:
                        // isCgBeg is inverted for the client, here and in the type 21 call above.
                        _daliAnswer = daliClient.WriteToMiriVan(busNo, (CGAddr)daliAddr, (MiriVan)selected.DaliCmdNumber, !isCgBeg);
                        break;
                    case 100:
                        _daliAnswer = daliClient.WriteToCDDevice(busNo, (CDAddr)daliAddr, (CDDevCmd)selected.DaliCmdNumber, (uint)cmdValue, 0);
                        break;
                    case 104:
                        _daliAnswer = daliClient.WriteToCDInsLightSensor(busNo, (CDAddr)daliAddr, (CDLsInsCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 103:
                        _daliAnswer = daliClient.WriteToCDInsMotionSensor(busNo, (CDAddr)daliAddr, (CDMsInsCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 102:
                        _daliAnswer = daliClient.WriteToCDInsPushButton(busNo, (CDAddr)daliAddr, (CDPbInsCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 105:
                        _daliAnswer = daliClient.WriteToCDInsSwitch(busNo, (CDAddr)daliAddr, (CDSwInsCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 109:
                        _daliAnswer = daliClient.WriteToCDInsComSensor(busNo, (CDAddr)daliAddr, (CDComInsCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 101:
                        _daliAnswer = daliClient.WriteToCDInsStandard(busNo, (CDAddr)daliAddr, (CDInsCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 8:
                        _daliAnswer = daliClient.WriteToCGColorLight(busNo, (CGAddr)daliAddr, (cg_cr_cmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 1:
                        _daliAnswer = daliClient.WriteToCGEmLight(busNo, (CGAddr)daliAddr, (cg_em_cmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 6:
                        _daliAnswer = daliClient.WriteToCGLedModule(busNo, (CGAddr)daliAddr, (cg_lm_cmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 7:
                        _daliAnswer = daliClient.WriteToCGSwitch(busNo, (CGAddr)daliAddr, (cg_sw_cmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 5:
                        _daliAnswer = daliClient.WriteToCGConvertor(busNo, (CGAddr)daliAddr, (cg_dc_cmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 0:
                        _daliAnswer = daliClient.WriteToCGStandard(busNo, (CGAddr)daliAddr, (CGStdCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    case 1000:
                        _daliAnswer = daliClient.WriteToControl(busNo, (ControlCmd)selected.DaliCmdNumber, (uint)cmdValue);
                        break;
                    // An unknown type sends nothing and keeps the earlier reply.
                    default:
                        break;
                }
            }
        }
    }
}

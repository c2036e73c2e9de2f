// Stand-in for one DALI control gear on the gateway's bus (IEC 62386-102, with device types 1, 5, 6, 7 and 8).
using System;
using System.Collections.Generic;

namespace KnxDaliGateway
{
    /// <summary>
    /// The gear's variables and how it acts on a 16-bit forward frame. An answer is a byte value;
    /// -1 means the gear stays silent (no backward frame, which is also DALI's "NO").
    /// </summary>
    public partial class ControlGear
    {
        public const byte Mask = 0xFF;
        private const int NoAnswer = -1;

        // device type, store opcode (value taken from DTR0), query opcode that answers the value
        private static readonly byte[,] DtStores =
        {
            { 1, 0xE9, 0xF6 }, { 1, 0xEA, 0xEA }, { 1, 0xEB, 0xEB }, { 1, 0xEC, 0xEC }, { 1, 0xED, 0xED },
            { 1, 0xEE, 0xEE }, { 1, 0xEF, 0xEF }, { 5, 0xE5, 0xEE }, { 6, 0xE3, 0xEE }, { 6, 0xE4, 0xFD },
            { 7, 0xE1, 0xF2 }, { 7, 0xE2, 0xF3 }, { 7, 0xE3, 0xF4 }, { 7, 0xE4, 0xF5 }, { 7, 0xE5, 0xF6 },
        };

        // device type, first and last query opcode of its application extended commands
        private static readonly byte[,] DtQueries = { { 1, 0xF1, 0xFD }, { 5, 0xEE, 0xF2 }, { 6, 0xED, 0xFE }, { 7, 0xF0, 0xF7 } };

        public ControlGear(byte shortAddress, byte deviceType)
        {
            ShortAddress = shortAddress;
            DeviceType = deviceType;
            PhysicalMinLevel = 1;
            Scenes = new byte[16];
            Extended = new Dictionary<byte, byte> { { 0xFF, 1 } };
            if (deviceType == 1)
                EmergencyReady();
            Colour = new Dictionary<byte, ushort> { { 128, 153 }, { 129, 153 }, { 130, 370 }, { 131, 370 } };
            VendorValues = new Dictionary<byte, byte[]>();
            Memory = new MemoryBanks();
            Reset();
            ActualLevel = 0;
        }

        #region Variables

        /// <summary>0..63, or Mask for no short address.</summary>
        public byte ShortAddress { get; set; }
        public byte DeviceType { get; private set; }
        public byte ActualLevel { get; set; }
        public byte MaxLevel { get; set; }
        public byte MinLevel { get; set; }
        public byte PhysicalMinLevel { get; set; }
        public byte PowerOnLevel { get; set; }
        public byte SystemFailureLevel { get; set; }
        public byte FadeTime { get; set; }
        public byte FadeRate { get; set; }
        public byte ExtendedFadeTime { get; set; }
        public byte OperatingMode { get; set; }
        public byte Dtr0 { get; set; }
        public byte Dtr1 { get; set; }
        public byte Dtr2 { get; set; }
        /// <summary>Bit g set: member of group g.</summary>
        public ushort Groups { get; set; }
        /// <summary>Scene levels 0..15; Mask means not part of the scene.</summary>
        public byte[] Scenes { get; private set; }
        public bool ResetState { get; private set; }
        public bool LimitError { get; private set; }
        public MemoryBanks Memory { get; private set; }
        /// <summary>Device-type variables (DT 1, 5, 6, 7), keyed by the opcode that stores or queries them.</summary>
        public Dictionary<byte, byte> Extended { get; private set; }
        /// <summary>DT 8 colour values, keyed by the IEC 62386-209 colour value number (DTR0 of QUERY COLOUR VALUE).</summary>
        public Dictionary<byte, ushort> Colour { get; private set; }
        /// <summary>The last vendor (BEG) value received per value code.</summary>
        public Dictionary<byte, byte[]> VendorValues { get; private set; }

        internal int EnabledDeviceType = -1;
        private byte _lastActiveLevel = 254;
        private bool _testSeen;
        private int _lampMinutes;

        #endregion

        #region Addressing and level

        /// <summary>Whether a 102 address byte (selector bit ignored) names this gear: short, group, broadcast or unaddressed broadcast.</summary>
        internal bool IsAddressed(byte address)
        {
            if (address >= 0xFC)
                return address >= 0xFE || ShortAddress == Mask;
            if (address >= 0xA0)
                return false;
            if ((address & 0x80) != 0)
                return (Groups & (1 << ((address >> 1) & 0x0F))) != 0;
            return ShortAddress == address >> 1;
        }


        /// <summary>DIRECT ARC POWER CONTROL.</summary>
        internal void DirectArcPower(byte level)
        {
            if (level == Mask)
                return;
            LimitError = level != 0 && (level < MinLevel || level > MaxLevel);
            ActualLevel = level == 0 ? (byte)0 : Math.Min(Math.Max(level, MinLevel), MaxLevel);
            if (ActualLevel != 0)
                _lastActiveLevel = ActualLevel;
        }

        private void Step(int delta)
        {
            if (ActualLevel != 0)
                DirectArcPower((byte)Math.Min(Math.Max(ActualLevel + delta, MinLevel), MaxLevel));
        }

        #endregion

        #region Commands

        private void Reset()
        {
            ActualLevel = 254;
            PowerOnLevel = 254;
            SystemFailureLevel = 254;
            MinLevel = PhysicalMinLevel;
            MaxLevel = 254;
            FadeRate = 7;
            FadeTime = 0;
            ExtendedFadeTime = 0;
            OperatingMode = 0;
            Groups = 0;
            for (int i = 0; i < Scenes.Length; i++)
                Scenes[i] = Mask;
            ResetState = true;
        }

        /// <summary>
        /// An addressed command (selector bit 1). Configuration commands (32..129) act only when
        /// received twice.
        /// </summary>
        internal int Command(byte opcode, bool twice, int deviceType)
        {
            if (opcode >= 32 && opcode <= 129)
            {
                if (!twice)
                    return NoAnswer;
                Memory.WriteEnabled = opcode == 129;
                ResetState = false;
                Configure(opcode);
                return NoAnswer;
            }
            if (opcode >= 0xE0)
                return deviceType < 0 ? NoAnswer : DeviceTypeCommand(opcode, deviceType);
            if (opcode >= 0x90)
                return Query(opcode);
            LevelCommand(opcode);
            return NoAnswer;
        }

        private void LevelCommand(byte opcode)
        {
            switch (opcode)
            {
                case 0: ActualLevel = 0; break;
                case 1: case 3: case 8: if (opcode == 8 && ActualLevel == 0) DirectArcPower(MinLevel); else Step(1); break;
                case 2: case 4: Step(-1); break;
                case 5: DirectArcPower(MaxLevel); break;
                case 6: DirectArcPower(MinLevel); break;
                case 7: if (ActualLevel <= MinLevel) ActualLevel = 0; else Step(-1); break;
                case 10: DirectArcPower(_lastActiveLevel); break;
                default:
                    if (opcode >= 16 && opcode < 32)
                        DirectArcPower(Scenes[opcode - 16]);
                    break;
            }
        }

        private void Configure(byte opcode)
        {
            if (opcode >= 64 && opcode < 80) Scenes[opcode - 64] = Dtr0;
            else if (opcode >= 80 && opcode < 96) Scenes[opcode - 80] = Mask;
            else if (opcode >= 96 && opcode < 112) Groups |= (ushort)(1 << (opcode - 96));
            else if (opcode >= 112 && opcode < 128) Groups &= (ushort)~(1 << (opcode - 112));
            switch (opcode)
            {
                case 32: Reset(); break;
                case 33: Dtr0 = ActualLevel; break;
                case 35: OperatingMode = Dtr0; break;
                case 42: MaxLevel = Math.Min(Math.Max(Dtr0, MinLevel), (byte)254); ActualLevel = Math.Min(ActualLevel, MaxLevel); break;
                case 43: MinLevel = Math.Min(Math.Max(Dtr0, PhysicalMinLevel), MaxLevel); if (ActualLevel != 0) ActualLevel = Math.Max(ActualLevel, MinLevel); break;
                case 44: SystemFailureLevel = Dtr0; break;
                case 45: PowerOnLevel = Dtr0; break;
                case 46: FadeTime = Math.Min(Dtr0, (byte)15); break;
                case 47: FadeRate = Math.Min(Math.Max(Dtr0, (byte)1), (byte)15); break;
                case 48: ExtendedFadeTime = Dtr0 > 0x4F ? (byte)0 : Dtr0; break;
                case 128: if (Dtr0 == Mask || (Dtr0 & 0x81) == 0x01) ShortAddress = Dtr0 == Mask ? Mask : (byte)(Dtr0 >> 1); break;
            }
        }

        private int Query(byte opcode)
        {
            if (opcode >= 176 && opcode < 192)
                return Scenes[opcode - 176];
            switch (opcode)
            {
                case 144:
                    return (ActualLevel != 0 ? 0x04 : 0) | (LimitError ? 0x08 : 0) | (ResetState ? 0x20 : 0) | (ShortAddress == Mask ? 0x40 : 0);
                case 145: return Mask;
                case 147: return ActualLevel != 0 ? Mask : NoAnswer;
                case 148: return LimitError ? Mask : NoAnswer;
                case 149: return ResetState ? Mask : NoAnswer;
                case 150: return ShortAddress == Mask ? Mask : NoAnswer;
                case 151: return 0x08;
                case 152: return Dtr0;
                case 153: return DeviceType;
                case 154: return PhysicalMinLevel;
                case 156: return Dtr1;
                case 157: return Dtr2;
                case 158: return OperatingMode;
                case 160: return ActualLevel;
                case 161: return MaxLevel;
                case 162: return MinLevel;
                case 163: return PowerOnLevel;
                case 164: return SystemFailureLevel;
                case 165: return (FadeTime << 4) | FadeRate;
                case 168: return ExtendedFadeTime;
                case 192: return Groups & 0xFF;
                case 193: return Groups >> 8;
                case 197: return Memory.Access(Dtr1, Dtr0, null, b => Dtr0 = b);
                default: return NoAnswer;
            }
        }

        /// <summary>Special commands (address byte 0xA1..0xCB) reach every gear on the bus.</summary>
        internal int Special(byte address, byte data)
        {
            switch (address)
            {
                case 0xA3: Dtr0 = data; break;
                case 0xC1: EnabledDeviceType = data; break;
                case 0xC3: Dtr1 = data; break;
                case 0xC5: Dtr2 = data; break;
                case 0xC7: case 0xC9:
                    int written = Memory.Access(Dtr1, Dtr0, data, b => Dtr0 = b);
                    return address == 0xC7 ? written : NoAnswer;
            }
            return NoAnswer;
        }

        #endregion

        #region Device types

        /// <summary>An application extended command (0xE0..0xFF) after ENABLE DEVICE TYPE.</summary>
        private int DeviceTypeCommand(byte opcode, int deviceType)
        {
            if (deviceType != DeviceType)
                return NoAnswer;
            if (deviceType == 8)
                return ColourCommand(opcode);
            if (deviceType == 5 && opcode == 0xE4)
            {
                PhysicalMinLevel = Dtr0;
                MinLevel = Math.Max(MinLevel, PhysicalMinLevel);
                return NoAnswer;
            }
            if (deviceType == 1 && opcode <= 0xE8)
            {
                EmergencyCommand(opcode);
                return NoAnswer;
            }
            if (deviceType == 1 && opcode == 0xFA)
                TestStep();
            if (deviceType == 1 && opcode == 0xF2)
                return Dtr0 >= 4 && Dtr0 <= 7 ? ExtendedValue((byte)(0xE8 + Dtr0)) : 0;
            for (int i = 0; i < DtStores.GetLength(0); i++)
            {
                if (DtStores[i, 0] == deviceType && DtStores[i, 1] == opcode)
                {
                    Extended[DtStores[i, 2]] = Dtr0;
                    return NoAnswer;
                }
            }
            for (int i = 0; i < DtQueries.GetLength(0); i++)
            {
                if (DtQueries[i, 0] == deviceType && opcode >= DtQueries[i, 1] && opcode <= DtQueries[i, 2])
                    return ExtendedValue(opcode);
            }
            return opcode == 0xFF ? ExtendedValue(opcode) : NoAnswer;
        }

        /// <summary>
        /// IEC 62386-202: a self-contained, non-maintained emergency gear on mains with its battery
        /// charged, its variables kept in Extended under the query that answers them.
        /// </summary>
        private void EmergencyReady()
        {
            Extended[0xF1] = 254;                   // battery charge
            Extended[0xF3] = 0;                     // duration test result, 2 min
            Extended[0xF6] = 254;                   // emergency level
            Extended[0xF7] = PhysicalMinLevel;      // emergency min level
            Extended[0xF8] = 254;                   // emergency max level
            Extended[0xF9] = 90;                    // rated duration, 2 min
            Extended[0xFA] = 0x02;                  // emergency mode: normal
            Extended[0xFB] = 0x11;                  // features: integral, adjustable emergency level
            Extended[0xFC] = 0;                     // failure status
            Extended[0xFD] = 0x08;                  // emergency status: battery fully charged
            LampMinutes(0);
        }

        /// <summary>Lamp emergency time (1 h) and total operation time (4 h): the lamp is lit only in emergency.</summary>
        private void LampMinutes(int minutes)
        {
            _lampMinutes = minutes;
            Extended[0xF4] = (byte)Math.Min(minutes / 60, 254);
            Extended[0xF5] = (byte)Math.Min(minutes / 240, 254);
        }

        /// <summary>REST .. RESET LAMP TIME. The mains never fails here, so only a started test leaves normal mode.</summary>
        private void EmergencyCommand(byte opcode)
        {
            byte mode = Extended[0xFA];
            switch (opcode)
            {
                case 0xE0: if (mode == 0x04 || mode == 0x08) Extended[0xFA] = 0x01; break;
                case 0xE1: Extended[0xFD] |= 0x01; break;
                case 0xE2: Extended[0xFD] &= 0xFE; if (mode == 0x01) Extended[0xFA] = 0x04; break;
                case 0xE3: StartTest(0x10, 0x02, 0x40); break;
                case 0xE4: StartTest(0x20, 0x04, 0x82); break;
                case 0xE5: _testSeen = false; if (mode == 0x10 || mode == 0x20) Extended[0xFA] = 0x02; break;
                case 0xE6: Extended[0xFD] &= 0xFD; break;
                case 0xE7: Extended[0xFD] &= 0xFB; break;
                case 0xE8: LampMinutes(0); break;
            }
        }

        /// <summary>The test runs at once: its done flag and its failure bits are cleared until it ends.</summary>
        private void StartTest(byte mode, byte doneFlag, byte failureBits)
        {
            Extended[0xFA] = mode;
            Extended[0xFD] &= (byte)~doneFlag;
            Extended[0xFC] &= (byte)~failureBits;
            _testSeen = false;
        }

        /// <summary>
        /// On QUERY EMERGENCY MODE a running test answers in progress once, and has ended by the
        /// next one: a function test passes on a charged battery, a duration test lasts as long as
        /// the charge allows and fails short of the rated duration.
        /// </summary>
        private void TestStep()
        {
            byte mode = Extended[0xFA];
            if (mode != 0x10 && mode != 0x20)
                return;
            if (!_testSeen)
            {
                _testSeen = true;
                return;
            }
            _testSeen = false;
            Extended[0xFA] = 0x02;
            if (mode == 0x10)
            {
                Extended[0xFD] |= 0x02;
                if (Extended[0xF1] == 0)
                    Extended[0xFC] |= 0x40;
                return;
            }
            int result = Extended[0xF9] * Extended[0xF1] / 254;
            Extended[0xF3] = (byte)result;
            Extended[0xFD] |= 0x04;
            if (result < Extended[0xF9])
                Extended[0xFC] |= 0x82;
            LampMinutes(_lampMinutes + result * 2);
        }

        private int ExtendedValue(byte key)
        {
            byte value;
            return Extended.TryGetValue(key, out value) ? value : NoAnswer;
        }

        /// <summary>IEC 62386-209: temporary values (192..208) become actual (0..16) and report (224..240) on ACTIVATE.</summary>
        private int ColourCommand(byte opcode)
        {
            switch (opcode)
            {
                case 0xE2: Activate(); break;
                case 0xE7: SetTemporary(194, (ushort)((Dtr1 << 8) | Dtr0), 0x20); break;
                case 0xEB: SetTemporary(201, Dtr0, 0x80); SetTemporary(202, Dtr1, 0x80); SetTemporary(203, Dtr2, 0x80); break;
                case 0xF2: if (Dtr2 < 4) Colour[(byte)(128 + Dtr2)] = (ushort)((Dtr1 << 8) | Dtr0); break;
                case 0xF8: return ColourValue(240) == ushort.MaxValue ? 0 : ColourValue(240);
                case 0xF9: return 0x02 | (3 << 5);
                case 0xFA: return QueryColourValue();
                case 0xFF: return ExtendedValue(0xFF);
            }
            return NoAnswer;
        }

        private ushort ColourValue(byte number)
        {
            ushort value;
            return Colour.TryGetValue(number, out value) ? value : ushort.MaxValue;
        }

        private void SetTemporary(byte number, ushort value, byte colourType)
        {
            Colour[number] = value;
            Colour[208] = colourType;
        }

        private void Activate()
        {
            for (byte number = 192; number < 208; number++)
            {
                ushort value;
                if (!Colour.TryGetValue(number, out value))
                    continue;
                if (number == 194)
                    value = Math.Min(Math.Max(value, ColourValue(128)), ColourValue(130));
                Colour[(byte)(number - 192)] = value;
                Colour[(byte)(number + 32)] = value;
                Colour.Remove(number);
            }
            if (Colour.ContainsKey(208))
            {
                Colour[240] = Colour[208];
                Colour.Remove(208);
            }
        }

        /// <summary>16-bit values answer their high byte and leave the low byte in DTR0.</summary>
        private int QueryColourValue()
        {
            int basis = Dtr0 >= 192 ? Dtr0 & 0x1F : Dtr0;
            ushort value = ColourValue(Dtr0);
            if (basis < 9 || (Dtr0 >= 128 && Dtr0 <= 131))
            {
                Dtr0 = (byte)(value & 0xFF);
                return value >> 8;
            }
            return value & 0xFF;
        }

        #endregion
    }

    /// <summary>
    /// The memory banks of a gear or device: bank 0 is read-only, byte 0 of a bank is its last
    /// location; bank 1 and the manufacturer banks 2 to 15 can be written while their lock byte
    /// (location 2) holds 0x55, the lock byte itself whenever writing is enabled. READ and WRITE
    /// MEMORY LOCATION use DTR1 as bank and DTR0 as location, then increment DTR0.
    /// </summary>
    public class MemoryBanks
    {
        private const int BankCount = 16;
        private const byte LockByte = 2;
        private const byte Unlocked = 0x55;

        private readonly List<byte[]> _banks = new List<byte[]> { new byte[0x1B], new byte[0x10] };

        public MemoryBanks()
        {
            _banks[0][0] = 0x1A;
            _banks[0][2] = BankCount - 1;
            _banks[1][0] = 0x0F;
            for (int bank = 2; bank < BankCount; bank++)
            {
                _banks.Add(new byte[0xFF]);
                _banks[bank][0] = 0xFE;
            }
            for (int bank = 1; bank < BankCount; bank++)
                _banks[bank][LockByte] = 0xFF;
        }

        public byte[] this[int bank]
        {
            get { return _banks[bank]; }
        }

        /// <summary>Set by ENABLE WRITE MEMORY, cleared by the next configuration command.</summary>
        public bool WriteEnabled { get; internal set; }

        /// <summary>Reads (data null) or writes one location; -1 if it is not there or not writable.</summary>
        internal int Access(byte bank, byte location, byte? data, Action<byte> setDtr0)
        {
            if (bank >= _banks.Count || location > _banks[bank][0] || location >= _banks[bank].Length)
                return -1;
            if (data.HasValue && (!WriteEnabled || bank == 0 || location == 0 || (location != LockByte && _banks[bank][LockByte] != Unlocked)))
                return -1;
            if (data.HasValue)
                _banks[bank][location] = data.Value;
            if (location < 255)
                setDtr0((byte)(location + 1));
            return _banks[bank][location];
        }
    }
}

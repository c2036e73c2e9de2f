// Stand-in for one DALI control device with its instances on the gateway's bus (IEC 62386-103, instance types 301-304 and a com sensor).
using System;
using System.Collections.Generic;

namespace KnxDaliGateway
{
    /// <summary>
    /// The device's variables and how it acts on a 24-bit forward frame. -1 means no answer.
    /// </summary>
    public partial class ControlDevice
    {
        public const byte Mask = 0xFF;
        private const int NoAnswer = -1;

        public ControlDevice(byte shortAddress)
        {
            ShortAddress = shortAddress;
            Instances = new List<DeviceInstance>();
            Memory = new MemoryBanks();
        }

        #region Variables

        /// <summary>0..63, or Mask for no short address.</summary>
        public byte ShortAddress { get; set; }
        public byte Dtr0 { get; set; }
        public byte Dtr1 { get; set; }
        public byte Dtr2 { get; set; }
        /// <summary>Bit g set: member of device group g (0..31).</summary>
        public uint Groups { get; set; }
        public byte OperatingMode { get; set; }
        public bool ResetState { get; private set; }
        public MemoryBanks Memory { get; private set; }
        public List<DeviceInstance> Instances { get; private set; }

        #endregion

        /// <summary>Adds an instance numbered in order (0, 1, ...) of the given type (1 push button, 2 switch, 3 motion, 4 light, 5 com sensor).</summary>
        public DeviceInstance AddInstance(byte instanceType)
        {
            var instance = new DeviceInstance((byte)Instances.Count, instanceType);
            Instances.Add(instance);
            return instance;
        }

        internal bool IsAddressed(byte address)
        {
            if (address >= 0xFC)
                return address == 0xFF || (address == 0xFD && ShortAddress == Mask);
            if (address >= 0xC0)
                return false;
            if ((address & 0x80) != 0)
                return (Groups & (1u << ((address >> 1) & 0x1F))) != 0;
            return ShortAddress == address >> 1;
        }

        /// <summary>Special commands: 0xC1 [opcode, data]; 0xC5 direct write memory; 0xC7 DTR1:DTR0; 0xC9 DTR2:DTR1.</summary>
        internal int Special(byte address, byte b, byte c)
        {
            switch (address)
            {
                case 0xC5: Dtr0 = b; Memory.Access(Dtr1, Dtr0, c, x => Dtr0 = x); break;
                case 0xC7: Dtr1 = b; Dtr0 = c; break;
                case 0xC9: Dtr2 = b; Dtr1 = c; break;
                // Only the DTR, WRITE MEMORY LOCATION and no-reply write opcodes after 0xC1 act
                // here. The IEC 62386-103 addressing commands, such as INITIALISE, RANDOMISE,
                // COMPARE, WITHDRAW and PROGRAM or VERIFY SHORT ADDRESS, are ignored and give no
                // answer. A real device acts on them, so here a short address can be given only
                // through SET SHORT ADDRESS.
                case 0xC1:
                    if (b == 0x30) Dtr0 = c;
                    else if (b == 0x31) Dtr1 = c;
                    else if (b == 0x32) Dtr2 = c;
                    else if (b == 0x20 || b == 0x21)
                    {
                        int written = Memory.Access(Dtr1, Dtr0, c, x => Dtr0 = x);
                        return b == 0x20 ? written : NoAnswer;
                    }
                    break;
            }
            return NoAnswer;
        }

        /// <summary>A device command (instance byte 0xFE). Configuration commands (0x10..0x21) act only when received twice.</summary>
        internal int DeviceCommand(byte opcode, bool twice)
        {
            if (opcode >= 0x10 && opcode <= 0x21)
            {
                if (twice)
                    Configure(opcode);
                return NoAnswer;
            }
            switch (opcode)
            {
                case 0x30:
                    // Only bit 2 (short address is MASK) and bit 6 (reset state) can ever be set
                    // in this stub. A real device also reports its other status flags, such as
                    // power cycle seen, in the remaining bits.
                    return (ShortAddress == Mask ? 0x04 : 0) | (ResetState ? 0x40 : 0);
                case 0x33: return ShortAddress == Mask ? Mask : NoAnswer;
                case 0x34: return 0x08;
                case 0x35: return Instances.Count;
                case 0x36: return Dtr0;
                case 0x37: return Dtr1;
                case 0x38: return Dtr2;
                case 0x3C: return Memory.Access(Dtr1, Dtr0, null, x => Dtr0 = x);
                case 0x3E: return OperatingMode;
                case 0x41: case 0x42: case 0x43: case 0x44: return (int)(Groups >> (8 * (opcode - 0x41))) & 0xFF;
                case 0x46: return Instances.Count > 0 ? 0x02 : 0;
                case 0x48: return ResetState ? Mask : NoAnswer;
                default: return NoAnswer;
            }
        }

        private void Configure(byte opcode)
        {
            // Every opcode from 0x10 to 0x21 clears write-enable and the reset state. Beyond that,
            // only RESET, SET SHORT ADDRESS, SET OPERATING MODE and the four device group commands
            // change anything in this stub. Others, such as START and STOP QUIESCENT MODE or SAVE
            // PERSISTENT VARIABLES, do nothing more here, while a real device acts on them.
            Memory.WriteEnabled = opcode == 0x15;
            ResetState = false;
            ushort groups = (ushort)((Dtr2 << 8) | Dtr1);
            switch (opcode)
            {
                case 0x10:
                    Groups = 0;
                    OperatingMode = 0;
                    foreach (var instance in Instances)
                        instance.Reset();
                    ResetState = true;
                    break;
                case 0x14: if (Dtr0 < 64 || Dtr0 == Mask) ShortAddress = Dtr0; break;
                case 0x18: OperatingMode = Dtr0; break;
                case 0x19: Groups |= groups; break;
                case 0x1A: Groups |= (uint)groups << 16; break;
                case 0x1B: Groups &= ~(uint)groups; break;
                case 0x1C: Groups &= ~((uint)groups << 16); break;
            }
        }

        /// <summary>An instance command; the instance byte is a number, a group (0x80|g), a type (0xC0|t) or 0xFF.</summary>
        internal void InstanceCommand(byte instanceByte, byte opcode, bool twice, List<int> answers)
        {
            foreach (var instance in Instances)
            {
                if (instance.IsAddressed(instanceByte))
                    answers.Add(instance.Command(opcode, twice, this));
            }
        }
    }

    /// <summary>
    /// One input instance: the common instance variables of IEC 62386-103 and the type's timers
    /// and settings, written from DTR0.
    /// </summary>
    public class DeviceInstance
    {
        public const byte Mask = 0xFF;
        private const int NoAnswer = -1;

        // instance type, set opcode (value from DTR0), query opcode answering it; 0xFF: none
        private static readonly byte[,] TypeSettings =
        {
            { 1, 0x00, 0x0A }, { 1, 0xFF, 0x0B }, { 1, 0x01, 0x0C }, { 1, 0xFF, 0x0D }, { 1, 0x02, 0x0E }, { 1, 0x03, 0x0F },
            { 2, 0x10, 0x1E }, { 2, 0x11, 0x1D },
            { 3, 0x21, 0x2D }, { 3, 0x22, 0x2E }, { 3, 0x23, 0x2C },
            { 4, 0x30, 0x3E }, { 4, 0x31, 0x3F }, { 4, 0x32, 0x3D }, { 4, 0x33, 0x3C },
            { 5, 0x50, 0x5C }, { 5, 0x51, 0x5D }, { 5, 0x52, 0x5E }, { 5, 0x53, 0x5B }, { 5, 0x54, 0x5A },
            { 5, 0x55, 0xFF }, { 5, 0x56, 0xFF }, { 5, 0x57, 0xFF }, { 5, 0x58, 0xFF },
        };

        public DeviceInstance(byte number, byte instanceType)
        {
            Number = number;
            InstanceType = instanceType;
            Settings = new Dictionary<byte, byte>();
            Reset();
        }

        public byte Number { get; private set; }
        public byte InstanceType { get; private set; }
        public bool Enabled { get; set; }
        public byte EventPriority { get; set; }
        public byte PrimaryGroup { get; set; }
        public byte Group1 { get; set; }
        public byte Group2 { get; set; }
        public byte EventScheme { get; set; }
        /// <summary>24 bits: DTR2:DTR1:DTR0 of SET EVENT FILTER.</summary>
        public uint EventFilter { get; set; }
        public byte Resolution { get; set; }
        public byte InputValue { get; set; }
        public bool Catching { get; set; }
        /// <summary>Type-specific timers and settings, keyed by the query opcode that answers them.</summary>
        public Dictionary<byte, byte> Settings { get; private set; }

        /// <summary>Whether an instance opcode is a query, so the gateway reports what it heard.</summary>
        internal static bool IsQuery(byte opcode)
        {
            if (opcode >= 0x80 || opcode == 0x1F || opcode == 0x2F || opcode == 0x5F)
                return true;
            for (int i = 0; i < TypeSettings.GetLength(0); i++)
            {
                if (TypeSettings[i, 2] == opcode)
                    return true;
            }
            return false;
        }

        internal void Reset()
        {
            Enabled = true;
            EventPriority = 4;
            PrimaryGroup = Group1 = Group2 = Mask;
            EventScheme = 0;
            EventFilter = 0xFFFFFF;
            Settings.Clear();
            for (int i = 0; i < TypeSettings.GetLength(0); i++)
            {
                if (TypeSettings[i, 0] == InstanceType)
                    Settings[SettingKey(i)] = 0;
            }
        }

        internal bool IsAddressed(byte instanceByte)
        {
            if (instanceByte == 0xFF)
                return true;
            if (instanceByte >= 0xC0 && instanceByte < 0xE0)
                return InstanceType == (instanceByte & 0x1F);
            if (instanceByte >= 0x80 && instanceByte < 0xA0)
            {
                byte group = (byte)(instanceByte & 0x1F);
                return PrimaryGroup == group || Group1 == group || Group2 == group;
            }
            return instanceByte == Number;
        }

        /// <summary>Common instance configuration commands (0x61..0x68) act only when received twice.</summary>
        internal int Command(byte opcode, bool twice, ControlDevice device)
        {
            if (opcode >= 0x61 && opcode <= 0x68)
            {
                if (twice)
                    Configure(opcode, device);
                return NoAnswer;
            }
            switch (opcode)
            {
                case 0x80: return InstanceType;
                case 0x81: return Resolution;
                case 0x83: return Enabled ? 0x02 : 0;
                case 0x84: return EventPriority;
                case 0x86: return Enabled ? Mask : NoAnswer;
                case 0x88: return PrimaryGroup;
                case 0x89: return Group1;
                case 0x8A: return Group2;
                case 0x8B: return EventScheme;
                // Both queries answer the same single byte in this stub. In IEC 62386-103, QUERY
                // INPUT VALUE answers the most significant byte of a wider value and latches the
                // lower bytes for QUERY INPUT VALUE LATCH to return next.
                case 0x8C: case 0x8D: return InputValue;
                case 0x90: case 0x91: case 0x92: return (int)(EventFilter >> (8 * (opcode - 0x90))) & 0xFF;
            }
            return TypeCommand(opcode, device.Dtr0);
        }

        private void Configure(byte opcode, ControlDevice device)
        {
            byte dtr0 = device.Dtr0;
            bool groupValue = dtr0 < 32 || dtr0 == Mask;
            switch (opcode)
            {
                case 0x61: if (dtr0 >= 2 && dtr0 <= 5) EventPriority = dtr0; break;
                case 0x62: case 0x63: Enabled = opcode == 0x62; break;
                case 0x64: if (groupValue) PrimaryGroup = dtr0; break;
                case 0x65: if (groupValue) Group1 = dtr0; break;
                case 0x66: if (groupValue) Group2 = dtr0; break;
                case 0x67: if (dtr0 <= 4) EventScheme = dtr0; break;
                case 0x68: EventFilter = (uint)((device.Dtr2 << 16) | (device.Dtr1 << 8) | dtr0); break;
            }
        }

        private static byte SettingKey(int row)
        {
            return TypeSettings[row, 2] != Mask ? TypeSettings[row, 2] : TypeSettings[row, 1];
        }

        private int TypeCommand(byte opcode, byte dtr0)
        {
            if (InstanceType == 3 && (opcode == 0x20 || opcode == 0x24 || opcode == 0x2F))
            {
                if (opcode == 0x2F)
                    return Catching ? Mask : NoAnswer;
                Catching = opcode == 0x20;
                return NoAnswer;
            }
            if ((InstanceType == 2 && opcode == 0x1F) || (InstanceType == 5 && opcode == 0x5F))
                return InputValue;
            for (int i = 0; i < TypeSettings.GetLength(0); i++)
            {
                if (TypeSettings[i, 0] != InstanceType)
                    continue;
                if (TypeSettings[i, 1] == opcode)
                {
                    Settings[SettingKey(i)] = dtr0;
                    return NoAnswer;
                }
                if (TypeSettings[i, 2] == opcode)
                    return Settings[opcode];
            }
            return NoAnswer;
        }
    }
}

// Stand-in for the KNX-DALI gateway device (a device: a plain stand-in, not the real firmware).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace KnxDaliGateway
{
    /// <summary>
    /// Takes the client's 10-byte frames, plays the forward frames on a simulated bus of control
    /// gear and control devices, and answers after Receive has returned, from another thread.
    /// </summary>
    public partial class DaliGateway
    {
        private const int IdCommand = 1;
        private const int IdControl = 3;
        private const int IdRepeatCommand = 5;
        private const int VendorFlag = 0x08;
        private const int TypeVendorTransmit = 4;
        private const int TypeReceived = 5;
        private const int TypeTransmit = 6;
        private const int TypeAnswer = 7;
        private const int TypeVendorAnswer = 8;
        private const byte AnswerNormal = 2;
        private const byte AnswerNone = 1;
        private const byte AnswerCollision = 3;
        private const byte VendorQueryDeviceType = 0x5F;

        private readonly object _lock = new object();
        private readonly Dictionary<byte, DaliBus> _buses = new Dictionary<byte, DaliBus>();
        /// <summary>The gateway's EEPROM, the 16-bit address range of its read and write codes.</summary>
        private readonly byte[] _eeprom = new byte[0x10000];
        private readonly BlockingCollection<List<byte[]>> _outbox = new BlockingCollection<List<byte[]>>();

        public DaliGateway()
        {
            AnswerDelay = 5;
            FirmwareVersion = new byte[] { 2, 1 };
            new Thread(SendLoop) { IsBackground = true, Name = "DALI gateway" }.Start();
        }

        /// <summary>
        /// Frames the gateway sends to the client (answers, confirmations, bus monitor).
        /// </summary>
        public event Action<byte[]> FrameSent;

        /// <summary>Milliseconds between a frame from the client and the gateway's frames for it.</summary>
        public int AnswerDelay { get; set; }

        /// <summary>The bytes answered to QUERY VERSION (control code 0x04).</summary>
        public byte[] FirmwareVersion { get; set; }

        #region Set-up

        public DaliBus GetBus(byte bus)
        {
            lock (_lock)
            {
                DaliBus found;
                if (!_buses.TryGetValue(bus, out found))
                {
                    found = new DaliBus(bus);
                    _buses.Add(bus, found);
                }
                return found;
            }
        }

        public ControlGear AddGear(byte bus, byte shortAddress, byte deviceType)
        {
            var gear = new ControlGear(shortAddress, deviceType);
            lock (_lock)
                GetBus(bus).Gear.Add(gear);
            return gear;
        }

        public ControlDevice AddDevice(byte bus, byte shortAddress)
        {
            var device = new ControlDevice(shortAddress);
            lock (_lock)
                GetBus(bus).Devices.Add(device);
            return device;
        }

        /// <summary>
        /// A forward frame ([A, C] or [A, B, C]) put on the bus by another master (a push button,
        /// a sensor): the gear and devices act on it and the gateway reports it as received.
        /// </summary>
        public void InjectBusFrame(byte bus, params byte[] forwardFrame)
        {
            var output = new List<byte[]>();
            lock (_lock)
            {
                DaliBus target = GetBus(bus);
                output.Add(Frame(bus, IdCommand, TypeReceived, Pad(forwardFrame)));
                target.UploadFrames++;
                Forward(target, forwardFrame, false, null);
            }
            Emit(output);
        }

        #endregion

        /// <summary>
        /// A frame from the client.
        /// </summary>
        public void Receive(byte[] frame)
        {
            if (frame == null || frame.Length != 10)
                return;
            byte bus = (byte)(frame[0] >> 4);
            int id = frame[0] & 0x0F;
            int length = frame[1] & 0x07;
            bool vendor = (frame[1] & VendorFlag) != 0;
            byte[] payload = frame.Skip(2).Take(length).ToArray();
            var output = new List<byte[]>();
            lock (_lock)
            {
                DaliBus target = GetBus(bus);
                if (id == IdControl && length >= 2)
                    Control(target, payload, output);
                else if ((id == IdCommand || id == IdRepeatCommand) && vendor && (length == 2 || length == 5))
                    Vendor(target, payload, id == IdRepeatCommand, output);
                else if ((id == IdCommand || id == IdRepeatCommand) && !vendor && (length == 2 || length == 3))
                {
                    AddConfirmations(target.Number, TypeTransmit, payload, id == IdRepeatCommand, output);
                    Forward(target, payload, id == IdRepeatCommand, output);
                }
            }
            Emit(output);
        }

        #region Forward frames

        /// <summary>Plays a 16-bit or 24-bit forward frame on the bus; adds the answer frame if it is a query.</summary>
        private void Forward(DaliBus bus, byte[] payload, bool twice, List<byte[]> output)
        {
            var answers = new List<int>();
            bool query;
            if (payload.Length == 2)
                query = Forward16(bus, payload[0], payload[1], twice, answers);
            else
                query = Forward24(bus, payload[0], payload[1], payload[2], twice, answers);
            if (query && output != null)
                output.Add(AnswerFrame(bus.Number, TypeAnswer, answers, payload[0], payload[1], payload.Length == 3 ? payload[2] : (byte)0));
        }

        private static bool Forward16(DaliBus bus, byte a, byte c, bool twice, List<int> answers)
        {
            bool special = a >= 0xA0 && a <= 0xCB;
            foreach (var gear in bus.Gear)
            {
                int deviceType = gear.EnabledDeviceType;
                gear.EnabledDeviceType = -1;
                if (special)
                    answers.Add(gear.Special(a, c));
                else if (gear.IsAddressed(a))
                {
                    if ((a & 1) == 0)
                        gear.DirectArcPower(c);
                    else
                        answers.Add(gear.Command(c, twice, deviceType));
                }
            }
            if (special)
                return a == 0xA9 || a == 0xB9 || a == 0xBB || a == 0xC7;
            return (a & 1) == 1 && c >= 0x90;
        }

        private static bool Forward24(DaliBus bus, byte a, byte b, byte c, bool twice, List<int> answers)
        {
            bool special = a >= 0xC1 && a <= 0xC9 && (a & 1) == 1;
            foreach (var device in bus.Devices)
            {
                if (special)
                    answers.Add(device.Special(a, b, c));
                else if ((a & 1) == 1 && device.IsAddressed(a))
                {
                    if (b == 0xFE)
                        answers.Add(device.DeviceCommand(c, twice));
                    else
                        device.InstanceCommand(b, c, twice, answers);
                }
            }
            if (special)
                return a == 0xC1 && (b == 0x03 || b == 0x09 || b == 0x0A || b == 0x20);
            return (a & 1) == 1 && (b == 0xFE ? c >= 0x30 && c <= 0x48 : DeviceInstance.IsQuery(c));
        }

        #endregion

        #region Vendor (BEG) frames

        /// <summary>
        /// [A, C] vendor command or [A, C, v0, v1, v2] vendor value, A addressed as in 102. With
        /// bit 0 of A set (the form for control devices) the control devices at A answer the
        /// device-type query too, with their vendor device type.
        /// </summary>
        private static void Vendor(DaliBus bus, byte[] payload, bool twice, List<byte[]> output)
        {
            AddConfirmations(bus.Number, TypeVendorTransmit, payload, twice, output);
            byte a = (byte)(payload[0] | 1);
            byte code = payload[1];
            var answers = new List<int>();
            foreach (var gear in bus.Gear.Where(g => g.IsAddressed(a)))
            {
                if (payload.Length == 5)
                    gear.VendorValues[code] = new[] { payload[2], payload[3], payload[4] };
                else if (code == VendorQueryDeviceType)
                    answers.Add(gear.DeviceType);
            }
            if ((payload[0] & 1) != 0 && payload.Length == 2 && code == VendorQueryDeviceType)
                answers.AddRange(bus.Devices.Where(d => d.IsAddressed(a)).Select(d => (int)d.DeviceType));
            if (payload.Length == 2 && code == VendorQueryDeviceType)
                output.Add(AnswerFrame(bus.Number, TypeVendorAnswer, answers, payload[0], code, 0xFF));
        }

        #endregion

        #region Control commands

        /// <summary>[0x01, code, v0 .. v4]: gateway control; v is a little-endian value (v4 only in the binding base record).</summary>
        private void Control(DaliBus bus, byte[] payload, List<byte[]> output)
        {
            byte[] v = new byte[5];
            Array.Copy(payload, 2, v, 0, Math.Min(5, payload.Length - 2));
            int address = v[0] | (v[1] << 8);
            byte[] result = null;
            switch (payload[1])
            {
                case 0x00: case 0x01: Addressing(bus, payload[1] == 0x00, output); break;
                case 0x04: result = FirmwareVersion; break;
                case 0x08: result = new[] { bus.Status }; break;
                case 0x0B: result = new[] { (byte)(bus.PbGroupAddress >> 8), (byte)bus.PbGroupAddress }; break;
                case 0xF1: bus.QueryTimeExtension = BitConverter.ToUInt32(v, 0); break;
                case 0xF3: if (address < _eeprom.Length) _eeprom[address] = v[2]; break;
                case 0xF4: if (address < _eeprom.Length) result = new[] { _eeprom[address] }; break;
                case 0xF5: bus.UploadFrames = 0; break;
                case 0xF6: result = new[] { (byte)Math.Min(bus.UploadFrames, 255) }; break;
                case 0xFB: bus.PendingBindings = new Dictionary<byte, BindingRecord>(); break;
                case 0xFC: case 0xFD: Record(bus, payload[1], v); break;
                case 0xFE: CompleteBindings(bus); break;
            }
            if (result == null)
                return;
            var answer = new[] { payload[0], payload[1] }.Concat(result.Take(6)).ToArray();
            output.Add(Frame(bus.Number, IdControl, 0, answer));
        }

        private static void Record(DaliBus bus, byte code, byte[] v)
        {
            if (bus.PendingBindings == null)
                return;
            BindingRecord record;
            if (!bus.PendingBindings.TryGetValue(v[0], out record))
            {
                record = new BindingRecord { DeviceIndex = v[0] };
                bus.PendingBindings.Add(v[0], record);
            }
            if (code == 0xFC)
            {
                record.ShortAddress = v[1];
                record.DeviceType = v[2];
                record.MinLevel = v[3];
                record.MaxLevel = v[4];
            }
            else
            {
                record.Groups = (ushort)((v[1] << 8) | v[2]);
                record.Resolution = v[3];
            }
        }

        /// <summary>Records of a download replace those of the same index; a download with no record erases the table.</summary>
        private static void CompleteBindings(DaliBus bus)
        {
            if (bus.PendingBindings == null)
                return;
            if (bus.PendingBindings.Count == 0)
                bus.BindingTable.Clear();
            foreach (var record in bus.PendingBindings.Values)
                bus.BindingTable[record.DeviceIndex] = record;
            bus.PendingBindings = null;
        }

        #endregion

        #region Output

        private static void AddConfirmations(byte bus, int type, byte[] payload, bool twice, List<byte[]> output)
        {
            output.Add(Frame(bus, IdCommand, type, Pad(payload)));
            if (twice)
                output.Add(Frame(bus, IdCommand, type, Pad(payload)));
        }

        /// <summary>[T, data, echo]: T 2 one value heard, 1 nothing heard, 3 different values collided.</summary>
        private static byte[] AnswerFrame(byte bus, int type, List<int> answers, byte e0, byte e1, byte e2)
        {
            var heard = answers.Where(x => x >= 0).Distinct().ToList();
            var payload = new List<byte>();
            if (heard.Count == 1)
                payload.AddRange(new[] { AnswerNormal, (byte)heard[0] });
            else
                payload.Add(heard.Count == 0 ? AnswerNone : AnswerCollision);
            payload.AddRange(new[] { e0, e1, e2 });
            return Frame(bus, IdCommand, type, payload.ToArray());
        }

        private static byte[] Pad(byte[] forwardFrame)
        {
            return forwardFrame.Length >= 3 ? forwardFrame : forwardFrame.Concat(new byte[3 - forwardFrame.Length]).ToArray();
        }

        private static byte[] Frame(byte bus, int id, int type, byte[] payload)
        {
            var frame = new byte[10];
            frame[0] = (byte)((bus << 4) | id);
            frame[1] = (byte)((type << 4) | payload.Length);
            Array.Copy(payload, 0, frame, 2, payload.Length);
            return frame;
        }

        private void Emit(List<byte[]> frames)
        {
            if (frames.Count > 0)
                _outbox.Add(frames);
        }

        /// <summary>
        /// Frames go out in order on the gateway's own thread, AnswerDelay after the client's
        /// frame (its own thread, so a busy thread pool cannot hold the answers back).
        /// </summary>
        private void SendLoop()
        {
            foreach (var frames in _outbox.GetConsumingEnumerable())
            {
                Thread.Sleep(AnswerDelay);
                foreach (var frame in frames)
                    FrameSent?.Invoke(frame);
            }
        }

        #endregion
    }

    /// <summary>One DALI bus (channel) of the gateway.</summary>
    public class DaliBus
    {
        private readonly Dictionary<byte, BindingRecord> _bindings = new Dictionary<byte, BindingRecord>();

        internal DaliBus(byte number)
        {
            Number = number;
            Gear = new List<ControlGear>();
            Devices = new List<ControlDevice>();
        }

        public byte Number { get; private set; }
        /// <summary>Answered to QUERY BUS STATUS: 0 ok.</summary>
        public byte Status { get; set; }
        public ushort PbGroupAddress { get; set; }
        /// <summary>The value of the last EXTEND QUERY TIME.</summary>
        public uint QueryTimeExtension { get; internal set; }
        /// <summary>The binding table downloaded to this bus, by device index.</summary>
        public IReadOnlyDictionary<byte, BindingRecord> Bindings { get { return _bindings; } }

        internal List<ControlGear> Gear { get; private set; }
        internal List<ControlDevice> Devices { get; private set; }
        internal Dictionary<byte, BindingRecord> BindingTable { get { return _bindings; } }
        internal Dictionary<byte, BindingRecord> PendingBindings { get; set; }
        internal int UploadFrames { get; set; }
    }

    /// <summary>One device of the binding table.</summary>
    public class BindingRecord
    {
        public byte DeviceIndex { get; internal set; }
        public byte ShortAddress { get; internal set; }
        public byte DeviceType { get; internal set; }
        public byte MinLevel { get; internal set; }
        public byte MaxLevel { get; internal set; }
        public ushort Groups { get; internal set; }
        public byte Resolution { get; internal set; }
    }
}

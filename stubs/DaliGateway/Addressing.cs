// Stand-in for the KNX-DALI gateway device (a device: a plain stand-in, not the real firmware):
// its DALI addressing, which the client starts with the control codes 0x00 and 0x01, the
// reports it sends for the gear and devices it finds, and their identification state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace KnxDaliGateway
{
    /// <summary>
    /// A gear or device as the addressing sees it: the short address it gets and the random
    /// address that orders the search.
    /// </summary>
    internal interface IAddressable
    {
        byte ShortAddress { get; set; }

        uint RandomAddress { get; set; }
    }

    /// <summary>
    /// Addressing. With new initialisation every gear and device loses its short address first;
    /// then those without one take a new random address and, in the order of their random
    /// addresses, the lowest short address free among their kind (gear and devices have 64 each).
    /// The gateway then reports each gear and device that has a short address, and last the end
    /// of the addressing:
    /// <list type="bullet">
    /// <item>result, id 2, data type 2: [A, T, RH, RM, RL, major, minor, F], where A is the short
    /// address (bit 7 set for a control device), T the device type (a control device's vendor
    /// device type), R the random address, major and minor the firmware version (memory bank 0,
    /// locations 9 and 10) and F the features (gear of device type 1 and 8; 0 otherwise);</item>
    /// <item>additional result, id 2, data type 11: [A, the GTIN (memory bank 0, locations 3 to
    /// 8), 0];</item>
    /// <item>serial number, id 4: byte 1 is 0x80 (from DALI) with the short address, plus 64 for a
    /// control device; bytes 2 to 9 are the identification number (memory bank 0, locations 11
    /// to 18);</item>
    /// <item>end, id 2, data type 15: [how it ended, gear found, devices found, gear addressed,
    /// devices addressed]; how it ended is the library's DaliAddressingFinishInfo: 0 normal, 2 a
    /// gear or device found no free short address, 5 the bus is locked, 6 the bus has an
    /// error.</item>
    /// </list>
    /// The frames' low nibble of byte 1 is the payload length.
    /// </summary>
    public partial class DaliGateway
    {
        private const int IdFeedback = 2;
        private const int IdControlFeedback = 4;
        private const int TypeAddressingResult = 2;
        private const int TypeAddressingAdditionalResult = 11;
        private const int TypeAddressingEnd = 15;
        private const byte ControlDeviceFlag = 0x80;
        private const byte FromDali = 0x80;
        private const byte ControlDeviceSerialOffset = 64;
        private const byte FinishNormal = 0;
        private const byte FinishAddressProgramError = 2;
        private const byte FinishBusLocked = 5;
        private const byte FinishBusError = 6;
        private const int ShortAddresses = 64;

        private static readonly Random RandomSource = new Random();

        /// <summary>
        /// A new random address (0 to 0xFFFFFE; 0xFFFFFF is a device that has none).
        /// </summary>
        internal static uint NextRandomAddress()
        {
            lock (RandomSource)
                return (uint)RandomSource.Next(0, 0xFFFFFF);
        }

        private static void Addressing(DaliBus bus, bool newInit, List<byte[]> output)
        {
            if (bus.Status != 0)
            {
                byte end = bus.Status == 2 ? FinishBusLocked : FinishBusError;
                output.Add(Frame(bus.Number, IdFeedback, TypeAddressingEnd, new byte[] { end, 0, 0, 0, 0 }));
                return;
            }
            if (newInit)
            {
                foreach (var member in bus.Gear.Cast<IAddressable>().Concat(bus.Devices))
                    member.ShortAddress = ControlGear.Mask;
            }
            bool gearLeft, devicesLeft;
            int gearAddressed = AssignShortAddresses(bus.Gear, out gearLeft);
            int devicesAddressed = AssignShortAddresses(bus.Devices, out devicesLeft);

            var gear = bus.Gear.Where(g => g.ShortAddress != ControlGear.Mask).OrderBy(g => g.ShortAddress).ToList();
            foreach (var g in gear)
            {
                byte[] bank0 = g.Memory[0];
                output.Add(Frame(bus.Number, IdFeedback, TypeAddressingResult,
                    Result(g.ShortAddress, g.DeviceType, g.RandomAddress, bank0, g.Features)));
                output.Add(Frame(bus.Number, IdFeedback, TypeAddressingAdditionalResult, AdditionalResult(g.ShortAddress, bank0)));
                output.Add(SerialNumber(bus.Number, g.ShortAddress, bank0));
            }
            var devices = bus.Devices.Where(d => d.ShortAddress != ControlDevice.Mask).OrderBy(d => d.ShortAddress).ToList();
            foreach (var d in devices)
            {
                byte[] bank0 = d.Memory[0];
                byte address = (byte)(d.ShortAddress | ControlDeviceFlag);
                output.Add(Frame(bus.Number, IdFeedback, TypeAddressingResult, Result(address, d.DeviceType, d.RandomAddress, bank0, 0)));
                output.Add(Frame(bus.Number, IdFeedback, TypeAddressingAdditionalResult, AdditionalResult(address, bank0)));
                output.Add(SerialNumber(bus.Number, (byte)(d.ShortAddress + ControlDeviceSerialOffset), bank0));
            }
            byte finish = gearLeft || devicesLeft ? FinishAddressProgramError : FinishNormal;
            output.Add(Frame(bus.Number, IdFeedback, TypeAddressingEnd,
                new[] { finish, (byte)gear.Count, (byte)devices.Count, (byte)gearAddressed, (byte)devicesAddressed }));
        }

        /// <summary>
        /// Randomises the members without a short address and gives them, in the order of their
        /// random addresses, the lowest free short addresses. left is set when one found none.
        /// </summary>
        private static int AssignShortAddresses(IEnumerable<IAddressable> members, out bool left)
        {
            var unaddressed = members.Where(m => m.ShortAddress == ControlGear.Mask).ToList();
            var used = new HashSet<int>(members.Where(m => m.ShortAddress != ControlGear.Mask).Select(m => (int)m.ShortAddress));
            foreach (var member in unaddressed)
                member.RandomAddress = NextRandomAddress();
            int assigned = 0;
            left = false;
            foreach (var member in unaddressed.OrderBy(m => m.RandomAddress))
            {
                int free = Enumerable.Range(0, ShortAddresses).Where(a => !used.Contains(a)).DefaultIfEmpty(-1).First();
                if (free < 0)
                {
                    left = true;
                    continue;
                }
                member.ShortAddress = (byte)free;
                used.Add(free);
                assigned++;
            }
            return assigned;
        }

        private static byte[] Result(byte address, byte deviceType, uint random, byte[] bank0, byte features)
        {
            return new[] { address, deviceType, (byte)(random >> 16), (byte)(random >> 8), (byte)random, bank0[9], bank0[10], features };
        }

        private static byte[] AdditionalResult(byte address, byte[] bank0)
        {
            var payload = new byte[8];
            payload[0] = address;
            Array.Copy(bank0, 3, payload, 1, 6);
            return payload;
        }

        private static byte[] SerialNumber(byte bus, byte address, byte[] bank0)
        {
            var frame = new byte[10];
            frame[0] = (byte)((bus << 4) | IdControlFeedback);
            frame[1] = (byte)(FromDali | address);
            Array.Copy(bank0, 0x0B, frame, 2, 8);
            return frame;
        }
    }

    public partial class ControlGear : IAddressable
    {
        /// <summary>24-bit random address; the addressing gives a new one to gear it addresses.</summary>
        public uint RandomAddress { get; set; } = DaliGateway.NextRandomAddress();

        /// <summary>
        /// The features the addressing reports: QUERY COLOUR TYPE FEATURES of device type 8, QUERY
        /// FEATURES of device type 1, otherwise 0.
        /// </summary>
        internal byte Features
        {
            get
            {
                int features = DeviceType == 8 ? ColourCommand(0xF9) : DeviceType == 1 ? ExtendedValue(0xFB) : 0;
                return (byte)Math.Max(features, 0);
            }
        }
    }

    public partial class ControlDevice : IAddressable
    {
        /// <summary>24-bit random address; the addressing gives a new one to devices it addresses.</summary>
        public uint RandomAddress { get; set; } = DaliGateway.NextRandomAddress();

        /// <summary>
        /// The vendor device type the addressing reports (the add-in's device type is 100 more);
        /// 1, a motion sensor, unless set.
        /// </summary>
        public byte DeviceType { get; set; } = 1;
    }
}

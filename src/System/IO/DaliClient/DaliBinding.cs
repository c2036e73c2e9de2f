/*
 * Downloads device binding records to a controller through the DaliCmdControl write methods. The
 * lamp and sensor entry points first range-check their arguments. They then send
 * Download_Dev_Info_Start, one base record, one group word and Download_Dev_Info_Complete, in that
 * order. EraseBindingDevices sends the same start and complete pair with no record between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.ClientInterface;
using System.IO.DaliInfo;
using Nito.AsyncEx;
using System.IO.DaliClient;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Holds no state of its own; every write goes through the transport handed to the
    /// DaliCmdControl base.
    /// </summary>
    public class DaliBinding : DaliCmdControl
    {
        public DaliBinding(IDaliTransport transport) : base(transport)
        { }

        /// <summary>
        /// Lamp limits are devIdx and shortAddr 0–63, devType 0–10, and minLev and maxLev 0–100;
        /// any value outside them throws an ArgumentException with no message.
        /// </summary>
        private void CheckLampParameters(byte devIdx, byte shortAddr, byte devType, byte minLev, byte maxLev)
        {
            if (devIdx > 63 || shortAddr > 63 || devType > 10 || minLev > 100 || maxLev > 100)
                throw new ArgumentException();
        }

        /// <summary>
        /// Sends one device as a five-byte base record and a 32-bit group word. It does no range
        /// checks itself, so callers must validate first.
        /// </summary>
        public void DownloadOneBindingInfo(byte busNo, byte devIdx, byte shortAddr, byte devType, UInt16 groupInfo,
            byte minLev, byte resolution, byte maxLev = 100)
        {
            //-----------------write device base info----------------//
            List<byte> baseInfo = new List<byte> { devIdx, shortAddr, devType, minLev, maxLev };
            // Base record byte order is devIdx, shortAddr, devType, minLev, maxLev.
            WriteToControlBytes(busNo, ControlCmd.Download_Dev_Base_Info, baseInfo.ToArray());
            //-----------------write device group info---------------//
            List<byte> groupInfoAdj = new List<byte> { devIdx, (byte)(groupInfo >> 8), (byte)(groupInfo & 0xFF), resolution };
            // BitConverter reads the four bytes in machine order. On little-endian hardware,
            // devIdx 5, groupInfo 0x1234 and resolution 0 give bytes 05 12 34 00 and the word
            // 0x00341205.
            WriteToControl(busNo, ControlCmd.Download_Dev_Group_Info, BitConverter.ToUInt32(groupInfoAdj.ToArray(), 0));
        }

        public void DownloadOneLampBindingInfo(byte busNo, byte devIdx, byte shortAddr, byte devType, UInt16 groupInfo = 0,
            byte minLev = 0, byte maxLev = 100)
        {
            // Validation runs before the start command, so a rejected argument puts nothing on the
            // bus.
            CheckLampParameters(devIdx, shortAddr, devType, minLev, maxLev);
            WriteToControl(busNo, ControlCmd.Download_Dev_Info_Start, 0);
            DownloadOneBindingInfo(busNo, devIdx, shortAddr, devType, groupInfo, minLev, 0, maxLev);
            WriteToControl(busNo, ControlCmd.Download_Dev_Info_Complete, 0);
        }

        /// <summary>
        /// Sensor limits are devIdx and shortAddr 0–63, devType at least 100 with no upper bound,
        /// and resolution 0–16.
        /// </summary>
        private void CheckSensorParameters(byte devIdx, byte shortAddr, byte devType, byte resolution)
        {
            if (devIdx > 63 || shortAddr > 63 || devType < 100 || resolution > 16)
                throw new ArgumentException();
        }

        public void DownloadOneSensorBindingInfo(byte busNo, byte devIdx, byte shortAddr, byte devType, UInt16 groupInfo = 0,
            byte resolution = 0)
        {
            CheckSensorParameters(devIdx, shortAddr, devType, resolution);
            // Unlike the lamp path, start and complete carry busNo as their value instead of 0.
            // minLev and maxLev are fixed at 0 and 100.
            WriteToControl(busNo, ControlCmd.Download_Dev_Info_Start, busNo);
            DownloadOneBindingInfo(busNo, devIdx, shortAddr, devType, groupInfo, 0, resolution, 100);
            WriteToControl(busNo, ControlCmd.Download_Dev_Info_Complete, busNo);
        }

        /// <summary>
        /// Sends the start and complete pair with value 0 and no record between them.
        /// </summary>
        public void EraseBindingDevices(byte busNo)
        {
            WriteToControl(busNo, ControlCmd.Download_Dev_Info_Start, 0);
            WriteToControl(busNo, ControlCmd.Download_Dev_Info_Complete, 0);
        }
    }
}

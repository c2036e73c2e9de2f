/*
 * Maps the command names a DALI device offers to bus writes. The constructor picks the name list
 * once from device.device_type: types listed in deviceList get all six names, and every other type
 * gets only DeleteAddr and Reset. SendCommand matches a name, writes the matching frame through
 * the given DaliClient to the device's short address on the given bus, and tells the caller
 * whether the status should be read again.
 */
using System;
using System.Collections.Generic;
using System.IO.DaliClient;
using System.Linq;

namespace MireNia
{
    /// <summary>
    /// String keys shared by Commands and SendCommand; SendCommand compares them by value, so a
    /// list entry must equal the constant exactly to be sent.
    /// </summary>
    public class ModSpecialCommandName
    {
        public const string StartBurnIn = "LNG_DLG_START_BURNIN";
        public const string StopBurnIn = "LNG_DLG_STOP_BURNIN";
        public const string StartTest = "LNG_DLG_START_TEST";
        public const string StopTest = "LNG_DLG_STOP_TEST";
        public const string DeleteAddr = "LNG_DLG_DELETE_ADDR";
        public const string Reset = "LNG_DLG_RESET";
    }
    public class ModSpecialCommand
    {
        private DaliDevice device;
        private List<string> commands;
        /// <summary>
        /// device_type values that get the full command set; Contains is used, so order is
        /// irrelevant and any other value falls to the two-entry list.
        /// </summary>
        private List<int> deviceList = new List<int> { 21, 22, 101, 103, 104, 107, 108, 110, 254 };

        public ModSpecialCommand(DaliDevice daliDevice)
        {
            device = daliDevice;
            // The list is built once here, so a later change of device.device_type does not change
            // Commands.
            _initCommands();
        }

        /// <summary>
        /// Names (ModSpecialCommandName) of the commands the device offers.
        /// </summary>
        public List<string> Commands
        {
            get { return commands; }
        }

        private void _initCommands()
        {
            if (deviceList.Contains(device.device_type))
            {
                commands = new List<string>
                {
                    ModSpecialCommandName.StartBurnIn, ModSpecialCommandName.StopBurnIn,
                    ModSpecialCommandName.StartTest, ModSpecialCommandName.StopTest,
                    ModSpecialCommandName.DeleteAddr, ModSpecialCommandName.Reset
                };
            }
            else
            {
                commands = new List<string>
                {
                    ModSpecialCommandName.DeleteAddr, ModSpecialCommandName.Reset
                };
            }
        }

        /// <summary>
        /// Returns true only for Reset. An unknown name sends nothing and returns false, and a name
        /// missing from Commands is still sent if it matches. Example: "LNG_DLG_RESET" on a device
        /// with IsCgDevice sends CGStdCmd.Reset with 0 and returns true.
        /// </summary>
        public bool SendCommand(DaliClient dali, byte busNo, string name)
        {
            var isCallReadStatus = false;
            if (name == ModSpecialCommandName.StartBurnIn)
            {
                dali.WriteToMiriVan(busNo, (CGAddr)device.short_address, MiriVan.BRANELIX_Start_Burn_In);
            }
            else if (name == ModSpecialCommandName.StopBurnIn)
            {
                dali.WriteToMiriVan(busNo, (CGAddr)device.short_address, MiriVan.BRANELIX_Stop_Burn_In);
            }
            else if (name == ModSpecialCommandName.StartTest)
            {
                dali.WriteToMiriVan(busNo, (CGAddr)device.short_address, MiriVan.BRANELIX_Start_Test);
            }
            else if (name == ModSpecialCommandName.StopTest)
            {
                dali.WriteToMiriVan(busNo, (CGAddr)device.short_address, MiriVan.BRANELIX_Reset);
            }
            else if (name == ModSpecialCommandName.DeleteAddr)
            {
                // Devices with IsCgDevice are written through WriteToCGStandard with a CGAddr, all
                // others through WriteToCDDevice with a CDAddr and an extra trailing 0.
                if (device.IsCgDevice)
                {
                    // In DALI, storing 0xFF as the short address clears the address, which matches
                    // removing the device locally just below.
                    dali.WriteToCGStandard(busNo, (CGAddr)device.short_address, CGStdCmd.StoreDtrAsShortAddr, 0x0FF);
                }
                else
                {
                    dali.WriteToCDDevice(busNo, (CDAddr)device.short_address, CDDevCmd.StoreDtrAsShortAddr, 0x0FF, 0);
                }
                // Runs after the bus write, so if that write throws, the device is not removed.
                device.Remove();
                isCallReadStatus = false;
            }
            else if (name == ModSpecialCommandName.Reset)
            {
                if (device.IsCgDevice)
                {
                    dali.WriteToCGStandard(busNo, (CGAddr)device.short_address, CGStdCmd.Reset, 0x000);
                }
                else
                {
                    dali.WriteToCDDevice(busNo, (CDAddr)device.short_address, CDDevCmd.Reset, 0x000, 0);
                }
                isCallReadStatus = true;
            }
            return isCallReadStatus;
        }
    }
}

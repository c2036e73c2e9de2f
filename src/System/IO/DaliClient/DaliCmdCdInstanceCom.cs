/*
 * Sends instance-level commands to a control-device sensor over the DALI transport. The async
 * method gets the command's address byte, opcode, and answer and repeat flags from
 * DaliCdInstanceComCmd, then splits the 32-bit value into bytes. It preloads up to two of those
 * bytes into DTR1 and DTR0 with separate device writes, builds the address and sends the command
 * carrying the low byte. The synchronous wrapper runs the same path to completion inside
 * AsyncContext.
 */
using System;
using System.Text;
using System.IO.ClientInterface;
using Nito.AsyncEx;
using System.Threading;
using System.Threading.Tasks;
using System.IO.DaliInfo;

namespace System.IO.DaliClient
{
    public class DaliCmdCdInstanceCom : DaliCmdCdInstance
    {
        public DaliCmdCdInstanceCom(IDaliTransport transport)
        : base(transport)
        { }

        public DaliAnswer WriteToCDInsComSensor(byte busNo, CDAddr addr, CDComInsCmd cmd, uint value = 0)
        {
            // AsyncContext.Run blocks the caller until the async send and its DTR writes finish,
            // then returns the same DaliAnswer.
            return AsyncContext.Run(async () => await WriteToCDInsComSensorAsync(busNo, addr, cmd, value));
        }

        public async Task<DaliAnswer> WriteToCDInsComSensorAsync(byte busNo, CDAddr addr, CDComInsCmd cmd, uint value = 0)
        {
            Byte cmdAddr;
            Byte cmdCode;
            bool needAnswer, needRepeat;
            // The values filled in here feed GenerateDaliCdAddress and SendCdCmd below.
            FindCmdDetails(DaliCdInstanceComCmd, (int)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            // Bytes come out in machine order. On little-endian hardware, value 0x00030201 gives
            // 01 02 03 00, so byte 0 rides with the command, byte 1 goes to DTR0, byte 2 goes to
            // DTR1 and byte 3 is never sent.
            Byte[] valueB = BitConverter.GetBytes(value);

            // Only these two commands use a third data byte, and DTR1 is written before DTR0 and
            // before the command itself.
            if(cmd == CDComInsCmd.Set_Alarm ||
                cmd == CDComInsCmd.Set_Alarm_Hystersis)
            {
                await WriteToCDDeviceAsync(busNo, addr, CDDevCmd.SetDtr1, valueB[2], 0);
            }
            // Commands whose enum value is 0 to 8 get the second byte in DTR0; the answers to both
            // DTR writes are discarded.
            if((int)cmd >= 0 && (int)cmd <= 8)
            {
                await WriteToCDDeviceAsync(busNo, addr, CDDevCmd.SetDtr0, valueB[1], 0);
            }

            // cmdAddr from the table is passed by ref so the call can combine it with the target
            // addr before sending.
            GenerateDaliCdAddress(addr, ref cmdAddr);

            // Only the low value byte travels with the opcode; the higher bytes reach the device
            // solely through the DTR writes above.
            return await SendCdCmd(busNo, cmdAddr, valueB[0], cmdCode, needAnswer, needRepeat);
        }

        /// <summary>
        /// Fifteen entries, each keyed by its CDComInsCmd value. The nine Set commands share one
        /// flag pattern, and the six Query commands differ from them in the second, third and
        /// fourth flags.
        /// </summary>
        public static readonly DaliCmdT[] DaliCdInstanceComCmd = {
                    new DaliCmdT((int)CDComInsCmd.Set_Report_Timer, "Control Device:  InsComCmd:  Set Report Timer", 1, 0x50, true, true, false, true, 0x6D, 0x292),
                    new DaliCmdT((int)CDComInsCmd.Set_Alarm_Report_Timer, "Control Device:  InsComCmd:  Set Alarm Report Timer", 1, 0x51, true, true, false, true, 0x6D, 0x293),
                    new DaliCmdT((int)CDComInsCmd.Set_Hystersis, "Control Device:  InsComCmd:  Set Hystersis", 1, 0x52, true, true, false, true, 0x6D, 0x294),
                    new DaliCmdT((int)CDComInsCmd.Set_Deadtime_Timer, "Control Device:  InsComCmd:  Set Deadtime Timer", 1, 0x53, true, true, false, true, 0x6D, 0x295),
                    new DaliCmdT((int)CDComInsCmd.Set_Hystersis_Min, "Control Device:  InsComCmd:  Set Hystersis Min", 1, 0x54, true, true, false, true, 0x6D, 0x296),
                    new DaliCmdT((int)CDComInsCmd.Set_Alarm_Type, "Control Device:  InsComCmd:  Set Alram Type", 1, 0x55, true, true, false, true, 0x6D, 0x297),
                    new DaliCmdT((int)CDComInsCmd.Set_Magnitude, "Control Device:  InsComCmd:  Set Magnitude", 1, 0x56, true, true, false, true, 0x6D, 0x298),
                    new DaliCmdT((int)CDComInsCmd.Set_Alarm, "Control Device:  InsComCmd:  Set Alarm", 1, 0x57, true, true, false, true, 0x6D, 0x299),
                    new DaliCmdT((int)CDComInsCmd.Set_Alarm_Hystersis, "Control Device:  InsComCmd:  Set Alarm Hystersis", 1, 0x58, true, true, false, true, 0x6D, 0x29A),
                    new DaliCmdT((int)CDComInsCmd.Query_Hystersis_Min, "Control Device:  InsComCmd:  Query Hystersis Min", 1, 0x5A, true, false, true, false, 0x6D, 0x29B),
                    new DaliCmdT((int)CDComInsCmd.Query_Deadtime_Timer, "Control Device:  InsComCmd:  Query Deadtime Timer", 1, 0x5B, true, false, true, false, 0x6D, 0x29C),
                    new DaliCmdT((int)CDComInsCmd.Query_Report_Timer, "Control Device:  InsComCmd:  Query Report Timer", 1, 0x5C, true, false, true, false, 0x6D, 0x29D),
                    new DaliCmdT((int)CDComInsCmd.Query_Alarm_Report_Timer, "Control Device:  InsComCmd:  Query Alarm Report Timer", 1, 0x5D, true, false, true, false, 0x6D, 0x29E),
                    new DaliCmdT((int)CDComInsCmd.Query_Hystersis, "Control Device:  InsComCmd:  Query Hystersis", 1, 0x5E, true, false, true, false, 0x6D, 0x29F),
                    new DaliCmdT((int)CDComInsCmd.Query_Mesurement_Variable, "Control Device:  InsComCmd:  Query Mesurement Variable", 1, 0x5F, true, false, true, false, 0x6D, 0x2A0),
        };
    }
}

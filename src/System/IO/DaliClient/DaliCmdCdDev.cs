/*
 * Sends commands to DALI control devices, either blocking or as a task. The command enum selects
 * an entry of the static DaliCdDeviceCmd table, which gives an address byte, a code and two flags.
 * Some commands first load their argument into DTR0, or into DTR1 and DTR2, by calling the same
 * async method recursively, and only then is the main frame sent. Ranges of the enum decide
 * whether the device address is merged into the address byte and which of three byte layouts
 * SendCdCmd receives. These range checks compare enum values, so they rely on CDDevCmd being
 * ordered like the table's descriptions.
 */
using System;
using System.Threading.Tasks;
using System.IO.ClientInterface;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Keeps no instance state: everything it sends is described by DaliCdDeviceCmd, and the
    /// blocking write method ends in the async one.
    /// </summary>
    public class DaliCmdCdDev : DaliCmd
    {
        /// <summary>
        /// Only hands the transport to the base constructor; this class adds no setup of its own.
        /// </summary>
        public DaliCmdCdDev(IDaliTransport transport) : base(transport)
        {
            
        }

        /// <summary>
        /// search the index in the DaliCdDeviceCmd array (equal to required command) and
        /// write the cmd to the device.
        /// </summary>
        public DaliAnswer WriteToCDDevice(byte busNo, CDAddr addr, CDDevCmd cmd, uint value = 0, byte additionalValue = 0)
        {
            // Blocks the caller until the async write finishes. AsyncContext.Run executes the
            // delegate on the current thread with its own single-threaded context and returns the
            // task's result, so the awaits inside neither depend on nor deadlock against the
            // caller's synchronization context. Exceptions from the write surface here directly
            // rather than wrapped in an AggregateException.
            return Nito.AsyncEx.AsyncContext.Run(async () => await WriteToCDDeviceAsync(busNo, addr, cmd, value, additionalValue));
        }

        /// <summary>
        /// Resolves cmd to its table entry, sends any DTR preload frames first and then the main
        /// frame, and returns only the main frame's answer; the preload calls are awaited and their
        /// answers dropped. Depending on the command, value is used as its low byte or its two low
        /// bytes, and additionalValue only by the last three table entries.
        /// </summary>
        public async Task<DaliAnswer> WriteToCDDeviceAsync(byte busNo, CDAddr addr, CDDevCmd cmd, uint value = 0, byte additionalValue = 0)
        {
            byte cmdAddr, cmdCode;
            // Both flags come from the table entry and are forwarded unchanged to SendCdCmd on
            // every path below.
            bool needAnswer, needRepeat;
            // The enum is narrowed to byte as the lookup key, which covers all 128 entries
            // (0–127), and the entry supplies the address, code and both flags.
            FindCmdDetails(DaliCdDeviceCmd, (byte)cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);
            // Splits value into four bytes in machine byte order; on a little-endian machine value
            // 0x0105 gives [0x05, 0x01, 0x00, 0x00]. Only the two low bytes are used below, so
            // bits above 16 have no effect.
            var valueBytes = BitConverter.GetBytes(value);

            // These two commands take their argument from DTR0, so the value is written there
            // first. The preload is awaited before the main frame is built, so on the bus DTR0 is
            // set before the command that reads it.
            if (cmd == CDDevCmd.StoreDtrAsShortAddr || cmd == CDDevCmd.SetOperationMode)
            {
                // The cast keeps only the low 8 bits, e.g. 0x1234 sends 0x34. SetDtr0 is neither
                // of the two commands above nor, in table order, a group command, so the recursion
                // goes only one level deep.
                await WriteToCDDeviceAsync(busNo, addr, CDDevCmd.SetDtr0, (byte) value);
            }
            else if (cmd >= CDDevCmd.AddToGroup0_15 && cmd <= CDDevCmd.RemoveFromGroup16_31)
            {
                // Group commands take a 16-bit value split across two registers: on a
                // little-endian machine value 0x8001 puts 0x01 in DTR1 and 0x80 in DTR2.
                await WriteToCDDeviceAsync(busNo, addr, CDDevCmd.SetDtr1, valueBytes[0]);
                // Awaited after DTR1, so the two preload frames always leave in DTR1, DTR2 order
                // and both ahead of the group command itself.
                await WriteToCDDeviceAsync(busNo, addr, CDDevCmd.SetDtr2, valueBytes[1]);
            }

            // Only the device commands, table entries 0–72 from Identify Device to Query Reset
            // State, get the target address merged into their 0x01 address byte. Every other
            // command keeps its table address as it is, including the DTR writes made by the
            // preloads.
            if (cmd >= CDDevCmd.Identify_Device && cmd <= CDDevCmd.QueryResetState)
            {
                // cmdAddr is overwritten in place, and for these commands the result is carried by
                // the last SendCdCmd call at the end.
                GenerateDaliCdAddress(addr, ref cmdAddr);
            }

            // Special commands, entries 73–124 with address 0xC1, put their table code in the
            // second byte and the value's low byte in the third.
            if (cmd >= CDDevCmd.Terminate && cmd <= CDDevCmd.SetTestFrame)
            {
                // In table order the SetDtr0, SetDtr1 and SetDtr2 entries fall in this range, so
                // this is the path that carries the preload value; e.g. SetDtr1 with value 0x05
                // sends the entry's address and code followed by 0x05.
                return await SendCdCmd(busNo, cmdAddr, cmdCode, valueBytes[0], needAnswer, needRepeat);
            }

            //For some special commands, one more value needs to be set.
            if (cmd >= CDDevCmd.DirectWriteMemory && cmd <= CDDevCmd.DTR2_DTR1)
            {
                cmdCode = additionalValue;  //The function is specified in the commands with value in <value>
                // The table code is not sent here: the second byte is the value's low byte and the
                // third is additionalValue. For example, value 0x10 with additionalValue 0x7F
                // sends the entry's address, then 0x10, then 0x7F, and an omitted additionalValue
                // sends 0. The address stays the entry's own 0xC5, 0xC7 or 0xC9.
                return await SendCdCmd(busNo, cmdAddr, valueBytes[0], additionalValue, needAnswer, needRepeat);
            }

            // Default layout, reached by the device commands: the fixed byte 0xFE sits between the
            // address and the table code, e.g. Query Status sends the addressed byte, then 0xFE,
            // then 0x30. Neither value nor additionalValue is sent, so any argument these commands
            // need must already be in a DTR, as the preloads above arrange for Store Dtr As Short
            // Addr, Set Operation Mode and the four group commands.
            return await SendCdCmd(busNo, cmdAddr, 0xFE, cmdCode, needAnswer,
                needRepeat);
        }

        #region Members to store the commands

        /// <summary>
        /// The table has 128 entries, each with its position as the first argument. Entries 0–72
        /// share address 0x01 with codes equal to their position (0x00–0x48), and entries 73–124
        /// share 0xC1 with codes 0x00–0x33. Entries 125–127 use 0xC5, 0xC7 and 0xC9 with codes
        /// 0x34–0x36, which their send path replaces with value and additionalValue.
        /// </summary>
        public static readonly DaliCmdT[] DaliCdDeviceCmd =
        {
            //CD special commands:
            new DaliCmdT(0, "Control Device:  DevCmd:  Identify Device", 0x01, 0x00, true, false, false, false, 100, 418),
            new DaliCmdT(1, "Control Device:  DevCmd:  Reset PowerCycle Seen", 0x01, 0x01, true, false, false, false, 100, 419),
            new DaliCmdT(2, "Control Device:  DevCmd:  Reserved Function0", 0x01, 0x02, true, false, false, false, 100, 420),
            new DaliCmdT(3, "Control Device:  DevCmd:  Reserved Function1", 0x01, 0x03, true, false, false, false, 100, 421),
            new DaliCmdT(4, "Control Device:  DevCmd:  Reserved Function2", 0x01, 0x04, true, false, false, false, 100, 422),
            new DaliCmdT(5, "Control Device:  DevCmd:  Reserved Function3", 0x01, 0x05, true, false, false, false, 100, 423),
            new DaliCmdT(6, "Control Device:  DevCmd:  Reserved Function4", 0x01, 0x06, true, false, false, false, 100, 424),
            new DaliCmdT(7, "Control Device:  DevCmd:  Reserved Function5", 0x01, 0x07, true, false, false, false, 100, 425),
            new DaliCmdT(8, "Control Device:  DevCmd:  Reserved Function6", 0x01, 0x08, true, false, false, false, 100, 426),
            new DaliCmdT(9, "Control Device:  DevCmd:  Reserved Function7", 0x01, 0x09, true, false, false, false, 100, 427),
            new DaliCmdT(10, "Control Device:  DevCmd:  Reserved Function8", 0x01, 0x0A, true, false, false, false, 100, 428),
            new DaliCmdT(11, "Control Device:  DevCmd:  Reserved Function9", 0x01, 0x0B, true, false, false, false, 100, 429),
            new DaliCmdT(12, "Control Device:  DevCmd:  Reserved Function10", 0x01, 0x0C, true, false, false, false, 100, 430),
            new DaliCmdT(13, "Control Device:  DevCmd:  Reserved Function11", 0x01, 0x0D, true, false, false, false, 100, 431),
            new DaliCmdT(14, "Control Device:  DevCmd:  Reserved Function12", 0x01, 0x0E, true, false, false, false, 100, 432),
            new DaliCmdT(15, "Control Device:  DevCmd:  Reserved Function13", 0x01, 0x0F, true, false, false, false, 100, 433),
            new DaliCmdT(16, "Control Device:  DevCmd:  Reset", 0x01, 0x10, true, false, false, true, 100, 434),
            new DaliCmdT(17, "Control Device:  DevCmd:  Reset Memory Bank", 0x01, 0x11, true, false, false, true, 100, 435),
            new DaliCmdT(18, "Control Device:  DevCmd:  Reserved Function14", 0x01, 0x12, true, false, false, true, 100, 436),
            new DaliCmdT(19, "Control Device:  DevCmd:  Reserved Function15", 0x01, 0x13, true, false, false, true, 100, 437),
            new DaliCmdT(20, "Control Device:  DevCmd:  Store Dtr As Short Addr", 0x01, 0x14, true, true, false, true, 100, 438),
            new DaliCmdT(21, "Control Device:  DevCmd:  Enable Write Memory", 0x01, 0x15, true, false, false, true, 100, 439),
            new DaliCmdT(22, "Control Device:  DevCmd:  Enable Controller", 0x01, 0x16, true, false, false, true, 100, 440),
            new DaliCmdT(23, "Control Device:  DevCmd:  Disable Controller", 0x01, 0x17, true, false, false, true, 100, 441),
            new DaliCmdT(24, "Control Device:  DevCmd:  Set Operation Mode", 0x01, 0x18, true, true, false, true, 100, 442),
            new DaliCmdT(25, "Control Device:  DevCmd:  Add To Group 0_15", 0x01, 0x19, true, true, false, true, 100, 443),
            new DaliCmdT(26, "Control Device:  DevCmd:  Add To Group 16 31", 0x01, 0x1A, true, true, false, true, 100, 444),
            new DaliCmdT(27, "Control Device:  DevCmd:  Remove From Group 0_15", 0x01, 0x1B, true, true, false, true, 100, 445),
            new DaliCmdT(28, "Control Device:  DevCmd:  Remove From Group 16_31", 0x01, 0x1C, true, true, false, true, 100, 446),
            new DaliCmdT(29, "Control Device:  DevCmd:  Start Quiescent Mode", 0x01, 0x1D, true, false, false, true, 100, 447),
            new DaliCmdT(30, "Control Device:  DevCmd:  Stop Quiescent Mode", 0x01, 0x1E, true, false, false, true, 100, 448),
            new DaliCmdT(31, "Control Device:  DevCmd:  Enable PowerCycle Notify", 0x01, 0x1F, true, false, false, true, 100, 449),
            new DaliCmdT(32, "Control Device:  DevCmd:  Disable PowerCycle Notify", 0x01, 0x20, true, false, false,
                true, 100, 450),
            new DaliCmdT(33, "Control Device:  DevCmd:  Save Persistent Variables", 0x01, 0x21, true, false, false,
                true, 100, 451),
            new DaliCmdT(34, "Control Device:  DevCmd:  Reserved Function16", 0x01, 0x22, true, false, false, false, 100, 452),
            new DaliCmdT(35, "Control Device:  DevCmd:  Reserved Function17", 0x01, 0x23, true, false, false, false, 100, 453),
            new DaliCmdT(36, "Control Device:  DevCmd:  Reserved Function18", 0x01, 0x24, true, false, false, false, 100, 454),
            new DaliCmdT(37, "Control Device:  DevCmd:  Reserved Function19", 0x01, 0x25, true, false, false, false, 100, 455),
            new DaliCmdT(38, "Control Device:  DevCmd:  Reserved Function20", 0x01, 0x26, true, false, false, false, 100, 456),
            new DaliCmdT(39, "Control Device:  DevCmd:  Reserved Function21", 0x01, 0x27, true, false, false, false, 100, 457),
            new DaliCmdT(40, "Control Device:  DevCmd:  Reserved Function22", 0x01, 0x28, true, false, false, false, 100, 458),
            new DaliCmdT(41, "Control Device:  DevCmd:  Reserved Function23", 0x01, 0x29, true, false, false, false, 100, 459),
            new DaliCmdT(42, "Control Device:  DevCmd:  Reserved Function24", 0x01, 0x2A, true, false, false, false, 100, 460),
            new DaliCmdT(43, "Control Device:  DevCmd:  Reserved Function25", 0x01, 0x2B, true, false, false, false, 100, 461),
            new DaliCmdT(44, "Control Device:  DevCmd:  Reserved Function26", 0x01, 0x2C, true, false, false, false, 100, 462),
            new DaliCmdT(45, "Control Device:  DevCmd:  Reserved Function27", 0x01, 0x2D, true, false, false, false, 100, 463),
            new DaliCmdT(46, "Control Device:  DevCmd:  Reserved Function28", 0x01, 0x2E, true, false, false, false, 100, 464),
            new DaliCmdT(47, "Control Device:  DevCmd:  Reserved Function29", 0x01, 0x2F, true, false, false, false, 100, 465),
            new DaliCmdT(48, "Control Device:  DevCmd:  Query Status", 0x01, 0x30, true, false, true, false, 100, 466),
            new DaliCmdT(49, "Control Device:  DevCmd:  Query Controller Error", 0x01, 0x31, true, false, true, false, 100, 467),
            new DaliCmdT(50, "Control Device:  DevCmd:  Query Input Device Error", 0x01, 0x32, true, false, true, false, 100, 468),
            new DaliCmdT(51, "Control Device:  DevCmd:  Query Miss Short Address", 0x01, 0x33, true, false, true, false, 100, 469),
            new DaliCmdT(52, "Control Device:  DevCmd:  Query Version Number", 0x01, 0x34, true, false, true, false, 100, 470),
            new DaliCmdT(53, "Control Device:  DevCmd:  Query Number Of Instances", 0x01, 0x35, true, false, true,
                false, 100, 471),
            new DaliCmdT(54, "Control Device:  DevCmd:  Query Content DTR0", 0x01, 0x36, true, false, true, false, 100, 472),
            new DaliCmdT(55, "Control Device:  DevCmd:  Query Content DTR1", 0x01, 0x37, true, false, true, false, 100, 473),
            new DaliCmdT(56, "Control Device:  DevCmd:  Query Content DTR2", 0x01, 0x38, true, false, true, false, 100, 474),
            new DaliCmdT(57, "Control Device:  DevCmd:  Query Random AddrH", 0x01, 0x39, true, false, true, false, 100, 475),
            new DaliCmdT(58, "Control Device:  DevCmd:  Query Random AddrM", 0x01, 0x3A, true, false, true, false, 100, 476),
            new DaliCmdT(59, "Control Device:  DevCmd:  Query Random AddrL", 0x01, 0x3B, true, false, true, false, 100, 477),
            new DaliCmdT(60, "Control Device:  DevCmd:  Read Memory Location", 0x01, 0x3C, true, false, true, false, 100, 478),
            new DaliCmdT(61, "Control Device:  DevCmd:  Query Controller Enable", 0x01, 0x3D, true, false, true, false, 100, 479),
            new DaliCmdT(62, "Control Device:  DevCmd:  Query Operation Mode", 0x01, 0x3E, true, false, true, false, 100, 480),
            new DaliCmdT(63, "Control Device:  DevCmd:  Query Manu Specail Mode", 0x01, 0x3F, true, false, true,
                false, 100, 481),
            new DaliCmdT(64, "Control Device:  DevCmd:  Query Quiescent Mode", 0x01, 0x40, true, false, true, false, 100, 482),
            new DaliCmdT(65, "Control Device:  DevCmd:  Query Group 0_7", 0x01, 0x41, true, false, true, false, 100, 483),
            new DaliCmdT(66, "Control Device:  DevCmd:  Query Group 8_15", 0x01, 0x42, true, false, true, false, 100, 484),
            new DaliCmdT(67, "Control Device:  DevCmd:  Query Group 16_23", 0x01, 0x43, true, false, true, false, 100, 485),
            new DaliCmdT(68, "Control Device:  DevCmd:  Query Group_24_31", 0x01, 0x44, true, false, true, false, 100, 486),
            new DaliCmdT(69, "Control Device:  DevCmd:  Query Power Cycle Notify", 0x01, 0x45, true, false, true,
                false, 100, 487),
            new DaliCmdT(70, "Control Device:  DevCmd:  Query Device Capability", 0x01, 0x46, true, false, true, false, 100, 488),
            new DaliCmdT(71, "Control Device:  DevCmd:  Query Extended VerNum", 0x01, 0x47, true, false, true, false, 100, 489),
            new DaliCmdT(72, "Control Device:  DevCmd:  Query Reset State", 0x01, 0x48, true, false, true, false, 100, 490),
            //Compare, withdraw, terminate, initialize and randomise commands
            //Special command standard commands
            new DaliCmdT(73, "Control Device:  DevCmd:  Terminate", 0xC1, 0x00, false, false, false, true, 100, 491),
            new DaliCmdT(74, "Control Device:  DevCmd:  Initialize", 0xC1, 0x01, false, true, false, true, 100, 492),
            new DaliCmdT(75, "Control Device:  DevCmd:  Randomize", 0xC1, 0x02, false, false, false, true, 100, 493),
            new DaliCmdT(76, "Control Device:  DevCmd:  Compare", 0xC1, 0x03, false, false, true, false, 100, 494),
            new DaliCmdT(77, "Control Device:  DevCmd:  Withdraw", 0xC1, 0x04, false, false, false, false, 100, 495),
            new DaliCmdT(78, "Control Device:  DevCmd:  Set SearchAddressH", 0xC1, 0x05, false, true, false, false, 100, 496),
            new DaliCmdT(79, "Control Device:  DevCmd:  Set SearchAddressM", 0xC1, 0x06, false, true, false, false, 100, 497),
            new DaliCmdT(80, "Control Device:  DevCmd:  Set SearchAddressL", 0xC1, 0x07, false, true, false, false, 100, 498),
            new DaliCmdT(81, "Control Device:  DevCmd:  Program Short Address", 0xC1, 0x08, false, true, false, false, 100, 499),
            new DaliCmdT(82, "Control Device:  DevCmd:  Verify Short Address", 0xC1, 0x09, false, false, true, false, 100, 500),
            new DaliCmdT(83, "Control Device:  DevCmd:  Query Short Address", 0xC1, 0x0A, false, false, true, false, 100, 501),
            new DaliCmdT(84, "Control Device:  DevCmd:  Reserved Function30", 0xC1, 0x0B, false, false, false, false, 100, 502),
            new DaliCmdT(85, "Control Device:  DevCmd:  Reserved Function31", 0xC1, 0x0C, false, false, false, false, 100, 503),
            new DaliCmdT(86, "Control Device:  DevCmd:  Reserved Function32", 0xC1, 0x0D, false, false, false, false, 100, 504),
            new DaliCmdT(87, "Control Device:  DevCmd:  Reserved Function33", 0xC1, 0x0E, false, false, false, false, 100, 505),
            new DaliCmdT(88, "Control Device:  DevCmd:  Reserved Function34", 0xC1, 0x0F, false, false, false, false, 100, 506),
            new DaliCmdT(89, "Control Device:  DevCmd:  Reserved Function35", 0xC1, 0x10, false, false, false, false, 100, 507),
            new DaliCmdT(90, "Control Device:  DevCmd:  Reserved Function36", 0xC1, 0x11, false, false, false, false, 100, 508),
            new DaliCmdT(91, "Control Device:  DevCmd:  Reserved Function37", 0xC1, 0x12, false, false, false, false, 100, 509),
            new DaliCmdT(92, "Control Device:  DevCmd:  Reserved Function38", 0xC1, 0x13, false, false, false, false, 100, 510),
            new DaliCmdT(93, "Control Device:  DevCmd:  Reserved Function39", 0xC1, 0x14, false, false, false, false, 100, 511),
            new DaliCmdT(94, "Control Device:  DevCmd:  Reserved Function40", 0xC1, 0x15, false, false, false, false, 100, 512),
            new DaliCmdT(95, "Control Device:  DevCmd:  Reserved Function41", 0xC1, 0x16, false, false, false, false, 100, 513),
            new DaliCmdT(96, "Control Device:  DevCmd:  Reserved Function42", 0xC1, 0x17, false, false, false, false, 100, 514),
            new DaliCmdT(97, "Control Device:  DevCmd:  Reserved Function43", 0xC1, 0x18, false, false, false, false, 100, 515),
            new DaliCmdT(98, "Control Device:  DevCmd:  Reserved Function44", 0xC1, 0x19, false, false, false, false, 100, 516),
            new DaliCmdT(99, "Control Device:  DevCmd:  Reserved Function45", 0xC1, 0x1A, false, false, false, false, 100, 517),
            new DaliCmdT(100, "Control Device:  DevCmd:  Reserved Function46", 0xC1, 0x1B, false, false, false, false, 100, 518),
            new DaliCmdT(101, "Control Device:  DevCmd:  Reserved Function47", 0xC1, 0x1C, false, false, false, false, 100, 519),
            new DaliCmdT(102, "Control Device:  DevCmd:  Reserved Function48", 0xC1, 0x1D, false, false, false, false, 100, 520),
            new DaliCmdT(103, "Control Device:  DevCmd:  Reserved Function49", 0xC1, 0x1E, false, false, false, false, 100, 521),
            new DaliCmdT(104, "Control Device:  DevCmd:  Reserved Function50", 0xC1, 0x1F, false, false, false, false, 100, 522),
            new DaliCmdT(105, "Control Device:  DevCmd:  Write Memory Location", 0xC1, 0x20, false, true, false, false, 100, 523),
            new DaliCmdT(106, "Control Device:  DevCmd:  Write Memory Location NoReply", 0xC1, 0x21, false, true, false,
                false, 100, 524),
            new DaliCmdT(107, "Control Device:  DevCmd:  Reserved Function51", 0xC1, 0x22, false, false, false, false, 100, 525),
            new DaliCmdT(108, "Control Device:  DevCmd:  Reserved Function52", 0xC1, 0x23, false, false, false, false, 100, 526),
            new DaliCmdT(109, "Control Device:  DevCmd:  Reserved Function53", 0xC1, 0x24, false, false, false, false, 100, 527),
            new DaliCmdT(110, "Control Device:  DevCmd:  Reserved Function54", 0xC1, 0x25, false, false, false, false, 100, 528),
            new DaliCmdT(111, "Control Device:  DevCmd:  Reserved Function55", 0xC1, 0x26, false, false, false, false, 100, 529),
            new DaliCmdT(112, "Control Device:  DevCmd:  Reserved Function56", 0xC1, 0x27, false, false, false, false, 100, 530),
            new DaliCmdT(113, "Control Device:  DevCmd:  Reserved Function57", 0xC1, 0x28, false, false, false, false, 100, 531),
            new DaliCmdT(114, "Control Device:  DevCmd:  Reserved Function58", 0xC1, 0x29, false, false, false, false, 100, 532),
            new DaliCmdT(115, "Control Device:  DevCmd:  Reserved Function59", 0xC1, 0x2A, false, false, false, false, 100, 533),
            new DaliCmdT(116, "Control Device:  DevCmd:  Reserved Function60", 0xC1, 0x2B, false, false, false, false, 100, 534),
            new DaliCmdT(117, "Control Device:  DevCmd:  Reserved Function61", 0xC1, 0x2C, false, false, false, false, 100, 535),
            new DaliCmdT(118, "Control Device:  DevCmd:  Reserved Function62", 0xC1, 0x2D, false, false, false, false, 100, 536),
            new DaliCmdT(119, "Control Device:  DevCmd:  Reserved Function63", 0xC1, 0x2E, false, false, false, false, 100, 537),
            new DaliCmdT(120, "Control Device:  DevCmd:  Reserved Function64", 0xC1, 0x2F, false, false, false, false, 100, 538),
            new DaliCmdT(121, "Control Device:  DevCmd:  Set DTR0", 0xC1, 0x30, false, true, false, false, 100, 539),
            new DaliCmdT(122, "Control Device:  DevCmd:  Set DTR1", 0xC1, 0x31, false, true, false, false, 100, 540),
            new DaliCmdT(123, "Control Device:  DevCmd:  Set DTR2", 0xC1, 0x32, false, true, false, false, 100, 541),
            new DaliCmdT(124, "Control Device:  DevCmd:  Set Test Frame", 0xC1, 0x33, false, true, false, false, 100, 542),
            new DaliCmdT(125, "Control Device:  DevCmd:  Direct Write Memory", 0xC5, 0x34, false, true, false, false, 100, 3052),
            new DaliCmdT(126, "Control Device:  DevCmd:  DTR1: DTR0", 0xC7, 0x35, false, true, false, false, 100, 3053),
            new DaliCmdT(127, "Control Device:  DevCmd:  DTR2: DTR1", 0xC9, 0x36, false, true, false, false, 100, 3054)
        };

        #endregion
    }
}

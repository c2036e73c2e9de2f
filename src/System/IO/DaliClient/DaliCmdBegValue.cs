/*
 * Writes a BEG value to control gear in a single call. The value type picks an entry of the static
 * DaliBegValueCmd table, and FindCmdDetails turns that entry into an address byte, a command code
 * and two flags. GenerateDaliCgAddress then merges the target address into the address byte, and
 * SendBegValue puts the frame on the given bus with up to three data bytes. The class has no
 * fields of its own, and the table is static, so every instance reads the same one. The table's 48
 * entries have first and fourth arguments both equal to their position, 0 to 47, and an address
 * argument of 0.
 */
using System.IO.ClientInterface;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Generic commands for BEG Value
    /// used to exchange further information between
    /// to EG devices
    /// </summary>
    public class DaliCmdBegValue : DaliCmd
    {
        /// <summary>
        /// Adds nothing to the base constructor: the transport is handed on unchanged, and no setup
        /// of this class's own happens here.
        /// </summary>
        public DaliCmdBegValue(IDaliTransport transport) : base(transport)
        {
        }

        /// <summary>
        /// search the index in the DaliBegValueCmd array (equal to required mode) and
        /// write the mode to the device.
        /// </summary>
        public void WriteToBEGValue(byte busNo, CGAddr addr, BEGValueType valueType, byte value0, byte value1 = 0,
            byte value2 = 0, bool forCd = true)
        {
            // Out variables that FindCmdDetails fills from the table entry selected by the value
            // type.
            byte cmdAddr, cmdCode;
            bool needAnswer, needRepeat;
            // The enum is cast to int as the lookup key into DaliBegValueCmd; a value type whose
            // integer is 3 selects the entry described as Parameter 0, whose code is also 3.
            FindCmdDetails(DaliBegValueCmd, (int)valueType, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);
            // The table's address byte, 0 in every entry here, is passed by ref so
            // GenerateDaliCgAddress can merge the control-gear address into it; the forCd
            // adjustment below then works on that merged byte.
            GenerateDaliCgAddress(addr, ref cmdAddr);
            // Bit 0 is set only when the write is not meant for control devices; e.g. a built
            // address byte of 0x20 becomes 0x21, while one that is already odd stays the same.
            if (!forCd)
                cmdAddr |= 1;

            // The three value bytes go out in the order given, and value1 and value2 default to 0,
            // so a one-byte value needs only value0; the entry's needRepeat flag is forwarded
            // unchanged.
            SendBegValue(busNo, cmdAddr, cmdCode, value0, value1, value2, needRepeat);
        }

        #region Members to store the commands

        /// <summary>
        /// generic commands for BEG Values
        /// used to exchange further information between
        /// to EG devices
        /// </summary>
        public static readonly DaliCmdT[] DaliBegValueCmd =
        {
            new DaliCmdT(0, "BEG Value:  LUX Sensor", 0, 0, true, true, false, false, 21, 372),
            new DaliCmdT(1, "BEG Value:  Temperature Sensor", 0, 1, true, true, false, false, 21, 373),
            new DaliCmdT(2, "BEG Value:  RGB", 0, 2, true, true, false, false, 21, 374),
            new DaliCmdT(3, "BEG Value:  Parameter 0", 0, 3, true, true, false, true, 21, 375),
            new DaliCmdT(4, "BEG Value:  Parameter 1", 0, 4, true, true, false, true, 21, 376),
            new DaliCmdT(5, "BEG Value:  Parameter 2", 0, 5, true, true, false, true, 21, 377),
            new DaliCmdT(6, "BEG Value:  Parameter 3", 0, 6, true, true, false, true, 21, 378),
            new DaliCmdT(7, "BEG Value:  Parameter 4", 0, 7, true, true, false, true, 21, 379),
            new DaliCmdT(8, "BEG Value:  Parameter 5", 0, 8, true, true, false, true, 21, 380),
            new DaliCmdT(9, "BEG Value:  Parameter 6", 0, 9, true, true, false, true, 21, 381),
            new DaliCmdT(10, "BEG Value:  Parameter 7", 0, 10, true, true, false, true, 21, 382),
            new DaliCmdT(11, "BEG Value:  Parameter 8", 0, 11, true, true, false, true, 21, 383),
            new DaliCmdT(12, "BEG Value:  Parameter 9", 0, 12, true, true, false, true, 21, 384),
            new DaliCmdT(13, "BEG Value:  Parameter 10", 0, 13, true, true, false, true, 21, 385),
            new DaliCmdT(14, "BEG Value:  Parameter 11", 0, 14, true, true, false, true, 21, 386),
            new DaliCmdT(15, "BEG Value:  Parameter 12", 0, 15, true, true, false, true, 21, 387),
            new DaliCmdT(16, "BEG Value:  Parameter 13", 0, 16, true, true, false, true, 21, 388),
            new DaliCmdT(17, "BEG Value:  Parameter 14", 0, 17, true, true, false, true, 21, 389),
            new DaliCmdT(18, "BEG Value:  Parameter 15", 0, 18, true, true, false, true, 21, 390),
            new DaliCmdT(19, "BEG Value:  Parameter 16", 0, 19, true, true, false, true, 21, 391),
            new DaliCmdT(20, "BEG Value:  Parameter 17", 0, 20, true, true, false, true, 21, 392),
            new DaliCmdT(21, "BEG Value:  Parameter 18", 0, 21, true, true, false, true, 21, 393),
            new DaliCmdT(22, "BEG Value:  Parameter 19", 0, 22, true, true, false, true, 21, 394),
            new DaliCmdT(23, "BEG Value:  Parameter 20", 0, 23, true, true, false, true, 21, 395),
            new DaliCmdT(24, "BEG Value:  Parameter 21", 0, 24, true, true, false, true, 21, 396),
            new DaliCmdT(25, "BEG Value:  Parameter 22", 0, 25, true, true, false, true, 21, 397),
            new DaliCmdT(26, "BEG Value:  Parameter 23", 0, 26, true, true, false, true, 21, 398),
            new DaliCmdT(27, "BEG Value:  Parameter 24", 0, 27, true, true, false, true, 21, 399),
            new DaliCmdT(28, "BEG Value:  Parameter 25", 0, 28, true, true, false, true, 21, 400),
            new DaliCmdT(29, "BEG Value:  Parameter 26", 0, 29, true, true, false, true, 21, 401),
            new DaliCmdT(30, "BEG Value:  Parameter 27", 0, 30, true, true, false, true, 21, 402),
            new DaliCmdT(31, "BEG Value:  Parameter 28", 0, 31, true, true, false, true, 21, 403),
            new DaliCmdT(32, "BEG Value:  Parameter 29", 0, 32, true, true, false, true, 21, 404),
            new DaliCmdT(33, "BEG Value:  Parameter 30", 0, 33, true, true, false, true, 21, 405),
            new DaliCmdT(34, "BEG Value:  Parameter 31", 0, 34, true, true, false, true, 21, 406),
            new DaliCmdT(35, "BEG Value:  Parameter 32", 0, 35, true, true, false, true, 21, 407),
            new DaliCmdT(36, "BEG Value:  Parameter 33", 0, 36, true, true, false, true, 21, 408),
            new DaliCmdT(37, "BEG Value:  Parameter 34", 0, 37, true, true, false, true, 21, 409),
            new DaliCmdT(38, "BEG Value:  Parameter 35", 0, 38, true, true, false, true, 21, 410),
            new DaliCmdT(39, "BEG Value:  Parameter 36", 0, 39, true, true, false, true, 21, 411),
            new DaliCmdT(40, "BEG Value:  Parameter 37", 0, 40, true, true, false, true, 21, 412),
            new DaliCmdT(41, "BEG Value:  Parameter 38", 0, 41, true, true, false, true, 21, 413),
            new DaliCmdT(42, "BEG Value:  Parameter 39", 0, 42, true, true, false, true, 21, 414),
            new DaliCmdT(43, "BEG Value:  Parameter 40", 0, 43, true, true, false, true, 21, 415),
            new DaliCmdT(44, "BEG Value:  Time", 0, 44, true, true, false, false, 21, 416),
            new DaliCmdT(45, "BEG Value:  Date", 0, 45, true, true, false, false, 21, 417),
            new DaliCmdT(46, "BEG Value:  Start Test", 0, 46, true, true, false, true, 21, 418),
            new DaliCmdT(47, "BEG Value:  Trigger", 0, 47, true, true, false, false, 21, 419)
        };

        #endregion
    }
}

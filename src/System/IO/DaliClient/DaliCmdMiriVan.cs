/*
 * Turns a MiriVan enum value into a command on a chosen DALI bus. WriteToMiriVanAsync passes the
 * static DaliMiriVan table and the value cast to int to the base class's FindCmdDetails, which
 * returns the table's address byte, command code, address flag and answer flag. The address byte
 * is then merged with the caller's group address, optionally has bit 0 cleared, and goes with the
 * rest to SendMiriVan. WriteToMiriVan runs the same path for callers that cannot await. Apart from
 * the read-only table, the class keeps no state of its own.
 */
using System.Threading.Tasks;
using Nito.AsyncEx;
using System.IO.ClientInterface;

namespace System.IO.DaliClient
{
    /// <summary>
    /// Sends the vendor's BEG commands, looked up in DaliMiriVan, over the given transport.
    /// </summary>
    public class DaliCmdMiriVan : DaliCmd
    {
        /// <summary>
        /// The transport goes straight to the DaliCmd base. This class adds no fields, so every
        /// send made through it uses that one transport.
        /// </summary>
        public DaliCmdMiriVan(IDaliTransport transport) : base(transport)
        { }

        /// <summary>
        /// Blocking form of WriteToMiriVanAsync. AsyncContext.Run waits for the task on a context of
        /// its own, so the calling thread is held until the answer arrives.
        /// </summary>
        public DaliAnswer WriteToMiriVan(byte busNo, CGAddr addr, MiriVan cmd, bool forCd = true)
        {
            // The lambda awaits the very Task the async form returns, so both forms send the same
            // bytes for the same arguments and differ only in how the caller waits.
            return AsyncContext.Run(async () => await WriteToMiriVanAsync(busNo, addr, cmd, forCd));
        }

        /// <summary>
        /// write a poll "BEG Cmd" to the DALI bus
        /// </summary>
        public Task<DaliAnswer> WriteToMiriVanAsync(byte busNo, CGAddr addr, MiriVan cmd, bool forCd = true)
        {
            // The enum value is cast to int and looked up in DaliMiriVan. Every entry's number and
            // command code equal its position in the array (0 to 103), so a cast value of 31
            // yields code 0x1F. An int outside 0 to 103 has no entry at all. Every entry gives
            // address byte 0x01 and a true address flag; the answer flag is true only for the
            // entries named Query.
            FindCmdDetails(DaliMiriVan, (int)cmd, out var addr2, out var cmd2, out var needAddr, out var needAnswer);
            // addr2 enters holding the table's address byte, 0x01 for every entry. It is passed by
            // ref so the group address in addr can be worked into it, and whatever byte comes back
            // is the one the bus command carries.
            GenerateDaliCgAddress(addr, ref addr2);
            // forCd defaults to true, and then the byte from the address step is sent unchanged;
            // only an explicit false reaches the mask below.
            if (!forCd)
            {
                // Clearing bit 0 keeps the other seven bits: 0x45 becomes 0x44, while 0x44 stays
                // 0x44. It runs after the address step, so it acts on the final byte rather than
                // on the table's 0x01.
                addr2 &= 0xfe; // dali not cd
            }
            // Only four table fields reach the send: address byte, code, address flag and answer
            // flag. DaliNeedValue and DaliNeedRepeat are not among the out values. The method is
            // not async and returns SendMiriVan's Task directly, so an exception thrown by the
            // lookup or the address step reaches the caller at once instead of being stored in a
            // Task.
            return SendMiriVan(busNo, addr2, cmd2, needAddr, needAnswer);
        }

        /// <summary>
        /// Holds one entry per command, 104 in all, in DaliCmdT's constructor order: number, name,
        /// address byte, code, address, value, answer and repeat flags, type, filter index. In
        /// every entry, number and code both equal the position, the address byte is 0x01, the
        /// address flag is true, the value and repeat flags are false, and the type is 20. The
        /// answer flag is true only for entries 29 to 72 and 95 to 101. The filter index is 277
        /// plus the position up to entry 94 (371), then 2000 plus (position minus 95) from entry 95
        /// (2000) to 103 (2008).
        /// </summary>
        public static readonly DaliCmdT[] DaliMiriVan = {
            new DaliCmdT( 0, "BEG Cmd:  Motion", 0x01, 0x00, true, false, false, false, 20, 277 ),
            new DaliCmdT( 1, "BEG Cmd:  Start Test", 0x01, 0x01, true, false, false, false, 20, 278 ),
            new DaliCmdT( 2, "BEG Cmd:  Configure Start", 0x01, 0x02, true, false, false, false, 20, 279 ),
            new DaliCmdT( 3, "BEG Cmd:  Configure Stop", 0x01, 0x03, true, false, false, false, 20, 280 ),
            new DaliCmdT( 4, "BEG Cmd:  Off", 0x01, 0x04, true, false, false, false, 20, 281),
            new DaliCmdT( 5, "BEG Cmd:  Up", 0x01, 0x05, true, false, false, false, 20, 282),
            new DaliCmdT( 6, "BEG Cmd:  Down", 0x01, 0x06, true, false, false, false, 20, 283),
            new DaliCmdT( 7, "BEG Cmd:  Step Up", 0x01, 0x07, true, false, false, false, 20, 284),
            new DaliCmdT( 8, "BEG Cmd:  Step Down", 0x01, 0x08, true, false, false, false, 20, 285),
            new DaliCmdT( 9, "BEG Cmd:  Recall Max Level", 0x01, 0x09, true, false, false, false, 20, 286),
            new DaliCmdT( 10, "BEG Cmd:  Recall Min Level", 0x01, 0x0A, true, false, false, false, 20, 287),
            new DaliCmdT( 11, "BEG Cmd:  Step Down And Off", 0x01, 0x0B, true, false, false, false, 20, 288),
            new DaliCmdT( 12, "BEG Cmd:  On And Step Up", 0x01, 0x0C, true, false, false, false, 20, 289),
            new DaliCmdT( 13, "BEG Cmd:  GoTo Scene0", 0x01, 0x0D, true, false, false, false, 20, 290),
            new DaliCmdT( 14, "BEG Cmd:  GoTo Scene1", 0x01, 0x0E, true, false, false, false, 20, 291),
            new DaliCmdT( 15, "BEG Cmd:  GoTo Scene2", 0x01, 0x0F, true, false, false, false, 20, 292),
            new DaliCmdT( 16, "BEG Cmd:  GoTo Scene3", 0x01, 0x10, true, false, false, false, 20, 293),
            new DaliCmdT( 17, "BEG Cmd:  GoTo Scene4", 0x01, 0x11, true, false, false, false, 20, 294),
            new DaliCmdT( 18, "BEG Cmd:  GoTo Scene5", 0x01, 0x12, true, false, false, false, 20, 295),
            new DaliCmdT( 19, "BEG Cmd:  GoTo Scene6", 0x01, 0x13, true, false, false, false, 20, 296),
            new DaliCmdT( 20, "BEG Cmd:  GoTo Scene7", 0x01, 0x14, true, false, false, false, 20, 297),
            new DaliCmdT( 21, "BEG Cmd:  GoTo Scene8", 0x01, 0x15, true, false, false, false, 20, 298),
            new DaliCmdT( 22, "BEG Cmd:  GoTo Scene9", 0x01, 0x16, true, false, false, false, 20, 299),
            new DaliCmdT( 23, "BEG Cmd:  GoTo Scene10", 0x01, 0x17, true, false, false, false, 20, 300),
            new DaliCmdT( 24, "BEG Cmd:  GoTo Scene11", 0x01, 0x18, true, false, false, false, 20, 301),
            new DaliCmdT( 25, "BEG Cmd:  GoTo Scene12", 0x01, 0x19, true, false, false, false, 20, 302),
            new DaliCmdT( 26, "BEG Cmd:  GoTo Scene13", 0x01, 0x1A, true, false, false, false, 20, 303),
            new DaliCmdT( 27, "BEG Cmd:  GoTo Scene14", 0x01, 0x1B, true, false, false, false, 20, 304),
            new DaliCmdT( 28, "BEG Cmd:  GoTo Scene15", 0x01, 0x1C, true, false, false, false, 20, 305),

            new DaliCmdT( 29, "BEG Cmd:  Query LUX Sensor", 0x01, 0x1d, true, false, true, false, 20, 306),
            new DaliCmdT( 30, "BEG Cmd:  Query Temperature Sensor", 0x01, 0x1e, true, false, true, false, 20, 307),
            new DaliCmdT( 31, "BEG Cmd:  Query RGB", 0x01, 0x1f, true, false, true, false, 20, 308),
            new DaliCmdT( 32, "BEG Cmd:  Query Parameter 0", 0x01, 0x20, true, false, true, false, 20, 309),
            new DaliCmdT( 33, "BEG Cmd:  Query Parameter 1", 0x01, 0x21, true, false, true, false, 20, 310),
            new DaliCmdT( 34, "BEG Cmd:  Query Parameter 2", 0x01, 0x22, true, false, true, false, 20, 311),
            new DaliCmdT( 35, "BEG Cmd:  Query Parameter 3", 0x01, 0x23, true, false, true, false, 20, 312),
            new DaliCmdT( 36, "BEG Cmd:  Query Parameter 4", 0x01, 0x24, true, false, true, false, 20, 313),
            new DaliCmdT( 37, "BEG Cmd:  Query Parameter 5", 0x01, 0x25, true, false, true, false, 20, 314),
            new DaliCmdT( 38, "BEG Cmd:  Query Parameter 6", 0x01, 0x26, true, false, true, false, 20, 315),
            new DaliCmdT( 39, "BEG Cmd:  Query Parameter 7", 0x01, 0x27, true, false, true, false, 20, 316),
            new DaliCmdT( 40, "BEG Cmd:  Query Parameter 8", 0x01, 0x28, true, false, true, false, 20, 317),
            new DaliCmdT( 41, "BEG Cmd:  Query Parameter 9", 0x01, 0x29, true, false, true, false, 20, 318),
            new DaliCmdT( 42, "BEG Cmd:  Query Parameter 10", 0x01, 0x2A, true, false, true, false, 20, 319),
            new DaliCmdT( 43, "BEG Cmd:  Query Parameter 11", 0x01, 0x2B, true, false, true, false, 20, 320),
            new DaliCmdT( 44, "BEG Cmd:  Query Parameter 12", 0x01, 0x2C, true, false, true, false, 20, 321),
            new DaliCmdT( 45, "BEG Cmd:  Query Parameter 13", 0x01, 0x2D, true, false, true, false, 20, 322),
            new DaliCmdT( 46, "BEG Cmd:  Query Parameter 14", 0x01, 0x2E, true, false, true, false, 20, 323),
            new DaliCmdT( 47, "BEG Cmd:  Query Parameter 15", 0x01, 0x2F, true, false, true, false, 20, 324),
            new DaliCmdT( 48, "BEG Cmd:  Query Parameter 16", 0x01, 0x30, true, false, true, false, 20, 325),
            new DaliCmdT( 49, "BEG Cmd:  Query Parameter 17", 0x01, 0x31, true, false, true, false, 20, 326),
            new DaliCmdT( 50, "BEG Cmd:  Query Parameter 18", 0x01, 0x32, true, false, true, false, 20, 327),
            new DaliCmdT( 51, "BEG Cmd:  Query Parameter 19", 0x01, 0x33, true, false, true, false, 20, 328),
            new DaliCmdT( 52, "BEG Cmd:  Query Parameter 20", 0x01, 0x34, true, false, true, false, 20, 329),
            new DaliCmdT( 53, "BEG Cmd:  Query Parameter 21", 0x01, 0x35, true, false, true, false, 20, 330),
            new DaliCmdT( 54, "BEG Cmd:  Query Parameter 22", 0x01, 0x36, true, false, true, false, 20, 331),
            new DaliCmdT( 55, "BEG Cmd:  Query Parameter 23", 0x01, 0x37, true, false, true, false, 20, 332),
            new DaliCmdT( 56, "BEG Cmd:  Query Parameter 24", 0x01, 0x38, true, false, true, false, 20, 333),
            new DaliCmdT( 57, "BEG Cmd:  Query Parameter 25", 0x01, 0x39, true, false, true, false, 20, 334),
            new DaliCmdT( 58, "BEG Cmd:  Query Parameter 26", 0x01, 0x3a, true, false, true, false, 20, 335),
            new DaliCmdT( 59, "BEG Cmd:  Query Parameter 27", 0x01, 0x3b, true, false, true, false, 20, 336),
            new DaliCmdT( 60, "BEG Cmd:  Query Parameter 28", 0x01, 0x3c, true, false, true, false, 20, 337),
            new DaliCmdT( 61, "BEG Cmd:  Query Parameter 29", 0x01, 0x3d, true, false, true, false, 20, 338),
            new DaliCmdT( 62, "BEG Cmd:  Query Parameter 30", 0x01, 0x3e, true, false, true, false, 20, 339),
            new DaliCmdT( 63, "BEG Cmd:  Query Parameter 31", 0x01, 0x3f, true, false, true, false, 20, 340),
            new DaliCmdT( 64, "BEG Cmd:  Query Parameter 32", 0x01, 0x40, true, false, true, false, 20, 341),
            new DaliCmdT( 65, "BEG Cmd:  Query Parameter 33", 0x01, 0x41, true, false, true, false, 20, 342),
            new DaliCmdT( 66, "BEG Cmd:  Query Parameter 34", 0x01, 0x42, true, false, true, false, 20, 343),
            new DaliCmdT( 67, "BEG Cmd:  Query Parameter 35", 0x01, 0x43, true, false, true, false, 20, 344),
            new DaliCmdT( 68, "BEG Cmd:  Query Parameter 36", 0x01, 0x44, true, false, true, false, 20, 345),
            new DaliCmdT( 69, "BEG Cmd:  Query Parameter 37", 0x01, 0x45, true, false, true, false, 20, 346),
            new DaliCmdT( 70, "BEG Cmd:  Query Parameter 38", 0x01, 0x46, true, false, true, false, 20, 347),
            new DaliCmdT( 71, "BEG Cmd:  Query Parameter 39", 0x01, 0x47, true, false, true, false, 20, 348),
            new DaliCmdT( 72, "BEG Cmd:  Query Parameter 40", 0x01, 0x48, true, false, true, false, 20, 349),

            new DaliCmdT( 73, "BEG Cmd:  Lock", 0x01, 0x49, true, false, false, false, 20, 350 ),
            new DaliCmdT( 74, "BEG Cmd:  Unlock", 0x01, 0x4A, true, false, false, false, 20, 351),
            new DaliCmdT( 75, "BEG Cmd:  Central Off", 0x01, 0x4B, true, false, false, false, 20, 352),

            new DaliCmdT( 76, "BEG Cmd:  Scene 0", 0x01, 0x4C, true, false, false, false, 20, 353),
            new DaliCmdT( 77, "BEG Cmd:  Scene 1", 0x01, 0x4D, true, false, false, false, 20, 354),
            new DaliCmdT( 78, "BEG Cmd:  Scene 2", 0x01, 0x4E, true, false, false, false, 20, 355),
            new DaliCmdT( 79, "BEG Cmd:  Scene 3", 0x01, 0x4F, true, false, false, false, 20, 356),
            new DaliCmdT( 80, "BEG Cmd:  Scene 4", 0x01, 0x50, true, false, false, false, 20, 357),
            new DaliCmdT( 81, "BEG Cmd:  Scene 5", 0x01, 0x51, true, false, false, false, 20, 358),
            new DaliCmdT( 82, "BEG Cmd:  Scene 6", 0x01, 0x52, true, false, false, false, 20, 359),
            new DaliCmdT( 83, "BEG Cmd:  Scene 7", 0x01, 0x53, true, false, false, false, 20, 360),
            new DaliCmdT( 84, "BEG Cmd:  Scene 8", 0x01, 0x54, true, false, false, false, 20, 361),
            new DaliCmdT( 85, "BEG Cmd:  Scene 9", 0x01, 0x55, true, false, false, false, 20, 362),
            new DaliCmdT( 86, "BEG Cmd:  Scene 10", 0x01, 0x56, true, false, false, false, 20, 363),
            new DaliCmdT( 87, "BEG Cmd:  Scene 11", 0x01, 0x57, true, false, false, false, 20, 364),
            new DaliCmdT( 88, "BEG Cmd:  Scene 12", 0x01, 0x58, true, false, false, false, 20, 365),
            new DaliCmdT( 89, "BEG Cmd:  Scene 13", 0x01, 0x59, true, false, false, false, 20, 366),
            new DaliCmdT( 90, "BEG Cmd:  Scene 14", 0x01, 0x5A, true, false, false, false, 20, 367),
            new DaliCmdT( 91, "BEG Cmd:  Scene 15", 0x01, 0x5B, true, false, false, false, 20, 368),
            new DaliCmdT( 92, "BEG Cmd:  Start Burn In", 0x01, 0x5C, true, false, false, false, 20, 369),
            new DaliCmdT( 93, "BEG Cmd:  Stop Burn In", 0x01, 0x5D, true, false, false, false, 20, 370),
            new DaliCmdT( 94, "BEG Cmd:  Reset", 0x01, 0x5E, true, false, false, false, 20, 371),
            new DaliCmdT( 95, "BEG Cmd:  Query Device Type", 0x01, 0x5F, true, false, true, false, 20, 2000),

            new DaliCmdT( 96, "BEG Cmd:  Query Unique ID 0", 0x01, 0x60, true, false, true, false, 20, 2001),
            new DaliCmdT( 97, "BEG Cmd:  Query Unique ID 1", 0x01, 0x61, true, false, true, false, 20, 2002),
            new DaliCmdT( 98, "BEG Cmd:  Query Unique ID 2", 0x01, 0x62, true, false, true, false, 20, 2003),
            new DaliCmdT( 99, "BEG Cmd:  Query Unique ID 3", 0x01, 0x63, true, false, true, false, 20, 2004),
            new DaliCmdT( 100, "BEG Cmd:  Query Unique ID 4", 0x01, 0x64, true, false, true, false, 20, 2005),
            new DaliCmdT( 101, "BEG Cmd:  Query Hardware Version", 0x01, 0x65, true, false, true, false, 20, 2006),
            new DaliCmdT( 102, "BEG Cmd:  Start Update", 0x01, 0x66, true, false, false, false, 20, 2007),
            new DaliCmdT( 103, "BEG Cmd:  Error", 0x01, 0x67, true, false, false, false, 20, 2008)
        };
    }
}

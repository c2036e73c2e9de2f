/*
 * Builds and sends standard DALI control-gear commands over a transport. A CGStdCmd value is
 * looked up in the static DaliCgStdCmd table to get its address byte, opcode and flags. For
 * commands that carry data, the caller's value is folded into the opcode, and for addressed
 * commands the target address is merged into the address byte. The finished frame goes to
 * SendCgCmd. Commands that store DTR0 into a setting first send a SetDtr0 frame with the value
 * through a recursive call, so two frames go out in that order. A blocking wrapper runs the async
 * path for synchronous callers. The code shown here only reads the static table.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace System.IO.DaliClient
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class DaliCmdCgStd : DaliCmd
    {
        /// <summary>
        /// The class holds no instance fields of its own. The transport is handed to the DaliCmd
        /// base constructor unchanged, and every frame this class sends goes out through whatever
        /// the base keeps from it. The static table is shared by all instances.
        /// </summary>
        public DaliCmdCgStd(ClientInterface.IDaliTransport transport) :
            base(transport)
        {
        }

        /// <summary>
        /// This is a blocking wrapper around WriteToCGStandardAsync. AsyncContext.Run from
        /// Nito.AsyncEx runs the async delegate on its own single-threaded context and blocks the
        /// calling thread until it finishes, then returns the DaliAnswer. For a DTR store command
        /// that means both frames have been sent before this returns. If value is omitted it is 0,
        /// which leaves a data-carrying opcode at its table value. For example, ArcPower without a
        /// value gets code 0.
        /// </summary>
        public DaliAnswer WriteToCGStandard(byte busNo, CGAddr addr, CGStdCmd cmd, uint value = 0) =>
                Nito.AsyncEx.AsyncContext.Run(async ()=> 
                    await WriteToCGStandardAsync(busNo, addr, cmd, value));

        /// <summary>
        /// This method produces one command frame, or two for DTR store commands, and returns the
        /// answer to the last frame sent. busNo is passed unchanged to every frame, including the
        /// SetDtr0 pre-load. cmd must name a row in DaliCgStdCmd, because FindCmdDetails supplies
        /// the address and opcode bases that everything below modifies. The range checks below
        /// compare enum members, so they depend on the declared order of CGStdCmd. Inserting,
        /// moving or renumbering members can silently change which commands take a value or an
        /// address.
        /// </summary>
        public async Task<DaliAnswer> WriteToCGStandardAsync(byte busNo, CGAddr addr, CGStdCmd cmd, uint value = 0)
        {
            // cmdAddr and cmdCode start as the table's address byte and opcode. The steps below
            // change them: the code by OR-ing in the value, and the address by merging in addr.
            // Neither needs an initial value, because the out parameters below must assign them.
            byte cmdAddr, cmdCode;
            // Both flags come straight from the table row and are passed through to SendCgCmd
            // untouched. The code here never sets or overrides them, so any change in answer or
            // repeat behaviour for a command has to be made in its table row.
            bool needAnswer, needRepeat;
            // The lookup key is the integer value of cmd, matched against the first constructor
            // argument of each row. Each row stores (int) of its own enum member there, so a
            // command's row is found by identity, not by its position in the array. For example,
            // ArcPower is the first row, but its key is (int) CGStdCmd.ArcPower, not 0.
            FindCmdDetails(DaliCgStdCmd, (int) cmd, out cmdAddr, out cmdCode, out needAnswer, out needRepeat);

            // These commands make the gear copy DTR0 into a setting, so DTR0 is loaded first by a
            // recursive SetDtr0 send with the low byte of value. SetDtr0 is outside all of these
            // ranges, so the recursion stops after one level. For example, StoreTheDtrAsMaxLevel
            // with value 254 first sends SetDtr0 with code 0|254 = 254. It then sends its own
            // frame with table code 42, which is not OR-ed with the value because it is outside
            // the ranges below. The pre-load's answer is awaited but discarded, and only the
            // second frame's answer is returned.
            if (cmd >= CGStdCmd.StoreTheDtrAsMaxLevel && cmd <= CGStdCmd.StoreTheDtrAsExtendFadeTime || 
                cmd >= CGStdCmd.StoreDtrAsScene0 && cmd <= CGStdCmd.StoreDtrAsScene15 ||
                cmd == CGStdCmd.SetOperationMode || cmd == CGStdCmd.StoreDtrAsShortAddr)
                await WriteToCGStandardAsync(busNo, addr, CGStdCmd.SetDtr0, (byte)value);
                

            // For these commands the table opcode is 0 and the data byte becomes the whole code,
            // so OR-ing sets it directly. For example, ArcPower with value 128 gives code 128, and
            // SetSearchAddressH with value 0x12 gives 0x12. The cast keeps only the low 8 bits in
            // the default unchecked context, so 300 becomes 44. Commands outside these ranges
            // ignore value, so GoToScene_3 stays at code 19 whatever is passed. The DTR store
            // commands are excluded, because OR-ing 254 into code 42 would corrupt the opcode.
            // Their value travels in the pre-load instead.
            if (cmd >= CGStdCmd.SetDtr0 && cmd <= CGStdCmd.Initialize ||
                cmd >= CGStdCmd.SetSearchAddressH && cmd <= CGStdCmd.ProgramShortAddress ||
                cmd >= CGStdCmd.EnableDeviceType && cmd <= CGStdCmd.WriteMemoryLocation ||
                cmd == CGStdCmd.ArcPower)
                cmdCode |= (byte)value;

            // Every addressed command, Off through ArcPower, has the target address merged into
            // cmdAddr. The special commands after ArcPower keep the address byte as the table
            // gives it.
            if(cmd >= CGStdCmd.Off && cmd <= CGStdCmd.ArcPower)
                GenerateDaliCgAddress(addr, ref cmdAddr);

            // The address, code and flags are final here. For example, ArcPower to some target
            // with value 200 reaches SendCgCmd with the merged address byte and code 200. For a
            // DTR store command, this is the second of two sends, and its answer is the one
            // returned to the caller.
            return await SendCgCmd(busNo, cmdAddr, cmdCode, needAnswer, needRepeat);
        }

        #region Class constants

        /// <summary>
        /// This table has one row per command. It gives the enum key, a description, an address
        /// byte, an opcode byte, four flags, an int and a final enum reference. The ArcPower row
        /// has address 0. Off through QueryExtendedVersionNum have address 1 with codes 0 to 255 in
        /// order. The commands after them carry their own address bytes with code 0, so their data
        /// comes wholly from value. The second flag is not read by WriteToCGStandardAsync, so a new
        /// value-taking command also needs its own range check there. readonly fixes only the array
        /// reference, so its elements can still be replaced at runtime. The final column names the
        /// command itself for codes 0 to 255. For ArcPower and the later rows, it names the row
        /// before, and ArcPower names WriteMemoryLocation. The third flag is set on the query rows
        /// and on Compare, VerifyShortAddress and QueryShortAddress. The fourth is set on codes 32
        /// to 129, Initialize and Randomize.
        /// </summary>
        public static readonly DaliCmdT[] DaliCgStdCmd =
        {
            new DaliCmdT((int) CGStdCmd.ArcPower,
                "Control Gear:  Direct Arc Power Control",
                0, 0, true, true, false, false, 0, (int) CGStdCmd.WriteMemoryLocation),

            new DaliCmdT((int) CGStdCmd.Off,
                "Control Gear:  Off",
                1, 0, true, false, false, false, 0, (int) CGStdCmd.Off),

            new DaliCmdT((int) CGStdCmd.Up,
                "Control Gear:  Up",
                1, 1, true, false, false, false, 0, (int) CGStdCmd.Up),

            new DaliCmdT((int) CGStdCmd.Down,
                "Control Gear:  Down",
                1, 2, true, false, false, false, 0, (int) CGStdCmd.Down),

            new DaliCmdT((int) CGStdCmd.StepUp,
                "Control Gear:  Step Up",
                1, 3, true, false, false, false, 0, (int) CGStdCmd.StepUp),

            new DaliCmdT((int) CGStdCmd.StepDown,
                "Control Gear:  Step Down",
                1, 4, true, false, false, false, 0, (int) CGStdCmd.StepDown),

            new DaliCmdT((int) CGStdCmd.RecallMaxLevel,
                "Control Gear:  Recall Max Level",
                1, 5, true, false, false, false, 0, (int) CGStdCmd.RecallMaxLevel),

            new DaliCmdT((int) CGStdCmd.RecallMinLevel,
                "Control Gear:  Recall Min Level",
                1, 6, true, false, false, false, 0, (int) CGStdCmd.RecallMinLevel),

            new DaliCmdT((int) CGStdCmd.StepDownAndOff,
                "Control Gear:  Step Down And Off",
                1, 7, true, false, false, false, 0, (int) CGStdCmd.StepDownAndOff),

            new DaliCmdT((int) CGStdCmd.OnAndStepUp,
                "Control Gear:  On And Step Up",
                1, 8, true, false, false, false, 0, (int) CGStdCmd.OnAndStepUp),

            new DaliCmdT((int) CGStdCmd.EnableDapcSequence,
                "Control Gear:  Enable Dapc Sequence",
                1, 9, true, false, false, false, 0, (int) CGStdCmd.EnableDapcSequence),

            new DaliCmdT((int) CGStdCmd.GoToLastActiveValue,
                "Control Gear:  Go To Last Active Value",
                1, 10, true, false, false, false, 0, (int) CGStdCmd.GoToLastActiveValue),

            new DaliCmdT((int) CGStdCmd.Reserved_11,
                "Control Gear:  Reserved",
                1, 11, true, false, false, false, 0, (int) CGStdCmd.Reserved_11),

            new DaliCmdT((int) CGStdCmd.Reserved_12,
                "Control Gear:  Reserved",
                1, 12, true, false, false, false, 0, (int) CGStdCmd.Reserved_12),

            new DaliCmdT((int) CGStdCmd.Reserved_13,
                "Control Gear:  Reserved",
                1, 13, true, false, false, false, 0, (int) CGStdCmd.Reserved_13),

            new DaliCmdT((int) CGStdCmd.Reserved_14,
                "Control Gear:  Reserved",
                1, 14, true, false, false, false, 0, (int) CGStdCmd.Reserved_14),

            new DaliCmdT((int) CGStdCmd.Reserved_15,
                "Control Gear:  Reserved",
                1, 15, true, false, false, false, 0, (int) CGStdCmd.Reserved_15),

            new DaliCmdT((int) CGStdCmd.GoToScene_0,
                "Control Gear:  Go To Scene  0",
                1, 16, true, false, false, false, 0, (int) CGStdCmd.GoToScene_0),

            new DaliCmdT((int) CGStdCmd.GoToScene_1,
                "Control Gear:  Go To Scene  1",
                1, 17, true, false, false, false, 0, (int) CGStdCmd.GoToScene_1),

            new DaliCmdT((int) CGStdCmd.GoToScene_2,
                "Control Gear:  Go To Scene  2",
                1, 18, true, false, false, false, 0, (int) CGStdCmd.GoToScene_2),

            new DaliCmdT((int) CGStdCmd.GoToScene_3,
                "Control Gear:  Go To Scene  3",
                1, 19, true, false, false, false, 0, (int) CGStdCmd.GoToScene_3),

            new DaliCmdT((int) CGStdCmd.GoToScene_4,
                "Control Gear:  Go To Scene  4",
                1, 20, true, false, false, false, 0, (int) CGStdCmd.GoToScene_4),

            new DaliCmdT((int) CGStdCmd.GoToScene_5,
                "Control Gear:  Go To Scene  5",
                1, 21, true, false, false, false, 0, (int) CGStdCmd.GoToScene_5),

            new DaliCmdT((int) CGStdCmd.GoToScene_6,
                "Control Gear:  Go To Scene  6",
                1, 22, true, false, false, false, 0, (int) CGStdCmd.GoToScene_6),

            new DaliCmdT((int) CGStdCmd.GoToScene_7,
                "Control Gear:  Go To Scene  7",
                1, 23, true, false, false, false, 0, (int) CGStdCmd.GoToScene_7),

            new DaliCmdT((int) CGStdCmd.GoToScene_8,
                "Control Gear:  Go To Scene  8",
                1, 24, true, false, false, false, 0, (int) CGStdCmd.GoToScene_8),

            new DaliCmdT((int) CGStdCmd.GoToScene_9,
                "Control Gear:  Go To Scene  9",
                1, 25, true, false, false, false, 0, (int) CGStdCmd.GoToScene_9),

            new DaliCmdT((int) CGStdCmd.GoToScene_10,
                "Control Gear:  Go To Scene 10",
                1, 26, true, false, false, false, 0, (int) CGStdCmd.GoToScene_10),

            new DaliCmdT((int) CGStdCmd.GoToScene_11,
                "Control Gear:  Go To Scene 11",
                1, 27, true, false, false, false, 0, (int) CGStdCmd.GoToScene_11),

            new DaliCmdT((int) CGStdCmd.GoToScene_12,
                "Control Gear:  Go To Scene 12",
                1, 28, true, false, false, false, 0, (int) CGStdCmd.GoToScene_12),

            new DaliCmdT((int) CGStdCmd.GoToScene_13,
                "Control Gear:  Go To Scene 13",
                1, 29, true, false, false, false, 0, (int) CGStdCmd.GoToScene_13),

            new DaliCmdT((int) CGStdCmd.GoToScene_14,
                "Control Gear:  Go To Scene 14",
                1, 30, true, false, false, false, 0, (int) CGStdCmd.GoToScene_14),

            new DaliCmdT((int) CGStdCmd.GoToScene_15,
                "Control Gear:  Go To Scene 15",
                1, 31, true, false, false, false, 0, (int) CGStdCmd.GoToScene_15),

            new DaliCmdT((int) CGStdCmd.Reset,
                "Control Gear:  Reset",
                1, 32, true, false, false, true, 0, (int) CGStdCmd.Reset),

            new DaliCmdT((int) CGStdCmd.StoreActualLevelInTheDtr,
                "Control Gear:  Store Actual Level In Dtr0",
                1, 33, true, false, false, true, 0, (int) CGStdCmd.StoreActualLevelInTheDtr),

            new DaliCmdT((int) CGStdCmd.SavePersistentVariables,
                "Control Gear:  Save Persistent Variables",
                1, 34, true, false, false, true, 0, (int) CGStdCmd.SavePersistentVariables),

            new DaliCmdT((int) CGStdCmd.SetOperationMode,
                "Control Gear:  Set Operation Mode",
                1, 35, true, true, false, true, 0, (int) CGStdCmd.SetOperationMode),

            new DaliCmdT((int) CGStdCmd.ResetMemoryBank,
                "Control Gear:  Reset Memory Bank",
                1, 36, true, false, false, true, 0, (int) CGStdCmd.ResetMemoryBank),

            new DaliCmdT((int) CGStdCmd.IdentifyDevice,
                "Control Gear:  Identify device",
                1, 37, true, false, false, true, 0, (int) CGStdCmd.IdentifyDevice),

            new DaliCmdT((int) CGStdCmd.Reserved_38,
                "Control Gear:  Reserved",
                1, 38, true, false, false, true, 0, (int) CGStdCmd.Reserved_38),

            new DaliCmdT((int) CGStdCmd.Reserved_39,
                "Control Gear:  Reserved",
                1, 39, true, false, false, true, 0, (int) CGStdCmd.Reserved_39),

            new DaliCmdT((int) CGStdCmd.Reserved_40,
                "Control Gear:  Reserved",
                1, 40, true, false, false, true, 0, (int) CGStdCmd.Reserved_40),

            new DaliCmdT((int) CGStdCmd.Reserved_41,
                "Control Gear:  Reserved",
                1, 41, true, false, false, true, 0, (int) CGStdCmd.Reserved_41),

            new DaliCmdT((int) CGStdCmd.StoreTheDtrAsMaxLevel,
                "Control Gear:  Store The Dtr As Max Level",
                1, 42, true, true, false, true, 0, (int) CGStdCmd.StoreTheDtrAsMaxLevel),

            new DaliCmdT((int) CGStdCmd.StoreTheDtrAsMinLevel,
                "Control Gear:  Store The Dtr As Min Level",
                1, 43, true, true, false, true, 0, (int) CGStdCmd.StoreTheDtrAsMinLevel),

            new DaliCmdT((int) CGStdCmd.StoreTheDtrAsSysFailLevel,
                "Control Gear:  Store The Dtr As System Failure Level",
                1, 44, true, true, false, true, 0, (int) CGStdCmd.StoreTheDtrAsSysFailLevel),

            new DaliCmdT((int) CGStdCmd.StoreTheDtrAsPowerOnLevel,
                "Control Gear:   Store The Dtr As Power On Level",
                1, 45, true, true, false, true, 0, (int) CGStdCmd.StoreTheDtrAsPowerOnLevel),

            new DaliCmdT((int) CGStdCmd.StoreTheDtrAsFadeTime,
                "Control Gear:   Store The Dtr As Fade Time",
                1, 46, true, true, false, true, 0, (int) CGStdCmd.StoreTheDtrAsFadeTime),

            new DaliCmdT((int) CGStdCmd.StoreTheDtrAsFadeRate,
                "Control Gear:   Store The Dtr As Fade Rate",
                1, 47, true, true, false, true, 0, (int) CGStdCmd.StoreTheDtrAsFadeRate),

            new DaliCmdT((int) CGStdCmd.StoreTheDtrAsExtendFadeTime,
                "Control Gear:   Store The Dtr As Extend Fade Time",
                1, 48, true, true, false, true, 0, (int) CGStdCmd.StoreTheDtrAsExtendFadeTime),

            new DaliCmdT((int) CGStdCmd.Reserved_49,
                "Control Gear:  Reserved",
                1, 49, true, false, false, true, 0, (int) CGStdCmd.Reserved_49),

            new DaliCmdT((int) CGStdCmd.Reserved_50,
                "Control Gear:  Reserved",
                1, 50, true, false, false, true, 0, (int) CGStdCmd.Reserved_50),

            new DaliCmdT((int) CGStdCmd.Reserved_51,
                "Control Gear:  Reserved",
                1, 51, true, false, false, true, 0, (int) CGStdCmd.Reserved_51),

            new DaliCmdT((int) CGStdCmd.Reserved_52,
                "Control Gear:  Reserved",
                1, 52, true, false, false, true, 0, (int) CGStdCmd.Reserved_52),

            new DaliCmdT((int) CGStdCmd.Reserved_53,
                "Control Gear:  Reserved",
                1, 53, true, false, false, true, 0, (int) CGStdCmd.Reserved_53),

            new DaliCmdT((int) CGStdCmd.Reserved_54,
                "Control Gear:  Reserved",
                1, 54, true, false, false, true, 0, (int) CGStdCmd.Reserved_54),

            new DaliCmdT((int) CGStdCmd.Reserved_55,
                "Control Gear:  Reserved",
                1, 55, true, false, false, true, 0, (int) CGStdCmd.Reserved_55),

            new DaliCmdT((int) CGStdCmd.Reserved_56,
                "Control Gear:  Reserved",
                1, 56, true, false, false, true, 0, (int) CGStdCmd.Reserved_56),

            new DaliCmdT((int) CGStdCmd.Reserved_57,
                "Control Gear:  Reserved",
                1, 57, true, false, false, true, 0, (int) CGStdCmd.Reserved_57),

            new DaliCmdT((int) CGStdCmd.Reserved_58,
                "Control Gear:  Reserved",
                1, 58, true, false, false, true, 0, (int) CGStdCmd.Reserved_58),

            new DaliCmdT((int) CGStdCmd.Reserved_59,
                "Control Gear:  Reserved",
                1, 59, true, false, false, true, 0, (int) CGStdCmd.Reserved_59),

            new DaliCmdT((int) CGStdCmd.Reserved_60,
                "Control Gear:  Reserved",
                1, 60, true, false, false, true, 0, (int) CGStdCmd.Reserved_60),

            new DaliCmdT((int) CGStdCmd.Reserved_61,
                "Control Gear:  Reserved",
                1, 61, true, false, false, true, 0, (int) CGStdCmd.Reserved_61),

            new DaliCmdT((int) CGStdCmd.Reserved_62,
                "Control Gear:  Reserved",
                1, 62, true, false, false, true, 0, (int) CGStdCmd.Reserved_62),

            new DaliCmdT((int) CGStdCmd.Reserved_63,
                "Control Gear:  Reserved",
                1, 63, true, true, false, true, 0, (int) CGStdCmd.Reserved_63),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene0,
                "Control Gear:  Store The Dtr As Scene  0",
                1, 64, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene0),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene1,
                "Control Gear:  Store The Dtr As Scene  1",
                1, 65, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene1),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene2,
                "Control Gear:  Store The Dtr As Scene  2",
                1, 66, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene2),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene3,
                "Control Gear:  Store The Dtr As Scene  3",
                1, 67, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene3),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene4,
                "Control Gear:  Store The Dtr As Scene  4",
                1, 68, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene4),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene5,
                "Control Gear:  Store The Dtr As Scene  5",
                1, 69, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene5),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene6,
                "Control Gear:  Store The Dtr As Scene  6",
                1, 70, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene6),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene7,
                "Control Gear:  Store The Dtr As Scene  7",
                1, 71, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene7),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene8,
                "Control Gear:  Store The Dtr As Scene  8",
                1, 72, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene8),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene9,
                "Control Gear:  Store The Dtr As Scene  9",
                1, 73, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene9),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene10,
                "Control Gear:  Store The Dtr As Scene 10",
                1, 74, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene10),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene11,
                "Control Gear:  Store The Dtr As Scene 11",
                1, 75, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene11),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene12,
                "Control Gear:  Store The Dtr As Scene 12",
                1, 76, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene12),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene13,
                "Control Gear:  Store The Dtr As Scene 13",
                1, 77, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene13),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene14,
                "Control Gear:  Store The Dtr As Scene 14",
                1, 78, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene14),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsScene15,
                "Control Gear:  Store The Dtr As Scene 15",
                1, 79, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsScene15),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene0,
                "Control Gear:  Remove From Scene  0",
                1, 80, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene0),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene1,
                "Control Gear:  Remove From Scene  1",
                1, 81, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene1),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene2,
                "Control Gear:  Remove From Scene  2",
                1, 82, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene2),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene3,
                "Control Gear:  Remove From Scene  3",
                1, 83, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene3),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene4,
                "Control Gear:  Remove From Scene  4",
                1, 84, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene4),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene5,
                "Control Gear:  Remove From Scene  5",
                1, 85, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene5),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene6,
                "Control Gear:  Remove From Scene  6",
                1, 86, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene6),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene7,
                "Control Gear:  Remove From Scene  7",
                1, 87, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene7),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene8,
                "Control Gear:  Remove From Scene  8",
                1, 88, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene8),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene9,
                "Control Gear:  Remove From Scene  9",
                1, 89, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene9),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene10,
                "Control Gear:  Remove From Scene 10",
                1, 90, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene10),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene11,
                "Control Gear:  Remove From Scene 11",
                1, 91, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene11),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene12,
                "Control Gear:  Remove From Scene 12",
                1, 92, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene12),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene13,
                "Control Gear:  Remove From Scene 13",
                1, 93, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene13),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene14,
                "Control Gear:  Remove From Scene 14",
                1, 94, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene14),

            new DaliCmdT((int) CGStdCmd.RemoveFromScene15,
                "Control Gear:  Remove From Scene 15",
                1, 95, true, false, false, true, 0, (int) CGStdCmd.RemoveFromScene15),

            new DaliCmdT((int) CGStdCmd.AddToGroup0,
                "Control Gear:  Add To Group  0",
                1, 96, true, false, false, true, 0, (int) CGStdCmd.AddToGroup0),

            new DaliCmdT((int) CGStdCmd.AddToGroup1,
                "Control Gear:  Add To Group  1",
                1, 97, true, false, false, true, 0, (int) CGStdCmd.AddToGroup1),

            new DaliCmdT((int) CGStdCmd.AddToGroup2,
                "Control Gear:  Add To Group  2",
                1, 98, true, false, false, true, 0, (int) CGStdCmd.AddToGroup2),

            new DaliCmdT((int) CGStdCmd.AddToGroup3,
                "Control Gear:  Add To Group  3",
                1, 99, true, false, false, true, 0, (int) CGStdCmd.AddToGroup3),

            new DaliCmdT((int) CGStdCmd.AddToGroup4,
                "Control Gear:  Add To Group  4",
                1, 100, true, false, false, true, 0, (int) CGStdCmd.AddToGroup4),

            new DaliCmdT((int) CGStdCmd.AddToGroup5,
                "Control Gear:  Add To Group  5",
                1, 101, true, false, false, true, 0, (int) CGStdCmd.AddToGroup5),

            new DaliCmdT((int) CGStdCmd.AddToGroup6,
                "Control Gear:  Add To Group  6",
                1, 102, true, false, false, true, 0, (int) CGStdCmd.AddToGroup6),

            new DaliCmdT((int) CGStdCmd.AddToGroup7,
                "Control Gear:  Add To Group  7",
                1, 103, true, false, false, true, 0, (int) CGStdCmd.AddToGroup7),

            new DaliCmdT((int) CGStdCmd.AddToGroup8,
                "Control Gear:  Add To Group  8",
                1, 104, true, false, false, true, 0, (int) CGStdCmd.AddToGroup8),

            new DaliCmdT((int) CGStdCmd.AddToGroup9,
                "Control Gear:  Add To Group  9",
                1, 105, true, false, false, true, 0, (int) CGStdCmd.AddToGroup9),

            new DaliCmdT((int) CGStdCmd.AddToGroup10,
                "Control Gear:  Add To Group 10",
                1, 106, true, false, false, true, 0, (int) CGStdCmd.AddToGroup10),

            new DaliCmdT((int) CGStdCmd.AddToGroup11,
                "Control Gear:  Add To Group 11",
                1, 107, true, false, false, true, 0, (int) CGStdCmd.AddToGroup11),

            new DaliCmdT((int) CGStdCmd.AddToGroup12,
                "Control Gear:  Add To Group 12",
                1, 108, true, false, false, true, 0, (int) CGStdCmd.AddToGroup12),

            new DaliCmdT((int) CGStdCmd.AddToGroup13,
                "Control Gear:  Add To Group 13",
                1, 109, true, false, false, true, 0, (int) CGStdCmd.AddToGroup13),

            new DaliCmdT((int) CGStdCmd.AddToGroup14,
                "Control Gear:  Add To Group 14",
                1, 110, true, false, false, true, 0, (int) CGStdCmd.AddToGroup14),

            new DaliCmdT((int) CGStdCmd.AddToGroup15,
                "Control Gear:  Add To Group 15",
                1, 111, true, false, false, true, 0, (int) CGStdCmd.AddToGroup15),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup0,
                "Control Gear:  Remove From Group  0",
                1, 112, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup0),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup1,
                "Control Gear:  Remove From Group  1",
                1, 113, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup1),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup2,
                "Control Gear:  Remove From Group  2",
                1, 114, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup2),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup3,
                "Control Gear:  Remove From Group  3",
                1, 115, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup3),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup4,
                "Control Gear:  Remove From Group  4",
                1, 116, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup4),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup5,
                "Control Gear:  Remove From Group  5",
                1, 117, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup5),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup6,
                "Control Gear:  Remove From Group  6",
                1, 118, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup6),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup7,
                "Control Gear:  Remove From Group  7",
                1, 119, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup7),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup8,
                "Control Gear:  Remove From Group  8",
                1, 120, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup8),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup9,
                "Control Gear:  Remove From Group  9",
                1, 121, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup9),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup10,
                "Control Gear:  Remove From Group 10",
                1, 122, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup10),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup11,
                "Control Gear:  Remove From Group 11",
                1, 123, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup11),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup12,
                "Control Gear:  Remove From Group 12",
                1, 124, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup12),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup13,
                "Control Gear:  Remove From Group 13",
                1, 125, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup13),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup14,
                "Control Gear:  Remove From Group 14",
                1, 126, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup14),

            new DaliCmdT((int) CGStdCmd.RemoveFromGroup15,
                "Control Gear:  Remove From Group 15",
                1, 127, true, false, false, true, 0, (int) CGStdCmd.RemoveFromGroup15),

            new DaliCmdT((int) CGStdCmd.StoreDtrAsShortAddr,
                "Control Gear:  Store Dtr As Short Address",
                1, 128, true, true, false, true, 0, (int) CGStdCmd.StoreDtrAsShortAddr),

            new DaliCmdT((int) CGStdCmd.EnableWriteMemory,
                "Control Gear:  Enable Write Memory",
                1, 129, true, false, false, true, 0, (int) CGStdCmd.EnableWriteMemory),

            new DaliCmdT((int) CGStdCmd.Reserved_130,
                "Control Gear:  Reserved",
                1, 130, true, false, false, false, 0, (int) CGStdCmd.Reserved_130),

            new DaliCmdT((int) CGStdCmd.Reserved_131,
                "Control Gear:  Reserved",
                1, 131, true, false, false, false, 0, (int) CGStdCmd.Reserved_131),

            new DaliCmdT((int) CGStdCmd.Reserved_132,
                "Control Gear:  Reserved",
                1, 132, true, false, false, false, 0, (int) CGStdCmd.Reserved_132),

            new DaliCmdT((int) CGStdCmd.Reserved_133,
                "Control Gear:  Reserved",
                1, 133, true, false, false, false, 0, (int) CGStdCmd.Reserved_133),

            new DaliCmdT((int) CGStdCmd.Reserved_134,
                "Control Gear:  Reserved",
                1, 134, true, false, false, false, 0, (int) CGStdCmd.Reserved_134),

            new DaliCmdT((int) CGStdCmd.Reserved_135,
                "Control Gear:  Reserved",
                1, 135, true, false, false, false, 0, (int) CGStdCmd.Reserved_135),

            new DaliCmdT((int) CGStdCmd.Reserved_136,
                "Control Gear:  Reserved",
                1, 136, true, false, false, false, 0, (int) CGStdCmd.Reserved_136),

            new DaliCmdT((int) CGStdCmd.Reserved_137,
                "Control Gear:  Reserved",
                1, 137, true, false, false, false, 0, (int) CGStdCmd.Reserved_137),

            new DaliCmdT((int) CGStdCmd.Reserved_138,
                "Control Gear:  Reserved",
                1, 138, true, false, false, false, 0, (int) CGStdCmd.Reserved_138),

            new DaliCmdT((int) CGStdCmd.Reserved_139,
                "Control Gear:  Reserved",
                1, 139, true, false, false, false, 0, (int) CGStdCmd.Reserved_139),

            new DaliCmdT((int) CGStdCmd.Reserved_140,
                "Control Gear:  Reserved",
                1, 140, true, false, false, false, 0, (int) CGStdCmd.Reserved_140),

            new DaliCmdT((int) CGStdCmd.Reserved_141,
                "Control Gear:  Reserved",
                1, 141, true, false, false, false, 0, (int) CGStdCmd.Reserved_141),

            new DaliCmdT((int) CGStdCmd.Reserved_142,
                "Control Gear:  Reserved",
                1, 142, true, false, false, false, 0, (int) CGStdCmd.Reserved_142),

            new DaliCmdT((int) CGStdCmd.Reserved_143,
                "Control Gear:  Reserved",
                1, 143, true, false, false, false, 0, (int) CGStdCmd.Reserved_143),

            new DaliCmdT((int) CGStdCmd.QueryStatus,
                "Control Gear:  Query Status",
                1, 144, true, false, true, false, 0, (int) CGStdCmd.QueryStatus),

            new DaliCmdT((int) CGStdCmd.QueryControlGear,
                "Control Gear:  Query Control Gear",
                1, 145, true, false, true, false, 0, (int) CGStdCmd.QueryControlGear),

            new DaliCmdT((int) CGStdCmd.QueryLampFailure,
                "Control Gear:  Query Lamp Failure",
                1, 146, true, false, true, false, 0, (int) CGStdCmd.QueryLampFailure),

            new DaliCmdT((int) CGStdCmd.QueryLampPowerOn,
                "Control Gear:  Query Lamp Power On",
                1, 147, true, false, true, false, 0, (int) CGStdCmd.QueryLampPowerOn),

            new DaliCmdT((int) CGStdCmd.QueryLimitError,
                "Control Gear:  Query Limit Error",
                1, 148, true, false, true, false, 0, (int) CGStdCmd.QueryLimitError),

            new DaliCmdT((int) CGStdCmd.QueryResetState,
                "Control Gear:  Query Reset State",
                1, 149, true, false, true, false, 0, (int) CGStdCmd.QueryResetState),

            new DaliCmdT((int) CGStdCmd.QueryMissingShortAddress,
                "Control Gear:  Query Missing Short Address",
                1, 150, true, false, true, false, 0, (int) CGStdCmd.QueryMissingShortAddress),

            new DaliCmdT((int) CGStdCmd.QueryVersionNumber,
                "Control Gear:  Query Version Number",
                1, 151, true, false, true, false, 0, (int) CGStdCmd.QueryVersionNumber),

            new DaliCmdT((int) CGStdCmd.QueryContentDtr0,
                "Control Gear:  Query Content In Dtr0",
                1, 152, true, false, true, false, 0, (int) CGStdCmd.QueryContentDtr0),

            new DaliCmdT((int) CGStdCmd.QueryDeviceType,
                "Control Gear:  Query Device Type",
                1, 153, true, false, true, false, 0, (int) CGStdCmd.QueryDeviceType),

            new DaliCmdT((int) CGStdCmd.QueryPhysicalMinLevel,
                "Control Gear:  Query Physical Min Level",
                1, 154, true, false, true, false, 0, (int) CGStdCmd.QueryPhysicalMinLevel),

            new DaliCmdT((int) CGStdCmd.QueryPowerFailure,
                "Control Gear:  Query Power Failure",
                1, 155, true, false, true, false, 0, (int) CGStdCmd.QueryPowerFailure),

            new DaliCmdT((int) CGStdCmd.QueryContentDtr1,
                "Control Gear:  Query Content Dtr1",
                1, 156, true, false, true, false, 0, (int) CGStdCmd.QueryContentDtr1),

            new DaliCmdT((int) CGStdCmd.QueryContentDtr2,
                "Control Gear:  Query Content Dtr2",
                1, 157, true, false, true, false, 0, (int) CGStdCmd.QueryContentDtr2),

            new DaliCmdT((int) CGStdCmd.QueryOperationMode,
                "Control Gear:  Query Operation Mode",
                1, 158, true, false, true, false, 0, (int) CGStdCmd.QueryOperationMode),

            new DaliCmdT((int) CGStdCmd.QueryLightType,
                "Control Gear:  Query Light Type",
                1, 159, true, false, true, false, 0, (int) CGStdCmd.QueryLightType),

            new DaliCmdT((int) CGStdCmd.QueryActualLevel,
                "Control Gear:  Query Actual Level",
                1, 160, true, false, true, false, 0, (int) CGStdCmd.QueryActualLevel),

            new DaliCmdT((int) CGStdCmd.QueryMaxLevel,
                "Control Gear:  Query Max Level",
                1, 161, true, false, true, false, 0, (int) CGStdCmd.QueryMaxLevel),

            new DaliCmdT((int) CGStdCmd.QueryMinLevel,
                "Control Gear:  Query Min Level",
                1, 162, true, false, true, false, 0, (int) CGStdCmd.QueryMinLevel),

            new DaliCmdT((int) CGStdCmd.QueryPowerOnLevel,
                "Control Gear:  Query Power On Level",
                1, 163, true, false, true, false, 0, (int) CGStdCmd.QueryPowerOnLevel),

            new DaliCmdT((int) CGStdCmd.QuerySystemFailureLevel,
                "Control Gear:  Query System Failure Level",
                1, 164, true, false, true, false, 0, (int) CGStdCmd.QuerySystemFailureLevel),

            new DaliCmdT((int) CGStdCmd.QueryFadeTimeFadeRate,
                "Control Gear:  Query Fade Time/Fade Rate",
                1, 165, true, false, true, false, 0, (int) CGStdCmd.QueryFadeTimeFadeRate),

            new DaliCmdT((int) CGStdCmd.QueryManufactureSpecialMode,
                "Control Gear:  Query Manufacture Special Mode",
                1, 166, true, false, true, false, 0, (int) CGStdCmd.QueryManufactureSpecialMode),

            new DaliCmdT((int) CGStdCmd.QueryNextDeviceType,
                "Control Gear:  Query Next Device Type",
                1, 167, true, false, true, false, 0, (int) CGStdCmd.QueryNextDeviceType),

            new DaliCmdT((int) CGStdCmd.QueryExtendFadeTime,
                "Control Gear:  Query Extend Fade Time",
                1, 168, true, false, true, false, 0, (int) CGStdCmd.QueryExtendFadeTime),

            new DaliCmdT((int) CGStdCmd.Reserved_169,
                "Control Gear:  Reserved",
                1, 169, true, false, false, false, 0, (int) CGStdCmd.Reserved_169),

            new DaliCmdT((int) CGStdCmd.QueryControlGearFailure,
                "Control Gear:  Query Control Gear Failure",
                1, 170, true, false, true, false, 0, (int) CGStdCmd.QueryControlGearFailure),

            new DaliCmdT((int) CGStdCmd.Reserved_171,
                "Control Gear:  Reserved",
                1, 171, true, false, false, false, 0, (int) CGStdCmd.Reserved_171),

            new DaliCmdT((int) CGStdCmd.Reserved_172,
                "Control Gear:  Reserved",
                1, 172, true, false, false, false, 0, (int) CGStdCmd.Reserved_172),

            new DaliCmdT((int) CGStdCmd.Reserved_173,
                "Control Gear:  Reserved",
                1, 173, true, false, false, false, 0, (int) CGStdCmd.Reserved_173),

            new DaliCmdT((int) CGStdCmd.Reserved_174,
                "Control Gear:  Reserved",
                1, 174, true, false, false, false, 0, (int) CGStdCmd.Reserved_174),

            new DaliCmdT((int) CGStdCmd.Reserved_175,
                "Control Gear:  Reserved",
                1, 175, true, false, false, false, 0, (int) CGStdCmd.Reserved_175),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel0,
                "Control Gear:  Query Scene Level  0",
                1, 176, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel0),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel1,
                "Control Gear:  Query Scene Level  1",
                1, 177, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel1),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel2,
                "Control Gear:  Query Scene Level  2",
                1, 178, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel2),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel3,
                "Control Gear:  Query Scene Level  3",
                1, 179, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel3),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel4,
                "Control Gear:  Query Scene Level  4",
                1, 180, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel4),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel5,
                "Control Gear:  Query Scene Level  5",
                1, 181, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel5),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel6,
                "Control Gear:  Query Scene Level  6",
                1, 182, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel6),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel7,
                "Control Gear:  Query Scene Level  7",
                1, 183, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel7),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel8,
                "Control Gear:  Query Scene Level  8",
                1, 184, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel8),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel9,
                "Control Gear:  Query Scene Level  9",
                1, 185, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel9),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel10,
                "Control Gear:  Query Scene Level 10",
                1, 186, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel10),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel11,
                "Control Gear:  Query Scene Level 11",
                1, 187, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel11),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel12,
                "Control Gear:  Query Scene Level 12",
                1, 188, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel12),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel13,
                "Control Gear:  Query Scene Level 13",
                1, 189, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel13),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel14,
                "Control Gear:  Query Scene Level 14",
                1, 190, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel14),

            new DaliCmdT((int) CGStdCmd.QuerySceneLevel15,
                "Control Gear:  Query Scene Level 15",
                1, 191, true, false, true, false, 0, (int) CGStdCmd.QuerySceneLevel15),

            new DaliCmdT((int) CGStdCmd.QueryGroups_0_7,
                "Control Gear:  Query Groups 0-7",
                1, 192, true, false, true, false, 0, (int) CGStdCmd.QueryGroups_0_7),

            new DaliCmdT((int) CGStdCmd.QueryGroups_8_15,
                "Control Gear:  Query Groups 8-15",
                1, 193, true, false, true, false, 0, (int) CGStdCmd.QueryGroups_8_15),

            new DaliCmdT((int) CGStdCmd.QueryRandomAddrH,
                "Control Gear:  Query Random Address H",
                1, 194, true, false, true, false, 0, (int) CGStdCmd.QueryRandomAddrH),

            new DaliCmdT((int) CGStdCmd.QueryRandomAddrM,
                "Control Gear:  Query Random Address M",
                1, 195, true, false, true, false, 0, (int) CGStdCmd.QueryRandomAddrM),

            new DaliCmdT((int) CGStdCmd.QueryRandomAddrL,
                "Control Gear:  Query Random Address L",
                1, 196, true, false, true, false, 0, (int) CGStdCmd.QueryRandomAddrL),

            new DaliCmdT((int) CGStdCmd.ReadMemoryLocation,
                "Control Gear:  Read Memory Location",
                1, 197, true, false, true, false, 0, (int) CGStdCmd.ReadMemoryLocation),

            new DaliCmdT((int) CGStdCmd.Reserved_198,
                "Control Gear:  Reserved",
                1, 198, true, false, false, false, 0, (int) CGStdCmd.Reserved_198),

            new DaliCmdT((int) CGStdCmd.Reserved_199,
                "Control Gear:  Reserved",
                1, 199, true, false, false, false, 0, (int) CGStdCmd.Reserved_199),

            new DaliCmdT((int) CGStdCmd.Reserved_200,
                "Control Gear:  Reserved",
                1, 200, true, false, false, false, 0, (int) CGStdCmd.Reserved_200),

            new DaliCmdT((int) CGStdCmd.Reserved_201,
                "Control Gear:  Reserved",
                1, 201, true, false, false, false, 0, (int) CGStdCmd.Reserved_201),

            new DaliCmdT((int) CGStdCmd.Reserved_202,
                "Control Gear:  Reserved",
                1, 202, true, false, false, false, 0, (int) CGStdCmd.Reserved_202),

            new DaliCmdT((int) CGStdCmd.Reserved_203,
                "Control Gear:  Reserved",
                1, 203, true, false, false, false, 0, (int) CGStdCmd.Reserved_203),

            new DaliCmdT((int) CGStdCmd.Reserved_204,
                "Control Gear:  Reserved",
                1, 204, true, false, false, false, 0, (int) CGStdCmd.Reserved_204),

            new DaliCmdT((int) CGStdCmd.Reserved_205,
                "Control Gear:  Reserved",
                1, 205, true, false, false, false, 0, (int) CGStdCmd.Reserved_205),

            new DaliCmdT((int) CGStdCmd.Reserved_206,
                "Control Gear:  Reserved",
                1, 206, true, false, false, false, 0, (int) CGStdCmd.Reserved_206),

            new DaliCmdT((int) CGStdCmd.Reserved_207,
                "Control Gear:  Reserved",
                1, 207, true, false, false, false, 0, (int) CGStdCmd.Reserved_207),

            new DaliCmdT((int) CGStdCmd.Reserved_208,
                "Control Gear:  Reserved",
                1, 208, true, false, false, false, 0, (int) CGStdCmd.Reserved_208),

            new DaliCmdT((int) CGStdCmd.Reserved_209,
                "Control Gear:  Reserved",
                1, 209, true, false, false, false, 0, (int) CGStdCmd.Reserved_209),

            new DaliCmdT((int) CGStdCmd.Reserved_210,
                "Control Gear:  Reserved",
                1, 210, true, false, false, false, 0, (int) CGStdCmd.Reserved_210),

            new DaliCmdT((int) CGStdCmd.Reserved_211,
                "Control Gear:  Reserved",
                1, 211, true, false, false, false, 0, (int) CGStdCmd.Reserved_211),

            new DaliCmdT((int) CGStdCmd.Reserved_212,
                "Control Gear:  Reserved",
                1, 212, true, false, false, false, 0, (int) CGStdCmd.Reserved_212),

            new DaliCmdT((int) CGStdCmd.Reserved_213,
                "Control Gear:  Reserved",
                1, 213, true, false, false, false, 0, (int) CGStdCmd.Reserved_213),

            new DaliCmdT((int) CGStdCmd.Reserved_214,
                "Control Gear:  Reserved",
                1, 214, true, false, false, false, 0, (int) CGStdCmd.Reserved_214),

            new DaliCmdT((int) CGStdCmd.Reserved_215,
                "Control Gear:  Reserved",
                1, 215, true, false, false, false, 0, (int) CGStdCmd.Reserved_215),

            new DaliCmdT((int) CGStdCmd.Reserved_216,
                "Control Gear:  Reserved",
                1, 216, true, false, false, false, 0, (int) CGStdCmd.Reserved_216),

            new DaliCmdT((int) CGStdCmd.Reserved_217,
                "Control Gear:  Reserved",
                1, 217, true, false, false, false, 0, (int) CGStdCmd.Reserved_217),

            new DaliCmdT((int) CGStdCmd.Reserved_218,
                "Control Gear:  Reserved",
                1, 218, true, false, false, false, 0, (int) CGStdCmd.Reserved_218),

            new DaliCmdT((int) CGStdCmd.Reserved_219,
                "Control Gear:  Reserved",
                1, 219, true, false, false, false, 0, (int) CGStdCmd.Reserved_219),

            new DaliCmdT((int) CGStdCmd.Reserved_220,
                "Control Gear:  Reserved",
                1, 220, true, false, false, false, 0, (int) CGStdCmd.Reserved_220),

            new DaliCmdT((int) CGStdCmd.Reserved_221,
                "Control Gear:  Reserved",
                1, 221, true, false, false, false, 0, (int) CGStdCmd.Reserved_221),

            new DaliCmdT((int) CGStdCmd.Reserved_222,
                "Control Gear:  Reserved",
                1, 222, true, false, false, false, 0, (int) CGStdCmd.Reserved_222),

            new DaliCmdT((int) CGStdCmd.Reserved_223,
                "Control Gear:  Reserved",
                1, 223, true, false, false, false, 0, (int) CGStdCmd.Reserved_223),

            new DaliCmdT((int) CGStdCmd.AppExtended224,
                "Control Gear:  Application Extended Cmd0",
                1, 224, true, false, false, false, 0, (int) CGStdCmd.AppExtended224),

            new DaliCmdT((int) CGStdCmd.AppExtended225,
                "Control Gear:  Application Extended Cmd1",
                1, 225, true, false, false, false, 0, (int) CGStdCmd.AppExtended225),

            new DaliCmdT((int) CGStdCmd.AppExtended226,
                "Control Gear:  Application Extended Cmd2",
                1, 226, true, false, false, false, 0, (int) CGStdCmd.AppExtended226),

            new DaliCmdT((int) CGStdCmd.AppExtended227,
                "Control Gear:  Application Extended Cmd3",
                1, 227, true, false, false, false, 0, (int) CGStdCmd.AppExtended227),

            new DaliCmdT((int) CGStdCmd.AppExtended228,
                "Control Gear:  Application Extended Cmd4",
                1, 228, true, false, false, false, 0, (int) CGStdCmd.AppExtended228),

            new DaliCmdT((int) CGStdCmd.AppExtended229,
                "Control Gear:  Application Extended Cmd5",
                1, 229, true, false, false, false, 0, (int) CGStdCmd.AppExtended229),

            new DaliCmdT((int) CGStdCmd.AppExtended230,
                "Control Gear:  Application Extended Cmd6",
                1, 230, true, false, false, false, 0, (int) CGStdCmd.AppExtended230),

            new DaliCmdT((int) CGStdCmd.AppExtended231,
                "Control Gear:  Application Extended Cmd7",
                1, 231, true, false, false, false, 0, (int) CGStdCmd.AppExtended231),

            new DaliCmdT((int) CGStdCmd.AppExtended232,
                "Control Gear:  Application Extended Cmd8",
                1, 232, true, false, false, false, 0, (int) CGStdCmd.AppExtended232),

            new DaliCmdT((int) CGStdCmd.AppExtended233,
                "Control Gear:  Application Extended Cmd9",
                1, 233, true, false, false, false, 0, (int) CGStdCmd.AppExtended233),

            new DaliCmdT((int) CGStdCmd.AppExtended234,
                "Control Gear:  Application Extended Cmd10",
                1, 234, true, false, false, false, 0, (int) CGStdCmd.AppExtended234),

            new DaliCmdT((int) CGStdCmd.AppExtended235,
                "Control Gear:  Application Extended Cmd11",
                1, 235, true, false, false, false, 0, (int) CGStdCmd.AppExtended235),

            new DaliCmdT((int) CGStdCmd.AppExtended236,
                "Control Gear:  Application Extended Cmd12",
                1, 236, true, false, false, false, 0, (int) CGStdCmd.AppExtended236),

            new DaliCmdT((int) CGStdCmd.AppExtended237,
                "Control Gear:  Application Extended Cmd13",
                1, 237, true, false, false, false, 0, (int) CGStdCmd.AppExtended237),

            new DaliCmdT((int) CGStdCmd.AppExtended238,
                "Control Gear:  Application Extended Cmd14",
                1, 238, true, false, false, false, 0, (int) CGStdCmd.AppExtended238),

            new DaliCmdT((int) CGStdCmd.AppExtended239,
                "Control Gear:  Application Extended Cmd15",
                1, 239, true, false, false, false, 0, (int) CGStdCmd.AppExtended239),

            new DaliCmdT((int) CGStdCmd.AppExtended240,
                "Control Gear:  Application Extended Cmd16",
                1, 240, true, false, false, false, 0, (int) CGStdCmd.AppExtended240),

            new DaliCmdT((int) CGStdCmd.AppExtended241,
                "Control Gear:  Application Extended Cmd17",
                1, 241, true, false, false, false, 0, (int) CGStdCmd.AppExtended241),

            new DaliCmdT((int) CGStdCmd.AppExtended242,
                "Control Gear:  Application Extended Cmd18",
                1, 242, true, false, false, false, 0, (int) CGStdCmd.AppExtended242),

            new DaliCmdT((int) CGStdCmd.AppExtended243,
                "Control Gear:  Application Extended Cmd19",
                1, 243, true, false, false, false, 0, (int) CGStdCmd.AppExtended243),

            new DaliCmdT((int) CGStdCmd.AppExtended244,
                "Control Gear:  Application Extended Cmd20",
                1, 244, true, false, false, false, 0, (int) CGStdCmd.AppExtended244),

            new DaliCmdT((int) CGStdCmd.AppExtended245,
                "Control Gear:  Application Extended Cmd21",
                1, 245, true, false, false, false, 0, (int) CGStdCmd.AppExtended245),

            new DaliCmdT((int) CGStdCmd.AppExtended246,
                "Control Gear:  Application Extended Cmd22",
                1, 246, true, false, false, false, 0, (int) CGStdCmd.AppExtended246),

            new DaliCmdT((int) CGStdCmd.AppExtended247,
                "Control Gear:  Application Extended Cmd23",
                1, 247, true, false, false, false, 0, (int) CGStdCmd.AppExtended247),

            new DaliCmdT((int) CGStdCmd.AppExtended248,
                "Control Gear:  Application Extended Cmd24",
                1, 248, true, false, false, false, 0, (int) CGStdCmd.AppExtended248),

            new DaliCmdT((int) CGStdCmd.AppExtended249,
                "Control Gear:  Application Extended Cmd25",
                1, 249, true, false, false, false, 0, (int) CGStdCmd.AppExtended249),

            new DaliCmdT((int) CGStdCmd.AppExtended250,
                "Control Gear:  Application Extended Cmd26",
                1, 250, true, false, false, false, 0, (int) CGStdCmd.AppExtended250),

            new DaliCmdT((int) CGStdCmd.AppExtended251,
                "Control Gear:  Application Extended Cmd27",
                1, 251, true, false, false, false, 0, (int) CGStdCmd.AppExtended251),

            new DaliCmdT((int) CGStdCmd.AppExtended252,
                "Control Gear:  Application Extended Cmd28",
                1, 252, true, false, false, false, 0, (int) CGStdCmd.AppExtended252),

            new DaliCmdT((int) CGStdCmd.AppExtended253,
                "Control Gear:  Application Extended Cmd29",
                1, 253, true, false, false, false, 0, (int) CGStdCmd.AppExtended253),

            new DaliCmdT((int) CGStdCmd.AppExtended254,
                "Control Gear:  Application Extended Cmd30",
                1, 254, true, false, false, false, 0, (int) CGStdCmd.AppExtended254),

            new DaliCmdT((int) CGStdCmd.QueryExtendedVersionNum,
                "Control Gear:  Query Extended Version Num",
                1, 255, true, false, true, false, 0, (int) CGStdCmd.QueryExtendedVersionNum),

            new DaliCmdT((int) CGStdCmd.Terminate,
                "Control Gear:  Terminate",
                161, 0, false, false, false, false, 0, (int) CGStdCmd.ArcPower),

            new DaliCmdT((int) CGStdCmd.SetDtr0,
                "Control Gear:  Set Dtr0",
                163, 0, false, true, false, false, 0, (int) CGStdCmd.Terminate),

            new DaliCmdT((int) CGStdCmd.Initialize,
                "Control Gear:  Initialize",
                165, 0, false, true, false, true, 0, (int) CGStdCmd.SetDtr0),

            new DaliCmdT((int) CGStdCmd.Randomize,
                "Control Gear:  Randomize",
                167, 0, false, false, false, true, 0, (int) CGStdCmd.Initialize),

            new DaliCmdT((int) CGStdCmd.Compare,
                "Control Gear:  Compare",
                169, 0, false, false, true, false, 0, (int) CGStdCmd.Randomize),

            new DaliCmdT((int) CGStdCmd.Withdraw,
                "Control Gear:  Withdraw",
                171, 0, false, false, false, false, 0, (int) CGStdCmd.Compare),

            new DaliCmdT((int) CGStdCmd.Reserved_262,
                "Control Gear:  Reserved",
                1, 0, false, false, false, false, 0, (int) CGStdCmd.Withdraw),

            new DaliCmdT((int) CGStdCmd.Reserved_263, 
                "Control Gear:  Reserved",
                1, 0, false, false, false, false, 0, (int) CGStdCmd.Reserved_262),

            new DaliCmdT((int) CGStdCmd.SetSearchAddressH,
                "Control Gear:  Set SearchAddrH",
                177, 0, false, true, false, false, 0, (int) CGStdCmd.Reserved_263),

            new DaliCmdT((int) CGStdCmd.SetSearchAddressM,
                "Control Gear:  Set SearchAddrM",
                179, 0, false, true, false, false, 0, (int) CGStdCmd.SetSearchAddressH),

            new DaliCmdT((int) CGStdCmd.SetSearchAddressL,
                "Control Gear:  Set SearchAddrL",
                181, 0, false, true, false, false, 0, (int) CGStdCmd.SetSearchAddressM),

            new DaliCmdT((int) CGStdCmd.ProgramShortAddress,
                "Control Gear:  Program Short Address",
                183, 0, false, true, false, false, 0, (int) CGStdCmd.SetSearchAddressL),

            new DaliCmdT((int) CGStdCmd.VerifyShortAddress,
                "Control Gear:  Verify Short Address",
                185, 0, false, false, true, false, 0, (int) CGStdCmd.ProgramShortAddress),

            new DaliCmdT((int) CGStdCmd.QueryShortAddress,
                "Control Gear:  Query Short Address",
                187, 0, false, false, true, false, 0, (int) CGStdCmd.VerifyShortAddress),

            new DaliCmdT((int) CGStdCmd.PhysicalSelection,
                "Control Gear:  Physical Selection",
                189, 0, false, false, false, false, 0, (int) CGStdCmd.QueryShortAddress),

            new DaliCmdT((int) CGStdCmd.Reserved_271,
                "Control Gear:  Reserved",
                1, 0, false, false, false, false, 0, (int) CGStdCmd.PhysicalSelection),

            new DaliCmdT((int) CGStdCmd.EnableDeviceType,
                "Control Gear:  Enable Device Type X",
                193, 0, false, true, false, false, 0, (int) CGStdCmd.Reserved_271),

            new DaliCmdT((int) CGStdCmd.SetDtr1,
                "Control Gear:  Set Dtr1",
                195, 0, false, true, false, false, 0, (int) CGStdCmd.EnableDeviceType),

            new DaliCmdT((int) CGStdCmd.SetDtr2,
                "Control Gear:  Set Dtr2",
                197, 0, false, true, false, false, 0, (int) CGStdCmd.SetDtr1),

            new DaliCmdT((int) CGStdCmd.WriteMemoryLocation,
                "Control Gear:  Write Memory Location",
                199, 0, false, true, false, false, 0, (int) CGStdCmd.SetDtr2)
            };
        #endregion
    }
}

/*
 * Holds one read-only command table entry. The constructor assigns its ten positional parameters,
 * in order, to the ten readonly fields, and ToString returns only the name.
 */
namespace System.IO.DaliClient
{
    public class DaliCmdT
    {
        public readonly int DaliCmdNumber;
        public readonly string DaliCmdName;
        public readonly byte DaliCmdAddr;
        public readonly byte DaliCmdCode;
        public readonly bool DaliNeedAddress;
        public readonly bool DaliNeedValue;
        public readonly bool DaliNeedAnswer;
        public readonly bool DaliNeedRepeat;
        /// <summary>
        /// This is an int field; inside DaliCmdT the name refers to it, not to the DaliCmdType enum
        /// that DaliCmdData uses.
        /// </summary>
        public readonly int DaliCmdType;
        public readonly int DaliFilterIdx;

        /// <summary>
        /// p10 defaults to 0, so an entry built with nine arguments gets filter index 0.
        /// </summary>
        public DaliCmdT(int p1, string p2, byte p3, byte p4, bool p5, bool p6, bool p7, bool p8, int p9, int p10 = 0)
        {
            DaliCmdNumber = p1;
            DaliCmdName = p2;
            DaliCmdAddr = p3;
            DaliCmdCode = p4;
            DaliNeedAddress = p5;
            DaliNeedValue = p6;
            DaliNeedAnswer = p7;
            DaliNeedRepeat = p8;
            DaliCmdType = p9;
            DaliFilterIdx = p10;
        }

        public override string ToString()
        {
            return DaliCmdName;
        }
    }
}

/*
 * Holds one command as a ten-byte payload, a command type and a bus number, filled by one of three
 * constructors. Equals compares all three, with every payload byte compared. GetHashCode uses only
 * the type, which keeps it consistent with Equals. ToString joins the three into one string.
 */
using System;
using System.Linq;

namespace System.IO.DaliClient
{
    public class DaliCmdData
    {
        public readonly byte[] _data;
        private readonly DaliCmdType _cmdType;
        private readonly byte _busNo;

        public DaliCmdData(byte[] buffer, DaliCmdType cmdType, byte busNo)
        {
            _data = new byte[10];
            _cmdType = cmdType;
            _busNo = busNo;
            // Takes buffer bytes 2 through 9 into payload bytes 0 through 7, leaving bytes 8 and 9
            // zero. A buffer shorter than ten bytes makes Array.Copy throw.
            Array.Copy(buffer, 2, _data, 0, 8);
        }

        public DaliCmdData(byte addr, byte cmd0, byte cmd1, DaliCmdType cmdType, byte busNo)
        {
            _data = new byte[10];
            _cmdType = cmdType;
            _busNo = busNo;
            _data[0] = addr;
            _data[1] = cmd0;
            _data[2] = cmd1;
        }

        /// <summary>
        /// This form is always a MiriVan and fills payload bytes 0 to 4.
        /// </summary>
        public DaliCmdData(byte addr, byte cmd, byte value0, byte value1, byte value2, byte busNo)
        {
            _data = new byte[10];
            _cmdType = DaliCmdType.MiriVan;
            _busNo = busNo;
            _data[0] = addr;
            _data[1] = cmd;
            _data[2] = value0;
            _data[3] = value1;
            _data[4] = value2;
        }

        public override bool Equals(object obj)
        {
            if (obj is DaliCmdData)
            {
                DaliCmdData obj1 = (DaliCmdData)obj;
                // Both arrays are always ten bytes, so the unused zero bytes at the end take part
                // in the comparison too.
                return obj1._cmdType == _cmdType && System.Linq.Enumerable.SequenceEqual(obj1._data, _data) && obj1._busNo == _busNo;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Two objects that Equals accepts share a command type, so they always produce the
            // same hash here.
            return (int)_cmdType;
        }

        public override string ToString()
        {
            // The hex pairs, type name and bus digits are joined with no separator between the
            // three parts.
            return BitConverter.ToString(_data) + _cmdType.ToString() + _busNo.ToString();
        }
    }
}

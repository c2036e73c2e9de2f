/*
 * Stores one DALI answer as a type plus a byte buffer. A type whose byte value is above 3 is
 * ignored. Incoming data is copied, so later edits to the caller's array don't reach it. A new
 * answer starts as Answer_Null with three zero bytes.
 */
using System;

namespace System.IO.DaliClient
{
    public class DaliAnswer
    { 
        private DaliAnswerType _answerType;
        private byte[] _answerData; 

        public DaliAnswerType AnswerType { get => _answerType; set => SetAnswerType(value); }
        void SetAnswerType(DaliAnswerType type)
        {
            // Values 0 to 3 are stored; for anything larger the previous type stays in place.
            if ((byte)type <= 3)
            {
                _answerType = type;
            }
        }

        public byte[] AnswerData
        {
            get { return _answerData; }
            set { SetAnswerData(value); }
        }
        void SetAnswerData(byte[] data)
        {
            // A null array leaves the current buffer untouched rather than clearing it.
            if (data != null)
            {
                _answerData = new byte[data.Length];
                Array.Copy(data, _answerData, data.Length);
            }
        }

        public DaliAnswer()
        {
            _answerType = DaliAnswerType.Answer_Null;
            _answerData = new byte[3];
            _answerType = DaliAnswerType.Answer_Null;
        }
    }
}

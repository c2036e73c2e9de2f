/*
 * Holds six public static tables of 64 DEV_INFO entries each, shared by all code in the process
 * rather than by DaliInfo instances. Every slot is created by its initializer, so no entry starts
 * out null. Any index from 0 to 63, the devIdx range DaliBinding accepts, can be read without a
 * check. The fields are not readonly, so any caller can replace a whole table as well as its
 * entries, and nothing here locks access to them.
 */
using System;
using System.IO.ClientInterface;
using Nito.AsyncEx;
using System.IO.DaliClient;

namespace System.IO.DaliInfo
{
    /// <summary>
    /// Serialization covers instance fields only, and the class has none, so serializing a DaliInfo
    /// object carries none of the static tables below.
    /// </summary>
    [Serializable]
    public class DaliInfo
    {
        /// <summary>
        /// The instance has no state; creating one neither copies nor resets the static tables.
        /// </summary>
        public DaliInfo() { }

        /// <summary>
        /// The declared length and the initializer count must agree: C# rejects a 64-element array
        /// given 63 or 65 initializers. When resizing this table or any below, change both
        /// together.
        /// </summary>
        public static DEV_INFO[] DevInfo = new DEV_INFO[64] { new DEV_INFO(), new DEV_INFO(), new DEV_INFO(), new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO()
    };
        /// <summary>
        /// Same shape as DevInfo but a separate array of separately created entries, so writes to
        /// one table don't show in the other unless code copies them across.
        /// </summary>
        public static DEV_INFO[] DevInfoWriteBackUp = new DEV_INFO[64] { new DEV_INFO(), new DEV_INFO(), new DEV_INFO(), new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO()
    };
        /// <summary>
        /// Also independent of DevInfo at start. Because the field is public and writable,
        /// assigning DevInfoBackUp = DevInfo would make both names refer to one array.
        /// </summary>
        public static DEV_INFO[] DevInfoBackUp = new DEV_INFO[64] { new DEV_INFO(), new DEV_INFO(), new DEV_INFO(), new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO()
    };

        /// <summary>
        /// Its 64 entries are created apart from those in DevInfoReplaceTo, so the two tables start
        /// as distinct but equally default-valued entries.
        /// </summary>
        public static DEV_INFO[] DevInfoReplaceFrom = new DEV_INFO[64] { new DEV_INFO(), new DEV_INFO(), new DEV_INFO(), new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO()
    };
        /// <summary>
        /// As with every table here, the array reference is public and mutable. A caller holding an
        /// older reference keeps seeing the old array after the field is reassigned.
        /// </summary>
        public static DEV_INFO[] DevInfoReplaceTo = new DEV_INFO[64] { new DEV_INFO(), new DEV_INFO(), new DEV_INFO(), new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO()
    };

        /// <summary>
        /// Filled with fresh default entries like the others. Nothing in this class refreshes or
        /// clears it, so any reset has to reassign or overwrite its slots from outside.
        /// </summary>
        public static DEV_INFO[] DevInfoCache = new DEV_INFO[64] { new DEV_INFO(), new DEV_INFO(), new DEV_INFO(), new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO() ,new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO() ,new DEV_INFO(),new DEV_INFO(),
        new DEV_INFO(), new DEV_INFO(),new DEV_INFO(),new DEV_INFO()
    };
    }
}

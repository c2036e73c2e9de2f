using System.Collections.Generic;
using System.IO;

namespace MireNia.ClassContent
{
    /// <summary>
    /// Device-type families of control devices (device_type = 100 + the type the device reports,
    /// see ConfirmDeviceType) and the add-in's language folder. The codes are those the toolbar
    /// adds (ContentVm AddPdMsCommand 101, AddPdMsBmsCommand 105) and the motion-sensor entries of
    /// System.IO.DaliInfo.daliDev, grouped by what their comments say.
    /// </summary>
    public static class ClassConstant
    {
        #region Motion sensor families

        /// <summary>
        /// Motion sensors with one light output: 101 (the MS the toolbar adds, daliDev.CDBegMs) and
        /// the other single-light "for BegMs" controllers of daliDev: 103 Outdoor, 104 Tw, 106 SlGh,
        /// 108 Gh, 112 Pico, 113 SlPico. These take the device-type 101 parameter rules, get a
        /// device number and can be bound to a planned MS.
        /// </summary>
        public static readonly List<int> DaliMs = new List<int> { 101, 103, 104, 106, 108, 112, 113 };

        /// <summary>
        /// Motion sensors of the two-light version (daliDev comments "双灯版本"): 107 CDBegMs2Light and
        /// 109 CDBegMsSl2Light.
        /// </summary>
        public static readonly List<int> DaliMs2Lux = new List<int> { 107, 109 };

        /// <summary>
        /// Motion sensors with four-way sensing (daliDev comments "硬开4路感应"): 110 CDBegMsPd4 and
        /// 111 CDBegMsSlPd4.
        /// </summary>
        public static readonly List<int> DaliMs4Pir = new List<int> { 110, 111 };

        /// <summary>
        /// Multi-sensors with the BMS parameter block: 105 (the MS-BMS the toolbar adds), 119
        /// (daliDev.Indoor180_Dali_2_Bms, "for CDBegBMS") and 121 (daliDev.CDBegBmsTemPico,
        /// "CDBEGBMS-TEM"). A planned BMS binds only to a found BMS.
        /// </summary>
        public static readonly List<int> DaliMsBms = new List<int> { 105, 119, 121 };

        /// <summary>
        /// Newer "for BegMs" device types that use the device-type 101 parameter rules without
        /// being bindable as an MS: 127 CDBegMsLcPlus, 128 CDBegMsIndoor, 129 CDBegMsLcMini and
        /// 254 BegMsFra.
        /// </summary>
        public static readonly List<int> NewDevTypeCompile = new List<int> { 127, 128, 129, 254 };

        #endregion

        #region Folders

        /// <summary>
        /// The add-in's language folder, "Languages" next to the add-in assembly. The language
        /// dictionary loads its files from here; ContentVm.CopyDirectory copies newer language
        /// files into it and then hides it.
        /// </summary>
        public static readonly string JalraRel = Path.Combine(
            Path.GetDirectoryName(typeof(ClassConstant).Assembly.Location) ?? string.Empty, "Languages");

        #endregion
    }
}

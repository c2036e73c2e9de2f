/*
 * Defines the shared vocabulary of the DALI client, with no state and no methods. Byte constants
 * classify received frames (DaliRcvType) and set message ids, lengths and buffer layout. Enums
 * name answer, wait, bus and addressing outcomes, device kinds and control commands, and list
 * address bytes for gear and control devices. Per-device-type command lists rely on implicit
 * values, so each member's number is its position. The two enums at the end take their values from
 * DaliId and DaliRcvType, so changing one of those constants also changes what those enums match.
 * IPanelOperation only declares the calls a panel must provide.
 */
namespace System.IO.DaliClient
{
    /// <summary>
    /// Kept as byte constants rather than an enum so they compare directly with raw received bytes
    /// without a cast. Values run 1 to 13 and then 15, and no member here takes 14. DALI_DATA_TYPE
    /// copies six of these values, so renumbering one here also renumbers that enum.
    /// </summary>
    public static class DaliRcvType
    {
        public const byte DirectRsp = 1;
        public const byte AddressingResult = 2;
        public const byte BEGRcv = 3;
        public const byte BEGTransmit = 4;
        public const byte NormalRcv = 5;
        public const byte NormalTransmit = 6;
        public const byte AnswerForNormalCmdMyself = 7;
        public const byte AnswerForMiriVanMyself = 8;
        public const byte AnswerForNormalCmdRcv = 9;
        public const byte AnswerForMiriVanRcv = 10;
        public const byte AddressingAdditionalResult = 11;
        public const byte DaliBusOk = 12;
        public const byte DaliBusError = 13;

        public const byte AddressingAdditionalResult2 = 15;
    }



    /// <summary>
    /// Byte-backed with implicit values 0 to 3. Answer_Null is 0, so it is also the value of any
    /// field of this type that was never assigned.
    /// </summary>
    public enum DaliAnswerType : byte
    {
        Answer_Null,
        Answer_Not_Received,
        Answer_Received_Normal,
        Answer_Invalid_Frame
    }


    /// <summary>
    /// Implicit values 0 to 5. A field that was never set reads as WaitForCmdTransmitted, which is
    /// 0.
    /// </summary>
    public enum WaitType : byte
    {
        WaitForCmdTransmitted,
        WaitForRepeatCmdTransmitted,
        WaitForCmdReceived,
        WaitForCmdReceivedExclusive,
        WaitForAnswerReceived,
        WaitForControlSend
    }

    /// <summary>
    /// Unlike its neighbours this enum is int-backed, with values 0 to 7 in declaration order. A
    /// zero-initialised field reads as Addressing_Finish_Normal rather than
    /// Addressing_Finish_Unknown, which is 7.
    /// </summary>
    public enum DaliAddressingFinishInfo
    {
        Addressing_Finish_Normal,
        Addressing_Finish_Addr_Conflict,
        Addressing_Finish_Addr_Program_Error,
        Addressing_Finish_Procedure_Error,
        Addressing_Finish_Artificial,
        Addressing_Finish_Bus_Locked,
        Addressing_Finish_Bus_Error,
        Addressing_Finish_Unknown,
    }

    /// <summary>
    /// Bus_Ok is 0, so a default or zeroed status reads as a healthy bus.
    /// </summary>
    public enum DaliBusStatus : byte
    {
        Bus_Ok,
        Bus_Error,
        Bus_Locked,

    }

    /// <summary>
    /// Ids run 1 to 9 and none is 0, so a zeroed byte matches no id. DALI_MSG_TYPE reuses
    /// DaliCommand and DaliControl.
    /// </summary>
    public static class DaliId
    {
        public const byte DaliCommand = 1;
        public const byte DaliFeedback = 2;
        public const byte DaliControl = 3;
        public const byte DaliControlFeedback = 4;
        public const byte DaliRepeatCommand = 5;
        public const byte DaliFast = 6;
        public const byte DaliFastFeedback = 7;
        public const byte DaliLocalFeedback = 8;
        public const byte DaliSearchFailed = 9;
    }

    /// <summary>
    /// Each constant's value equals the byte count in its name, for example ThreeByte is 3, so it
    /// can be used directly as a length or loop bound.
    /// </summary>
    public static class DaliLength
    {
        public const byte OneByte = 1;
        public const byte TwoByte = 2;
        public const byte ThreeByte = 3;
        public const byte FourByte = 4;
        public const byte FiveByte = 5;
        public const byte SixByte = 6;

    }
    /// <summary>
    /// Only two values, 0 and 8. Because StdData is 0, a zeroed or default byte reads as standard
    /// data.
    /// </summary>
    public static class DaliDataType
    {
        public const byte StdData = 0;
        public const byte BEGData = 8;
    }

    /// <summary>
    /// Implicit values: StdCmd is 0 and MiriVan is 1. The member MiriVan here is a different thing
    /// from the MiriVan enum declared further down.
    /// </summary>
    public enum DaliCmdType
    {
        StdCmd,
        MiriVan,
    }

    /// <summary>
    /// The two priorities are 0x20 and 0x30 and differ only in the 0x10 bit.
    /// </summary>
    public static class DaliPriority
    {
        public const byte Priority1 = 0x20;
        public const byte Priority2 = 0x30;

    }

    /// <summary>
    /// Implementers must supply all four members, including both DaliInfoRead overloads. A call
    /// without a data-set index binds to the one-argument overload.
    /// </summary>
    public interface IPanelOperation
    {
        void update_details(byte devIndex, int dataSetIdx);

        void DaliInfoWrite(bool writeAll, byte addrIdx);

        void DaliInfoRead(byte addrIdx, Int32 dataSetIdx);
        void DaliInfoRead(byte addrIdx);
    }


    /// <summary>
    /// The three values stay consistent: StartIdx 2 plus DataLength 8 gives TotalLength 10, so data
    /// bytes sit at indices 2 through 9. Changing one value without the others breaks that layout.
    /// </summary>
    public static class DaliBuffer
    {
        public const byte TotalLength = 10;
        public const byte StartIdx = 2;
        public const byte DataLength = 8;

    }

    /// <summary>
    /// Every value is explicit, so reordering members does not change their numbers. Control-gear
    /// kinds use 0 to 10 (2 to 4 unused), BEG kinds 20 and 21, CdDev 100, and instance kinds 101 to
    /// 105 and 109. The enum is int-backed, so Control = 1000 fits.
    /// </summary>
    public enum DaliDevType
    {
        CgStd = 0,
        CgEm = 1,
        CgDc = 5,
        CgLm = 6,
        CgSw = 7,
        CgCr = 8,
        CgSeq = 9,
        CgOptical = 10,
        BEG = 20,        
        BEGValue = 21,

        CdDev = 100,

        CdInsStd = 101,
        CdInsPb = 102,
        CdInsMs = 103,
        CdInsLs = 104,
        CdInsSw = 105,
        CdInsCom = 109,

        Control = 1000,

    }

    /// <summary>
    /// Values are implicit and start at 0, so inserting a member shifts the number of every later
    /// one. Blank lines do not count: Query_Dali_Bus_Status is 6, DisableIgnoreTransmittedConfirm
    /// is 12 and Reset_Bus_Bus is 29.
    /// </summary>
    public enum ControlCmd
    {
        Start_Address_New_Init,
        Start_Address_Without_New_Init,
        Address_Stop,
        Reset_Dali,
        Query_Version,
        Set_Ble_Password,
        Query_Dali_Bus_Status,
        Query_Dali_Short_Address,   
        Program_Dali_Short_Address,
        Query_Pb_Group_Address,
        Program_Pb_Group_Address,
        ExtendDalIQueryTime,

        DisableIgnoreTransmittedConfirm,

        MassSetEEpromValue,
        SetEEpromValue,
        ReadEEpromValue,

        Download_Dev_Tc_Info,
        ResetUploadFrames,
        ReadUploadFrames,
        RemoteReadStart,
        RemoteReadStop,
        Send_OneByte_Answer,
        Send_ThreeBytes_Answer,

        Download_Dev_Info_Start,
        Download_Dev_Base_Info,
        Download_Dev_Group_Info,
        Download_Dev_Info_Complete,
        Download_Dev_Init_Device,
        Download_Dev_Reset_Device,

        Reset_Bus_Bus

    }


    /// <summary>
    /// All values are explicit, so declaration order does not matter; Broadcast is listed before
    /// the groups but sits above them at 0xFE. ShortAn is n for n from 0 to 63 (0x3F), and Groupn
    /// is 0x80 + n, so Group5 is 0x85, which is 133.
    /// </summary>
    public enum CGAddr : byte
    {
        ShortA0 = 0x00,
        ShortA1 = 0x01,
        ShortA2 = 0x02,
        ShortA3 = 0x03,
        ShortA4 = 0x04,
        ShortA5 = 0x05,
        ShortA6 = 0x06,
        ShortA7 = 0x07,
        ShortA8 = 0x08,
        ShortA9 = 0x09,
        ShortA10 = 0x0A,
        ShortA11 = 0x0B,
        ShortA12 = 0x0C,
        ShortA13 = 0x0D,
        ShortA14 = 0x0E,
        ShortA15 = 0x0F,
        ShortA16 = 0x10,
        ShortA17 = 0x11,
        ShortA18 = 0x12,
        ShortA19 = 0x13,
        ShortA20 = 0x14,
        ShortA21 = 0x15,
        ShortA22 = 0x16,
        ShortA23 = 0x17,
        ShortA24 = 0x18,
        ShortA25 = 0x19,
        ShortA26 = 0x1A,
        ShortA27 = 0x1B,
        ShortA28 = 0x1C,
        ShortA29 = 0x1D,
        ShortA30 = 0x1E,
        ShortA31 = 0x1F,
        ShortA32 = 0x20,
        ShortA33 = 0x21,
        ShortA34 = 0x22,
        ShortA35 = 0x23,
        ShortA36 = 0x24,
        ShortA37 = 0x25,
        ShortA38 = 0x26,
        ShortA39 = 0x27,
        ShortA40 = 0x28,
        ShortA41 = 0x29,
        ShortA42 = 0x2A,
        ShortA43 = 0x2B,
        ShortA44 = 0x2C,
        ShortA45 = 0x2D,
        ShortA46 = 0x2E,
        ShortA47 = 0x2F,
        ShortA48 = 0x30,
        ShortA49 = 0x31,
        ShortA50 = 0x32,
        ShortA51 = 0x33,
        ShortA52 = 0x34,
        ShortA53 = 0x35,
        ShortA54 = 0x36,
        ShortA55 = 0x37,
        ShortA56 = 0x38,
        ShortA57 = 0x39,
        ShortA58 = 0x3A,
        ShortA59 = 0x3B,
        ShortA60 = 0x3C,
        ShortA61 = 0x3D,
        ShortA62 = 0x3E,
        ShortA63 = 0x3F,

        Broadcast = 0xFE,
        Group0 = 0x80,
        Group1 = 0x81,
        Group2 = 0x82,
        Group3 = 0x83,
        Group4 = 0x84,
        Group5 = 0x85,
        Group6 = 0x86,
        Group7 = 0x87,
        Group8 = 0x88,
        Group9 = 0x89,
        Group10 = 0x8A,
        Group11 = 0x8B,
        Group12 = 0x8C,
        Group13 = 0x8D,
        Group14 = 0x8E,
        Group15 = 0x8F,


    }


    /// <summary>
    /// Instance numbers n go from 0 to 31 as Numbern = n. Groupn is 0x80 + n for n up to 31, so
    /// Group31 is 0x9F. Broadcast here is 0xFF, whereas CGAddr and CDAddr use 0xFE, so the two
    /// address sets must not be mixed.
    /// </summary>
    public enum CDIns : byte
    {
        Number0 = 0x00,
        Number1 = 0x01,
        Number2 = 0x02,
        Number3 = 0x03,
        Number4 = 0x04,
        Number5 = 0x05,
        Number6 = 0x06,
        Number7 = 0x07,
        Number8 = 0x08,
        Number9 = 0x09,
        Number10 = 0x0A,
        Number11 = 0x0B,
        Number12 = 0x0C,
        Number13 = 0x0D,
        Number14 = 0x0E,
        Number15 = 0x0F,
        Number16 = 0x10,
        Number17 = 0x11,
        Number18 = 0x12,
        Number19 = 0x13,
        Number20 = 0x14,
        Number21 = 0x15,
        Number22 = 0x16,
        Number23 = 0x17,
        Number24 = 0x18,
        Number25 = 0x19,
        Number26 = 0x1A,
        Number27 = 0x1B,
        Number28 = 0x1C,
        Number29 = 0x1D,
        Number30 = 0x1E,
        Number31 = 0x1F,

        Broadcast = 0xFF,

        Group0 = 0x80,
        Group1 = 0x81,
        Group2 = 0x82,
        Group3 = 0x83,
        Group4 = 0x84,
        Group5 = 0x85,
        Group6 = 0x86,
        Group7 = 0x87,
        Group8 = 0x88,
        Group9 = 0x89,
        Group10 = 0x8A,
        Group11 = 0x8B,
        Group12 = 0x8C,
        Group13 = 0x8D,
        Group14 = 0x8E,
        Group15 = 0x8F,
        Group16 = 0x90,
        Group17 = 0x91,
        Group18 = 0x92,
        Group19 = 0x93,
        Group20 = 0x94,
        Group21 = 0x95,
        Group22 = 0x96,
        Group23 = 0x97,
        Group24 = 0x98,
        Group25 = 0x99,
        Group26 = 0x9A,
        Group27 = 0x9B,
        Group28 = 0x9C,
        Group29 = 0x9D,
        Group30 = 0x9E,
        Group31 = 0x9F,

        /// <summary>
        /// The instance-type selectors are consecutive from 0xC0, so Type_MS is 0xC3 and Type_CS is
        /// 0xC5.
        /// </summary>
        Type_GI = 0xC0,
        Type_PB = 0xC1,
        Type_SW = 0xC2,
        Type_MS = 0xC3,
        Type_LS = 0xC4,
        Type_CS = 0xC5,


    }


    /// <summary>
    /// Values are implicit, so each member's number is its position. The Reserved_n entries hold
    /// their slots so that later commands keep their numbers. Through AppExtended254, the number in
    /// each numbered name equals the member's value, for example Reserved_11 is 11.
    /// </summary>
    public enum CGStdCmd
    {
        Off,
        Up,
        Down,
        StepUp,
        StepDown,
        RecallMaxLevel,
        RecallMinLevel,
        StepDownAndOff,
        OnAndStepUp,
        EnableDapcSequence,
        GoToLastActiveValue,
        Reserved_11,
        Reserved_12,
        Reserved_13,
        Reserved_14,
        Reserved_15,
        /// <summary>
        /// GoToScene_n is 16 + n, because Off through GoToLastActiveValue fill 0 to 10 and
        /// Reserved_11 to 15 fill the rest. For example, GoToScene_3 is 19.
        /// </summary>
        GoToScene_0,
        GoToScene_1,
        GoToScene_2,
        GoToScene_3,
        GoToScene_4,
        GoToScene_5,
        GoToScene_6,
        GoToScene_7,
        GoToScene_8,
        GoToScene_9,
        GoToScene_10,
        GoToScene_11,
        GoToScene_12,
        GoToScene_13,
        GoToScene_14,
        GoToScene_15,
        Reset,
        StoreActualLevelInTheDtr,
        SavePersistentVariables,
        SetOperationMode,
        ResetMemoryBank,
        IdentifyDevice,
        Reserved_38,
        Reserved_39,
        Reserved_40,
        Reserved_41,
        StoreTheDtrAsMaxLevel,
        StoreTheDtrAsMinLevel,
        StoreTheDtrAsSysFailLevel,
        StoreTheDtrAsPowerOnLevel,
        StoreTheDtrAsFadeTime,
        StoreTheDtrAsFadeRate,
        StoreTheDtrAsExtendFadeTime,
        Reserved_49,
        Reserved_50,
        Reserved_51,
        Reserved_52,
        Reserved_53,
        Reserved_54,
        Reserved_55,
        Reserved_56,
        Reserved_57,
        Reserved_58,
        Reserved_59,
        Reserved_60,
        Reserved_61,
        Reserved_62,
        Reserved_63,
        /// <summary>
        /// StoreDtrAsScene_n is 64 + n and RemoveFromScene_n is 80 + n. For example,
        /// StoreDtrAsScene2 is 66 and RemoveFromScene2 is 82.
        /// </summary>
        StoreDtrAsScene0,
        StoreDtrAsScene1,
        StoreDtrAsScene2,
        StoreDtrAsScene3,
        StoreDtrAsScene4,
        StoreDtrAsScene5,
        StoreDtrAsScene6,
        StoreDtrAsScene7,
        StoreDtrAsScene8,
        StoreDtrAsScene9,
        StoreDtrAsScene10,
        StoreDtrAsScene11,
        StoreDtrAsScene12,
        StoreDtrAsScene13,
        StoreDtrAsScene14,
        StoreDtrAsScene15,
        RemoveFromScene0,
        RemoveFromScene1,
        RemoveFromScene2,
        RemoveFromScene3,
        RemoveFromScene4,
        RemoveFromScene5,
        RemoveFromScene6,
        RemoveFromScene7,
        RemoveFromScene8,
        RemoveFromScene9,
        RemoveFromScene10,
        RemoveFromScene11,
        RemoveFromScene12,
        RemoveFromScene13,
        RemoveFromScene14,
        RemoveFromScene15,
        /// <summary>
        /// AddToGroupn is 96 + n and RemoveFromGroupn is 112 + n. For example, AddToGroup4 is 100
        /// and RemoveFromGroup15 is 127, right before StoreDtrAsShortAddr at 128.
        /// </summary>
        AddToGroup0,
        AddToGroup1,
        AddToGroup2,
        AddToGroup3,
        AddToGroup4,
        AddToGroup5,
        AddToGroup6,
        AddToGroup7,
        AddToGroup8,
        AddToGroup9,
        AddToGroup10,
        AddToGroup11,
        AddToGroup12,
        AddToGroup13,
        AddToGroup14,
        AddToGroup15,
        RemoveFromGroup0,
        RemoveFromGroup1,
        RemoveFromGroup2,
        RemoveFromGroup3,
        RemoveFromGroup4,
        RemoveFromGroup5,
        RemoveFromGroup6,
        RemoveFromGroup7,
        RemoveFromGroup8,
        RemoveFromGroup9,
        RemoveFromGroup10,
        RemoveFromGroup11,
        RemoveFromGroup12,
        RemoveFromGroup13,
        RemoveFromGroup14,
        RemoveFromGroup15,
        StoreDtrAsShortAddr,
        EnableWriteMemory,
        Reserved_130,
        Reserved_131,
        Reserved_132,
        Reserved_133,
        Reserved_134,
        Reserved_135,
        Reserved_136,
        Reserved_137,
        Reserved_138,
        Reserved_139,
        Reserved_140,
        Reserved_141,
        Reserved_142,
        Reserved_143,
        /// <summary>
        /// QueryStatus is 144 because Reserved_130 to Reserved_143 fill the slots after
        /// EnableWriteMemory at 129.
        /// </summary>
        QueryStatus,
        QueryControlGear,
        QueryLampFailure,
        QueryLampPowerOn,
        QueryLimitError,
        QueryResetState,
        QueryMissingShortAddress,
        QueryVersionNumber,
        QueryContentDtr0,
        QueryDeviceType,
        QueryPhysicalMinLevel,
        QueryPowerFailure,
        QueryContentDtr1,
        QueryContentDtr2,
        QueryOperationMode,
        QueryLightType,
        QueryActualLevel,
        QueryMaxLevel,
        QueryMinLevel,
        QueryPowerOnLevel,
        QuerySystemFailureLevel,
        QueryFadeTimeFadeRate,
        QueryManufactureSpecialMode,
        QueryNextDeviceType,
        QueryExtendFadeTime,
        Reserved_169,
        QueryControlGearFailure,
        Reserved_171,
        Reserved_172,
        Reserved_173,
        Reserved_174,
        Reserved_175,
        /// <summary>
        /// QuerySceneLeveln is 176 + n, so QuerySceneLevel15 is 191 and QueryGroups_0_7 follows at
        /// 192.
        /// </summary>
        QuerySceneLevel0,
        QuerySceneLevel1,
        QuerySceneLevel2,
        QuerySceneLevel3,
        QuerySceneLevel4,
        QuerySceneLevel5,
        QuerySceneLevel6,
        QuerySceneLevel7,
        QuerySceneLevel8,
        QuerySceneLevel9,
        QuerySceneLevel10,
        QuerySceneLevel11,
        QuerySceneLevel12,
        QuerySceneLevel13,
        QuerySceneLevel14,
        QuerySceneLevel15,
        QueryGroups_0_7,
        QueryGroups_8_15,
        QueryRandomAddrH,
        QueryRandomAddrM,
        QueryRandomAddrL,
        ReadMemoryLocation,
        Reserved_198,
        Reserved_199,
        Reserved_200,
        Reserved_201,
        Reserved_202,
        Reserved_203,
        Reserved_204,
        Reserved_205,
        Reserved_206,
        Reserved_207,
        Reserved_208,
        Reserved_209,
        Reserved_210,
        Reserved_211,
        Reserved_212,
        Reserved_213,
        Reserved_214,
        Reserved_215,
        Reserved_216,
        Reserved_217,
        Reserved_218,
        Reserved_219,
        Reserved_220,
        Reserved_221,
        Reserved_222,
        Reserved_223,

        AppExtended224,
        AppExtended225,
        AppExtended226,
        AppExtended227,
        AppExtended228,
        AppExtended229,
        AppExtended230,
        AppExtended231,
        AppExtended232,
        AppExtended233,
        AppExtended234,
        AppExtended235,
        AppExtended236,
        AppExtended237,
        AppExtended238,
        AppExtended239,
        AppExtended240,
        AppExtended241,
        AppExtended242,
        AppExtended243,
        AppExtended244,
        AppExtended245,
        AppExtended246,
        AppExtended247,
        AppExtended248,
        AppExtended249,
        AppExtended250,
        AppExtended251,
        AppExtended252,
        AppExtended253,
        AppExtended254,

        /// <summary>
        /// QueryExtendedVersionNum is 255, the last value that fits in a byte, and every member
        /// after it is 256 or more. The enum is int-backed, so those members stay distinct, but a
        /// cast to byte would turn ArcPower (256) into 0, the same as Off.
        /// </summary>
        QueryExtendedVersionNum,
        ArcPower,
        Terminate,
        SetDtr0,
        Initialize,
        Randomize,
        Compare,
        Withdraw,
        Reserved_262,
        Reserved_263,
        SetSearchAddressH,
        SetSearchAddressM,
        SetSearchAddressL,
        ProgramShortAddress,
        VerifyShortAddress,
        QueryShortAddress,
        PhysicalSelection,
        Reserved_271,
        EnableDeviceType,
        SetDtr1,
        SetDtr2,
        WriteMemoryLocation,

    }


    /// <summary>
    /// Values are implicit, so each member's number is its position. Reserved_Function entries hold
    /// slots to keep later commands at fixed numbers; reordering or removing one shifts everything
    /// after it.
    /// </summary>
    public enum CDDevCmd
    {
        Identify_Device,
        Reset_PowerCycle_Seen,
        Reserved_Function0,
        Reserved_Function1,
        Reserved_Function2,
        Reserved_Function3,
        Reserved_Function4,
        Reserved_Function5,
        Reserved_Function6,
        Reserved_Function7,
        Reserved_Function8,
        Reserved_Function9,
        Reserved_Function10,
        Reserved_Function11,
        Reserved_Function12,
        Reserved_Function13,
        /// <summary>
        /// Reset lands on 16: Identify_Device is 0, Reset_PowerCycle_Seen is 1, and
        /// Reserved_Function0 to 13 fill 2 to 15.
        /// </summary>
        Reset,
        ResetMemoryBank,
        Reserved_Function14,
        Reserved_Function15,
        StoreDtrAsShortAddr,
        EnableWriteMemory,
        Enable_Controller,
        Disable_Controller,
        SetOperationMode,
        AddToGroup0_15,
        AddToGroup16_31,
        RemoveFromGroup0_15,
        RemoveFromGroup16_31,
        Start_Quiescent_Mode,
        Stop_Quiescent_Mode,
        Enable_PowerCycle_Notify,
        Disable_PowerCycle_Notify,
        Save_Persistent_Variable,
        Reserved_Function16,
        Reserved_Function17,
        Reserved_Function18,
        Reserved_Function19,
        Reserved_Function20,
        Reserved_Function21,
        Reserved_Function22,
        Reserved_Function23,
        Reserved_Function24,
        Reserved_Function25,
        Reserved_Function26,
        Reserved_Function27,
        Reserved_Function28,
        Reserved_Function29,
        /// <summary>
        /// QueryStatus is 48 because Save_Persistent_Variable is 33 and Reserved_Function16 to 29
        /// fill 34 to 47.
        /// </summary>
        QueryStatus,
        QueryController_Error,
        QueryInput_Device_Error,
        QueryMiss_Short_Address,
        QueryVersionNumber,
        QueryNumber_Of_Instances,
        QueryContent_Dtr0,
        QueryContent_Dtr1,
        QueryContent_Dtr2,
        QueryRandomAddrH,
        QueryRandomAddrM,
        QueryRandomAddrL,
        ReadMemoryLocation,
        QueryController_Enable,
        QueryOperationMode,
        QueryManuSpecialMode,
        QueryQuiescent_Mode,
        QueryGroup_0_7,
        QueryGroup_8_15,
        QueryGroup_16_23,
        QueryGroup_24_31,
        QueryPower_Cycle_Notify,
        QueryDevice_Capability,
        QueryExtended_VerNum,
        QueryResetState,
        Terminate,
        Initialize,
        Randomize,
        Compare,
        Withdraw,
        SetSearchAddressH,
        SetSearchAddressM,
        SetSearchAddressL,
        ProgramShortAddress,
        VerifyShortAddress,
        QueryShortAddress,
        Reserved_Function30,
        Reserved_Function31,
        Reserved_Function32,
        Reserved_Function33,
        Reserved_Function34,
        Reserved_Function35,
        Reserved_Function36,
        Reserved_Function37,
        Reserved_Function38,
        Reserved_Function39,
        Reserved_Function40,
        Reserved_Function41,
        Reserved_Function42,
        Reserved_Function43,
        Reserved_Function44,
        Reserved_Function45,
        Reserved_Function46,
        Reserved_Function47,
        Reserved_Function48,
        Reserved_Function49,
        Reserved_Function50,
        WriteMemoryLocation,
        WriteMemoryLocation_NoReply,
        Reserved_Function51,
        Reserved_Function52,
        Reserved_Function53,
        Reserved_Function54,
        Reserved_Function55,
        Reserved_Function56,
        Reserved_Function57,
        Reserved_Function58,
        Reserved_Function59,
        Reserved_Function60,
        Reserved_Function61,
        Reserved_Function62,
        Reserved_Function63,
        Reserved_Function64,
        SetDtr0,
        SetDtr1,
        SetDtr2,
        SetTestFrame,
        DirectWriteMemory,
        DTR1_DTR0,
        DTR2_DTR1,



    };



    /// <summary>
    /// Implicit values: the eight Set/Enable/Disable commands take 0 to 7, and Reserved_Function0
    /// to 22 fill 8 to 30, so QueryInstance_Type is 31.
    /// </summary>
    public enum CDInsCmd
    {
        Set_Event_Priority,
        Enable_Instance,
        Disable_Instance,
        Set_Instance_Primary_Group,
        Set_Instance_Group1,

        Set_Instance_Group2,
        Set_Event_Scheme,
        Set_Event_Filter,
        Reserved_Function0,
        Reserved_Function1,

        Reserved_Function2,
        Reserved_Function3,
        Reserved_Function4,
        Reserved_Function5,
        Reserved_Function6,

        Reserved_Function7,
        Reserved_Function8,
        Reserved_Function9,
        Reserved_Function10,
        Reserved_Function11,

        Reserved_Function12,
        Reserved_Function13,
        Reserved_Function14,
        Reserved_Function15,
        Reserved_Function16,

        Reserved_Function17,
        Reserved_Function18,
        Reserved_Function19,
        Reserved_Function20,
        Reserved_Function21,

        Reserved_Function22,
        QueryInstance_Type,
        QueryResolution,
        QueryInstance_Error,
        QueryInstance_Status,

        QueryEvent_Priority,
        Reserved_Function23,
        QueryInstance_Enable,
        Reserved_Function24,
        QueryInstance_Primary_Group,

        QueryInstance_Group1,
        QueryInstance_Group2,
        QueryEvent_Scheme,
        QueryInput_Value,
        QueryInput_Value_Latch,

        QueryFeature_Type,
        QueryNext_Feature_Type,
        QueryEvent_Filter_0_7,
        QueryEvent_Filter_8_15,
        QueryEvent_Filter_16_23


    }


    /// <summary>
    /// Dense implicit values with no reserved fillers: Set_Report_Timer is 0 and QuerySwitch is 4.
    /// Inserting a member renumbers every later one.
    /// </summary>
    public enum CDSwInsCmd
    {
        Set_Report_Timer,
        Set_Deadtime_Timer,

        QueryDeadtime_Timer,
        QueryReport_Timer,
        QuerySwitch,
    }


    /// <summary>
    /// The four Set commands take 0 to 3 and the queries follow from 4, so QueryStuck_Timer is 9.
    /// </summary>
    public enum CDPbInsCmd
    {
        Set_Short_Timer,
        Set_Double_Timer,
        Set_Repeat_Timer,
        Set_Stuck_Timer,

        QueryShort_Timer,
        QueryShort_Timer_Min,
        QueryDouble_Timer,
        QueryDouble_Timer_Min,
        QueryRepeat_Timer,
        QueryStuck_Timer,
    }


    /// <summary>
    /// Set and Query members interleave here: Set_Deadtime_Timer is 2, Set_HystersisMin is 3 and
    /// QueryHystersisMin is 4. Values follow declaration order, not grouping by kind.
    /// </summary>
    public enum CDLsInsCmd
    {
        Set_Report_Timer,
        Set_Hystersis,

        Set_Deadtime_Timer,
        Set_HystersisMin,
        QueryHystersisMin,

        QueryDeadtime_Timer,
        QueryReport_Timer,
        QueryHystersis,

    }


    /// <summary>
    /// Catch_Movement is 0, the setters and Cancel_Hold_Timer take 1 to 4, and the queries take 5
    /// to 8.
    /// </summary>
    public enum CDMsInsCmd
    {
        Catch_Movement,

        Set_Hold_Timer,
        Set_Report_Timer,
        Set_Deadtime_Timer,
        Cancel_Hold_Timer,

        QueryDeadtime_Timer,
        QueryHold_Timer,
        QueryReport_Timer,
        QueryCatching,


    }

    

    /// <summary>
    /// The nine setters take 0 to 8, so Query_Hystersis_Min is 9 and Query_Mesurement_Variable is
    /// 14.
    /// </summary>
    public enum CDComInsCmd
    {
        Set_Report_Timer,
        Set_Alarm_Report_Timer,
        Set_Hystersis,

        Set_Deadtime_Timer,
        Set_Hystersis_Min,
        Set_Alarm_Type,

        Set_Magnitude,
        Set_Alarm,
        Set_Alarm_Hystersis,

        Query_Hystersis_Min,
        Query_Deadtime_Timer,
        Query_Report_Timer,
        Query_Alarm_Report_Timer,
        Query_Hystersis,
        Query_Mesurement_Variable,

    }



    /// <summary>
    /// Reserved_Function1 to 7 fill 7 to 13, so QueryDimCurve is 14. Reserved_Function8 to 19 fill
    /// 19 to 30, which puts Test_QueryParameters at 31.
    /// </summary>
    public enum cg_dc_cmd
    {
        Set_Output_Range_TO_1_10V,
        Set_Output_Range_TO_0_10V,
        Switch_On_Internal_PullUp,
        Switch_Off_Internal_PullUp,
        Store_DTR_As_PhysMinLev,
        Select_DimCurve,
        Reset_Setting,
        Reserved_Function1,
        Reserved_Function2,
        Reserved_Function3,
        Reserved_Function4,
        Reserved_Function5,
        Reserved_Function6,
        Reserved_Function7,
        QueryDimCurve,
        QueryOutput_Level,
        QueryFeature,
        QueryFailure_Status,
        QueryConverter_Status,
        Reserved_Function8,
        Reserved_Function9,
        Reserved_Function10,
        Reserved_Function11,
        Reserved_Function12,
        Reserved_Function13,
        Reserved_Function14,
        Reserved_Function15,
        Reserved_Function16,
        Reserved_Function17,
        Reserved_Function18,
        Reserved_Function19,
        Test_QueryParameters
    }

    /// <summary>
    /// Implicit values with two single reserved slots: Reserved_Function1 is 15 and
    /// Reserved_Function2 is 20. That places QueryGearFeatureStatus at 23 and QueryColorValue at
    /// 26.
    /// </summary>
    public enum cg_cr_cmd
    {
        Set_Temp_X_Coordinate,
        Set_Temp_Y_Coordinate,
        Activate,
        X_Coordinate_StepUp,
        X_Coordinate_StepDown,
        Y_Coordinate_StepUp,
        Y_Coordinate_StepDown,
        Set_Temp_TC,
        TC_StepCooler,
        TC_StepWarmer,
        Set_N_Level,
        Set_RGB_Level,
        Set_WAF_Level,
        Set_RGBWAF_Control,
        Copy_Report_To_Temp,
        Reserved_Function1,
        Store_TY_N,
        Store_XY_N,
        Store_TC_Limit,
        Store_Gear_FeatureStatus,
        Reserved_Function2,
        Assign_ColorToLinkedChannel,
        Start_AutoCalibration,
        QueryGearFeatureStatus,
        QueryColorStatus,
        QueryColorTypeFeatures,
        QueryColorValue,
        QueryRGBWAF_Control,
        QueryAssignedColor,
        Reserved_Function3,
        Reserved_Function4

    }




    /// <summary>
    /// Values are explicit and grouped by bank. Each TEMP_ value is its ACTUAL_ counterpart plus
    /// 192, and each REPORT_ value is its counterpart plus 224; for example, ACTUAL_RED_LEVEL is 9,
    /// TEMP_RED_LEVEL is 201 and REPORT_RED_LEVEL is 233. Values 3 to 8 are unused in every bank.
    /// </summary>
    public enum cg_cr_colorvalue
    {
        ACTUAL_X_COOR = 0,
        ACTUAL_Y_COOR = 1,
        ACTUAL_TC = 2,
        ACTUAL_RED_LEVEL = 9,
        ACTUAL_GREEN_LEVEL = 10,
        ACTUAL_BLUE_LEVEL = 11,
        ACTUAL_WHITE_LEVEL = 12,
        ACTUAL_AMBER_LEVEL = 13,
        ACTUAL_FREE_LEVEL = 14,
        ACTUAL_RGBWAF_CONTROL = 15,
        /// <summary>
        /// The four TC limit values, 128 to 131, have no TEMP_ or REPORT_ counterpart. COLOR_TYPE
        /// exists only in the TEMP_ (208) and REPORT_ (240) banks, which also differ by 32.
        /// </summary>
        TC_COOLEST = 128,
        TC_PHYS_COOLEST = 129,
        TC_WARMEST = 130,
        TC_PHYS_WARMEST = 131,
        TEMP_X_COOR = 192,
        TEMP_Y_COOR = 193,
        TEMP_TC = 194,
        TEMP_RED_LEVEL = 201,
        TEMP_GREEN_LEVEL = 202,
        TEMP_BLUE_LEVEL = 203,
        TEMP_WHITE_LEVEL = 204,
        TEMP_AMBER_LEVEL = 205,
        TEMP_FREE_LEVEL = 206,
        TEMP_RGBWAF_CONTROL = 207,
        TEMP_COLOR_TYPE = 208,
        REPORT_X_COOR = 224,
        REPORT_Y_COOR = 225,
        REPORT_TC = 226,
        REPORT_RED_LEVEL = 233,
        REPORT_GREEN_LEVEL = 234,
        REPORT_BLUE_LEVEL = 235,
        REPORT_WHITE_LEVEL = 236,
        REPORT_AMBER_LEVEL = 237,
        REPORT_FREE_LEVEL = 238,
        REPORT_RGBWAF_CONTROL = 239,
        REPORT_COLOR_TYPE = 240

    }

    /// <summary>
    /// Control-device (103) addresses share one byte like CGAddr: short address n is n, group n
    /// is 0x80 + n (0 to 31) and Broadcast is 0xFE.
    /// </summary>
    public enum CDAddr : byte
    {
        /// <summary>
        /// Broadcast is the only named member, so every other control-device address is an unnamed
        /// cast. Its 0xFE differs from CDIns.Broadcast, which is 0xFF.
        /// </summary>
        Broadcast = 0xFE,
    }

    /// <summary>
    /// Vendor commands; each value is a DaliMiriVan row number.
    /// </summary>
    public enum MiriVan
    {
        /// <summary>
        /// All values are explicit. Nothing between 4 and 91 is named, so reordering members does
        /// not change their numbers, and casting an unlisted number gives an unnamed value.
        /// </summary>
        BRANELIX_Start_Test = 1,
        BraviVo_Start = 2,
        BraviVo_Stop = 3,
        BRANELIX_Start_Burn_In = 92,
        BRANELIX_Stop_Burn_In = 93,
        BRANELIX_Reset = 94,
        BRANELIX_Query_Device_Type = 95,
    }

    /// <summary>
    /// Vendor values; each value is a DaliBegValueCmd row number.
    /// </summary>
    public enum BEGValueType
    {
    }

    /// <summary>
    /// The message kind in the low nibble of a received frame's byte 0 (DaliId).
    /// </summary>
    public enum DALI_MSG_TYPE : byte
    {
        /// <summary>
        /// Values come straight from DaliId, so COMMAND is 1 and CONTROL is 3. Other ids, such as
        /// DaliFeedback (2), have no named member here and cast to an unnamed value.
        /// </summary>
        COMMAND = DaliId.DaliCommand,
        CONTROL = DaliId.DaliControl,
    }

    /// <summary>
    /// The data kind in the high nibble of a received frame's byte 1 (DaliRcvType).
    /// </summary>
    public enum DALI_DATA_TYPE : byte
    {
        /// <summary>
        /// Each member copies a DaliRcvType constant, but the names differ. STD_CMD is
        /// AnswerForNormalCmdMyself (7), and DALI_BRANELIX_CMD_RCV is BEGRcv (3). DaliRcvType
        /// values with no match here, such as DirectRsp (1), cast to an unnamed value.
        /// </summary>
        STD_CMD = DaliRcvType.AnswerForNormalCmdMyself,
        BRANELIX_CMD = DaliRcvType.AnswerForMiriVanMyself,
        DALI_CMD_RCV = DaliRcvType.NormalRcv,
        DALI_BRANELIX_CMD_RCV = DaliRcvType.BEGRcv,
        DALI_CMD_TX = DaliRcvType.NormalTransmit,
        DALI_BRANELIX_CMD_TX = DaliRcvType.BEGTransmit,
    }
}

using System.Collections.Generic;

namespace System.IO.DaliInfo
{
    #region Device info

    /// <summary>
    /// Everything known of one device index (0 to 63) on a bus, as DaliInfo's tables hold it.
    /// Every block is created here, so code indexing into a fresh table never meets a null. The
    /// whole graph holds only classes of this namespace, primitive arrays and strings, so it can
    /// be written and read back with BinaryFormatter through a binder that accepts nothing else.
    /// </summary>
    [Serializable]
    public class DEV_INFO
    {
        public DEV_CG_LIGHT_INFO CgLightInfo;          // Standard control gear data (IEC 62386-102)
        public DEV_CG_SWITCH_INFO CgSwitchInfo;        // Switching gear data (device type 7)
        public DEV_CG_CRLIGHT_INFO CgCrLightInfo;      // Colour control gear data (device type 8)
        public DEV_CD_INFO CdInfo;                     // Control device data (IEC 62386-103)
        public DEV_BEG_PB_INFO BegPbInfo;              // Push-button coupler inputs
        public DEV_BEG_SBA_INFO BegSbaInfo;            // Sun-blind actuator channels

        public DEV_INFO()
        {
            CgLightInfo = new DEV_CG_LIGHT_INFO();
            CgSwitchInfo = new DEV_CG_SWITCH_INFO();
            CgCrLightInfo = new DEV_CG_CRLIGHT_INFO();
            CdInfo = new DEV_CD_INFO();
            BegPbInfo = new DEV_BEG_PB_INFO();
            BegSbaInfo = new DEV_BEG_SBA_INFO();
        }
    }

    #endregion

    #region Control gear

    /// <summary>
    /// Standard settings of a lamp's control gear. Levels are held in percent, 0 to 100, and 101
    /// stands for MASK (no level stored).
    /// </summary>
    [Serializable]
    public class DEV_CG_LIGHT_INFO
    {
        /// <summary>
        /// Group membership, bit n set means member of group n (0 to 15).
        /// </summary>
        public ushort DevGroup;
        /// <summary>
        /// Scenes that hold a level, bit n for scene n (0 to 15); the level itself is
        /// DevSceneValues[n].
        /// </summary>
        public ushort DevScene;
        public byte[] DevSceneValues = new byte[16];
        public byte DevMaxLevel;               // Max level in percent
        public byte DevMinLevel;               // Min level in percent
        public byte DevPowerOnLevel;           // Power on level in percent, 101 is MASK
        public byte DevSysFailLevel;           // System failure level in percent, 101 is MASK
        /// <summary>
        /// Fade time code 0 to 15: 0 is no fade, n gives sqrt(2^n)/2 seconds.
        /// </summary>
        public byte DevFadeTime;
        /// <summary>
        /// Fade rate code 1 to 15: n gives 506/sqrt(2^n) steps per second.
        /// </summary>
        public byte DevFadeRate;

        public DEV_CG_LIGHT_INFO()
        {
            DevGroup = 0;                      // No group
            DevScene = 0;                      // No scene stored
            for (int i = 0; i < 16; i++)
                DevSceneValues[i] = 101;       // MASK
            DevMaxLevel = 100;                 // 254, full level
            DevMinLevel = 1;                   // Physical minimum, known once read
            DevPowerOnLevel = 100;             // 254, full level
            DevSysFailLevel = 100;             // 254, full level
            DevFadeTime = 0;                   // No fade
            DevFadeRate = 7;                   // 44.7 steps/s
        }
    }

    /// <summary>
    /// Colour control gear settings (device type 8).
    /// </summary>
    [Serializable]
    public class DEV_CG_CRLIGHT_INFO
    {
        /// <summary>
        /// Mask, not a bit position: bit 1 of the colour type features answer, set when the gear
        /// supports colour temperature (Tc).
        /// </summary>
        public static readonly byte TC_CAPABLE = 0x02;

        /// <summary>
        /// Seven bytes per colour: scenes 0 to 15 at 7*n, the power on colour at 112 and the system
        /// failure colour at 119. Within a block, bytes 1 and 2 hold a Tc value in mirek (low byte
        /// first), or bytes 1 to 3 red, green and blue and byte 4 white.
        /// </summary>
        public byte[] SceneColorValues = new byte[18 * 7];
        /// <summary>
        /// Colour temperature limits in mirek (Kelvin is 1000000 / mirek); 0 means not read.
        /// </summary>
        public ushort TcWarmest;
        public ushort TcCoolest;

        public DEV_CG_CRLIGHT_INFO()
        {
            TcWarmest = 0;
            TcCoolest = 0;
        }
    }

    #endregion

    #region Control device (IEC 62386-103)

    /// <summary>
    /// Control device settings: the device groups, the instances sorted by instance type, and the
    /// vendor blocks of the multi-sensor and the motion master.
    /// </summary>
    [Serializable]
    public class DEV_CD_INFO
    {
        /// <summary>
        /// EventScheme indexes this list: the five event addressing schemes of IEC 62386-103.
        /// </summary>
        public static string[] Scheme = new string[5] { "Instance", "Device", "Device/Instance", "Device Group", "Instance Group" };
        /// <summary>
        /// Event priorities run from 2 to 5, so EventPriority - 2 indexes this list.
        /// </summary>
        public static string[] Priority = new string[4] { "Priority 2 (Highest)", "Priority 3", "Priority 4", "Priority 5 (Lowest)" };

        /// <summary>
        /// Device group membership, bit n set means member of device group n (0 to 31).
        /// </summary>
        public uint DevGroup;
        public byte InstanceNum;               // Number of instances the device reports

        public DEV_CONTROL_DEVICE_MS_INFO MS;      // Occupancy (motion) sensors, instance type 3
        public DEV_CONTROL_DEVICE_LS_INFO LS;      // Light sensors, instance type 4
        public DEV_CONTROL_DEVICE_TEMP_INFO TEMP;  // Temperature sensors
        public DEV_CONTROL_DEVICE_SW_INFO SW;      // Switches (absolute input), instance type 2
        public DEV_CONTROL_DEVICE_PB_INFO PB;      // Push buttons, instance type 1
        public DEV_CONTROL_DEVICE_CS_INFO CS;      // Colour sensors

        public DEV_BRANELIX_MULTISENSOR_INFO BRANELIXMultiSensorInfo;
        public DEV_BELRIDOR_INFO BelriDor;

        public DEV_CD_INFO()
        {
            DevGroup = 0;
            InstanceNum = 0;
            MS = new DEV_CONTROL_DEVICE_MS_INFO();
            LS = new DEV_CONTROL_DEVICE_LS_INFO();
            TEMP = new DEV_CONTROL_DEVICE_TEMP_INFO();
            SW = new DEV_CONTROL_DEVICE_SW_INFO();
            PB = new DEV_CONTROL_DEVICE_PB_INFO();
            CS = new DEV_CONTROL_DEVICE_CS_INFO();
            BRANELIXMultiSensorInfo = new DEV_BRANELIX_MULTISENSOR_INFO();
            BelriDor = new DEV_BELRIDOR_INFO();
        }
    }

    /// <summary>
    /// Instance numbers (0 to 31) of the instances of one type, in the order their data is held in
    /// Instance[] and Proprietary[]. Its own class so the binder of the device info file sees a type
    /// of this assembly; the base list stores the numbers in a byte array.
    /// </summary>
    [Serializable]
    public class DEV_CD_INSTANCE_INDEX : List<byte>
    {
    }

    /// <summary>
    /// The instances of one instance type: their count, their instance numbers and their standard
    /// settings. Position i of InstantIndex and Instance describes the same instance.
    /// </summary>
    [Serializable]
    public class DEV_CD_INSTANCE_TYPE_INFO
    {
        /// <summary>
        /// A control device has at most 32 instances.
        /// </summary>
        public static readonly byte InstanceMax = 32;

        public byte InstantNum;                // Number of instances of this type
        public DEV_CD_INSTANCE_INDEX InstantIndex = new DEV_CD_INSTANCE_INDEX();
        public DEV_CD_INSTANCE_INFO[] Instance = new DEV_CD_INSTANCE_INFO[InstanceMax];

        protected DEV_CD_INSTANCE_TYPE_INFO(byte eventPriority, byte eventFilter)
        {
            InstantNum = 0;
            for (int i = 0; i < InstanceMax; i++)
                Instance[i] = new DEV_CD_INSTANCE_INFO(eventPriority, eventFilter);
        }
    }

    /// <summary>
    /// Standard instance variables of IEC 62386-103.
    /// </summary>
    [Serializable]
    public class DEV_CD_INSTANCE_INFO
    {
        public byte InstanceActive;            // 1 when the instance is enabled
        /// <summary>
        /// Primary instance group as a mask, bit n for group n (0 to 31); 0 when none (MASK).
        /// </summary>
        public uint InstancePrimaryGroup;
        public byte EventScheme;               // Index into DEV_CD_INFO.Scheme
        public byte EventPriority;             // 2 (highest) to 5 (lowest)
        public byte EventFilter;               // Bit n enables event n, named by the type's FilterDisplay

        public DEV_CD_INSTANCE_INFO(byte eventPriority, byte eventFilter)
        {
            InstanceActive = 1;                // Enabled
            InstancePrimaryGroup = 0;          // MASK
            EventScheme = 0;                   // Instance addressing
            EventPriority = eventPriority;
            EventFilter = eventFilter;
        }
    }

    /// <summary>
    /// Timers and settings of one instance beyond the standard instance variables; each instance
    /// type uses its own part of them.
    /// </summary>
    [Serializable]
    public class DEV_CD_PROPRIETARY_INFO
    {
        public byte ReportTimer;               // Sensors: repeat time of the report, 0 disables
        public byte DeadtimeTimer;             // Sensors: minimum time between two events, 0 disables
        public byte HoldTimer;                 // Occupancy sensor: time to stay occupied after the last movement
        public byte Hystersis;                 // Light sensor: hysteresis in percent
        public byte HystersisMin;              // Light sensor: minimum hysteresis in lux
        public byte ShortMultiplier;           // Push button: short press time
        public byte DoubleMultiplier;          // Push button: double press time
        public byte RepeatMultiplier;          // Push button: long press repeat time
        public byte StuckMultiplier;           // Push button: stuck time in seconds

        public DEV_CD_PROPRIETARY_INFO()
        {
            ReportTimer = 0;
            DeadtimeTimer = 0;
            HoldTimer = 0;
            Hystersis = 0;
            HystersisMin = 0;
            ShortMultiplier = 0;
            DoubleMultiplier = 0;
            RepeatMultiplier = 0;
            StuckMultiplier = 0;
        }
    }

    /// <summary>
    /// Occupancy (motion) sensor instances (IEC 62386-303).
    /// </summary>
    [Serializable]
    public class DEV_CONTROL_DEVICE_MS_INFO : DEV_CD_INSTANCE_TYPE_INFO
    {
        /// <summary>
        /// Entry n names event filter bit n.
        /// </summary>
        public static string[] FilterDisplay = new string[8] { "Occupied", "Vacant", "Repeat", "Movement", "No Movement", "Reserved 5", "Reserved 6", "Reserved 7" };

        public DEV_CD_PROPRIETARY_INFO[] Proprietary = new DEV_CD_PROPRIETARY_INFO[InstanceMax];

        // Priority 4; occupied, vacant and repeat events enabled.
        public DEV_CONTROL_DEVICE_MS_INFO() : base(4, 0x07)
        {
            for (int i = 0; i < InstanceMax; i++)
            {
                Proprietary[i] = new DEV_CD_PROPRIETARY_INFO();
                Proprietary[i].ReportTimer = 20;       // 20 s
                Proprietary[i].DeadtimeTimer = 2;      // 2 x 50 ms
                Proprietary[i].HoldTimer = 90;         // 90 x 10 s, 15 minutes
            }
        }
    }

    /// <summary>
    /// Light sensor instances (IEC 62386-304).
    /// </summary>
    [Serializable]
    public class DEV_CONTROL_DEVICE_LS_INFO : DEV_CD_INSTANCE_TYPE_INFO
    {
        /// <summary>
        /// Entry n names event filter bit n.
        /// </summary>
        public static string[] FilterDisplay = new string[8] { "Illuminance Level", "Reserved 1", "Reserved 2", "Reserved 3", "Reserved 4", "Reserved 5", "Reserved 6", "Reserved 7" };

        public DEV_CD_PROPRIETARY_INFO[] Proprietary = new DEV_CD_PROPRIETARY_INFO[InstanceMax];

        // Priority 5; the illuminance level event enabled.
        public DEV_CONTROL_DEVICE_LS_INFO() : base(5, 0x01)
        {
            for (int i = 0; i < InstanceMax; i++)
            {
                Proprietary[i] = new DEV_CD_PROPRIETARY_INFO();
                Proprietary[i].ReportTimer = 30;       // 30 s
                Proprietary[i].DeadtimeTimer = 30;     // 30 x 50 ms
                Proprietary[i].Hystersis = 5;          // 5%
                Proprietary[i].HystersisMin = 5;       // 5 lux
            }
        }
    }

    /// <summary>
    /// Temperature sensor instances.
    /// </summary>
    [Serializable]
    public class DEV_CONTROL_DEVICE_TEMP_INFO : DEV_CD_INSTANCE_TYPE_INFO
    {
        /// <summary>
        /// Entry n names event filter bit n.
        /// </summary>
        public static string[] FilterDisplay = new string[8] { "Temperature", "Reserved 1", "Reserved 2", "Reserved 3", "Reserved 4", "Reserved 5", "Reserved 6", "Reserved 7" };

        public DEV_CD_PROPRIETARY_INFO[] Proprietary = new DEV_CD_PROPRIETARY_INFO[InstanceMax];

        // Priority 5; the temperature event enabled.
        public DEV_CONTROL_DEVICE_TEMP_INFO() : base(5, 0x01)
        {
            for (int i = 0; i < InstanceMax; i++)
            {
                Proprietary[i] = new DEV_CD_PROPRIETARY_INFO();
                Proprietary[i].ReportTimer = 30;       // 30 s
                Proprietary[i].DeadtimeTimer = 30;     // 30 x 50 ms
            }
        }
    }

    /// <summary>
    /// Switch instances, absolute input devices (IEC 62386-302).
    /// </summary>
    [Serializable]
    public class DEV_CONTROL_DEVICE_SW_INFO : DEV_CD_INSTANCE_TYPE_INFO
    {
        /// <summary>
        /// Entry n names event filter bit n.
        /// </summary>
        public static string[] FilterDisplay = new string[8] { "Position", "Reserved 1", "Reserved 2", "Reserved 3", "Reserved 4", "Reserved 5", "Reserved 6", "Reserved 7" };

        public DEV_CD_PROPRIETARY_INFO[] Proprietary = new DEV_CD_PROPRIETARY_INFO[InstanceMax];

        // Priority 3; the position event enabled.
        public DEV_CONTROL_DEVICE_SW_INFO() : base(3, 0x01)
        {
            for (int i = 0; i < InstanceMax; i++)
            {
                Proprietary[i] = new DEV_CD_PROPRIETARY_INFO();
                Proprietary[i].ReportTimer = 20;       // 20 s
                Proprietary[i].DeadtimeTimer = 2;      // 2 x 50 ms
            }
        }
    }

    /// <summary>
    /// Push button instances (IEC 62386-301).
    /// </summary>
    [Serializable]
    public class DEV_CONTROL_DEVICE_PB_INFO : DEV_CD_INSTANCE_TYPE_INFO
    {
        /// <summary>
        /// Entry n names event filter bit n.
        /// </summary>
        public static string[] FilterDisplay = new string[8] { "Button Released", "Button Pressed", "Short Press", "Double Press", "Long Press Start", "Long Press Repeat", "Long Press Stop", "Button Stuck/Free" };

        public DEV_CD_PROPRIETARY_INFO[] Proprietary = new DEV_CD_PROPRIETARY_INFO[InstanceMax];

        // Priority 3; short press, the long press events and stuck/free enabled.
        public DEV_CONTROL_DEVICE_PB_INFO() : base(3, 0xF4)
        {
            for (int i = 0; i < InstanceMax; i++)
            {
                Proprietary[i] = new DEV_CD_PROPRIETARY_INFO();
                Proprietary[i].ShortMultiplier = 25;   // 25 x 20 ms, 500 ms
                Proprietary[i].DoubleMultiplier = 15;  // 15 x 20 ms, 300 ms
                Proprietary[i].RepeatMultiplier = 8;   // 8 x 20 ms, 160 ms
                Proprietary[i].StuckMultiplier = 20;   // 20 s
            }
        }
    }

    /// <summary>
    /// Colour sensor instances; they have no timers beyond the standard instance variables.
    /// </summary>
    [Serializable]
    public class DEV_CONTROL_DEVICE_CS_INFO : DEV_CD_INSTANCE_TYPE_INFO
    {
        /// <summary>
        /// Entry n names event filter bit n.
        /// </summary>
        public static string[] FilterDisplay = new string[8] { "Colour", "Reserved 1", "Reserved 2", "Reserved 3", "Reserved 4", "Reserved 5", "Reserved 6", "Reserved 7" };

        // Priority 5; the colour event enabled.
        public DEV_CONTROL_DEVICE_CS_INFO() : base(5, 0x01)
        {
        }
    }

    /// <summary>
    /// Multi-sensor settings, held as a motion slave.
    /// </summary>
    [Serializable]
    public class DEV_BRANELIX_MULTISENSOR_INFO
    {
        public DEV_MOTION_INFO_SLAVE MotionSlaveInfo;

        public DEV_BRANELIX_MULTISENSOR_INFO()
        {
            MotionSlaveInfo = new DEV_MOTION_INFO_SLAVE();
        }
    }

    /// <summary>
    /// Motion master settings of the BelriDor control device.
    /// </summary>
    [Serializable]
    public class DEV_BELRIDOR_INFO
    {
        public DEV_MOTION_INFO_MASTER MotionMasterInfo;

        public DEV_BELRIDOR_INFO()
        {
            MotionMasterInfo = new DEV_MOTION_INFO_MASTER();
        }
    }

    #endregion

    #region Push-button coupler

    /// <summary>
    /// The four inputs of a push-button coupler.
    /// </summary>
    [Serializable]
    public class DEV_BEG_PB_INFO
    {
        public DEV_PB_PARTIAL_INFO[] PB = new DEV_PB_PARTIAL_INFO[4];

        public DEV_BEG_PB_INFO()
        {
            for (int i = 0; i < 4; i++)
                PB[i] = new DEV_PB_PARTIAL_INFO();
        }
    }

    /// <summary>
    /// One input of a push-button coupler. A push button (ControlType 0) runs CommandByShort on a
    /// short press and CommandByLong on a long press; a switch (ControlType 1) runs CommandByShort
    /// when it closes and CommandByLong when it opens. Both commands use the same action codes.
    /// </summary>
    [Serializable]
    public class DEV_PB_PARTIAL_INFO
    {
        /// <summary>
        /// ControlType indexes this list.
        /// </summary>
        public static string[] ControlTypeString = new string[2] { "Push Button", "Switch" };
        /// <summary>
        /// CommandByShort indexes this list: action codes 0 to 10 in code order.
        /// </summary>
        public static string[] FormerShortPressString = new string[11] { "Toggle On/Off", "On", "On With Follow-Up Time", "Go To Scene", "Toggle Scene/Off", "Go To Level",
                                                                         "Off", "Dim Up", "Dim Down", "Toggle Dim Up/Down", "Toggle Level/Off" };
        /// <summary>
        /// The same action codes in display order: codes 0 to 5 at entries 0 to 5, code 10 at
        /// entry 6 and codes 6 to 9 at entries 7 to 10.
        /// </summary>
        public static string[] FormerLongPressString = new string[11] { "Toggle On/Off", "On", "On With Follow-Up Time", "Go To Scene", "Toggle Scene/Off", "Go To Level",
                                                                        "Toggle Level/Off", "Off", "Dim Up", "Dim Down", "Toggle Dim Up/Down" };
        public static string[] PowerOnBehaviorString = new string[3] { "No Action", "On", "Off" };

        public byte ControlType;               // 0: push button, 1: switch
        public byte TargetAddress;             // Group 0 to 15, 16 is broadcast
        public byte CommandByShort;            // Action code on short press or on closing
        public byte CommandByLong;             // Action code on long press or on opening
        public byte DapcValue;                 // Level in percent for the level actions
        public byte SceneNumber;               // Scene 0 to 15 for the scene actions
        public byte FollowUpActive;            // 1 switches off after the follow-up time
        public byte FollowUpTimeMinute;
        public byte FollowUpTimeSecond;
        public byte LongPressDuration;         // Press time that counts as a long press
        public byte PowerOn;                   // Index into PowerOnBehaviorString

        public DEV_PB_PARTIAL_INFO()
        {
            ControlType = 0;                   // Push button
            TargetAddress = 16;                // BC
            CommandByShort = 0;                // Toggle On/Off
            CommandByLong = 9;                 // Toggle Dim Up/Down
            DapcValue = 100;                   // 100%
            SceneNumber = 0;
            FollowUpActive = 0;
            FollowUpTimeMinute = 0;
            FollowUpTimeSecond = 30;           // 30 s
            LongPressDuration = 5;
            PowerOn = 0;                       // No Action
        }
    }

    #endregion

    #region Sun-blind actuator

    /// <summary>
    /// The four channels of a sun-blind actuator.
    /// </summary>
    [Serializable]
    public class DEV_BEG_SBA_INFO
    {
        public byte ManualOperation;           // 1 when the local buttons may move the blinds
        public DEV_SBA_PARTIAL_INFO[] SbaCh = new DEV_SBA_PARTIAL_INFO[4];

        public DEV_BEG_SBA_INFO()
        {
            ManualOperation = 1;               // Active
            for (int i = 0; i < 4; i++)
                SbaCh[i] = new DEV_SBA_PARTIAL_INFO();
        }
    }

    /// <summary>
    /// One channel of a sun-blind actuator. Positions are in percent. The reactions to power on,
    /// system failure, lock, unlock and central off index SbaReactionString; the reaction
    /// "Go To Position" moves to the blind and slat positions stored beside it.
    /// </summary>
    [Serializable]
    public class DEV_SBA_PARTIAL_INFO
    {
        /// <summary>
        /// WorkMode indexes this list; only a venetian blind has slats.
        /// </summary>
        public static string[] SbaWorkModeString = new string[2] { "Venetian Blind", "Roller Shutter" };
        public static string[] SbaReactionString = new string[5] { "No Reaction", "Up", "Down", "Stop", "Go To Position" };
        /// <summary>
        /// SlatReaction indexes this list; "Go To Position" uses SlatPosition.
        /// </summary>
        public static string[] SbaSlatReactionString = new string[3] { "No Reaction", "Restore Previous Position", "Go To Position" };

        public byte WorkMode;                  // Index into SbaWorkModeString
        /// <summary>
        /// Group membership, bit n set means member of group n (0 to 15).
        /// </summary>
        public ushort Group;
        public byte ListenBc;                  // 1 when the channel reacts to broadcast
        /// <summary>
        /// Per scene 0 to 15: 1 when the scene is stored, and its blind and slat positions.
        /// </summary>
        public byte[] SceneActive = new byte[16];
        public byte[] SceneHeightValues = new byte[16];
        public byte[] SceneSlatValues = new byte[16];

        public byte PowerOnBehavior;
        public byte PowerOnBlindPosition;
        public byte PowerOnSlatPosition;
        public byte SysFailLevel;              // Reaction to system failure
        public byte SysFailBlindPosition;
        public byte SysFailSlatPosition;
        public byte LockReaction;
        public byte LockBlindPosition;
        public byte LockSlatPosition;
        public byte UnlockReaction;
        public byte UnlockBlindPosition;
        public byte UnlockSlatPosition;
        public byte CentralOff;                // Reaction to central off
        public byte CentralOffBlindPosition;
        public byte CentralOffSlatPosition;

        public byte SlatReaction;              // Index into SbaSlatReactionString
        public byte SlatPosition;
        public byte SlatDuration;              // Time to turn the slats fully
        public byte MoveTimeUp;                // Travel time fully down to fully up
        public byte MoveTimeDown;              // Travel time fully up to fully down
        public byte Pause;                     // Pause before a change of direction
        public byte StartUpDelay;
        public byte StepTime;

        public DEV_SBA_PARTIAL_INFO()
        {
            WorkMode = 0;                      // Venetian blind
            Group = 0;                         // No group
            ListenBc = 1;                      // Active
            for (int i = 0; i < 16; i++)
            {
                SceneActive[i] = 0;            // Not stored
                SceneHeightValues[i] = 0;
                SceneSlatValues[i] = 0;
            }

            PowerOnBehavior = 0;               // No Reaction
            PowerOnBlindPosition = 0;
            PowerOnSlatPosition = 0;
            SysFailLevel = 0;
            SysFailBlindPosition = 0;
            SysFailSlatPosition = 0;
            LockReaction = 0;
            LockBlindPosition = 0;
            LockSlatPosition = 0;
            UnlockReaction = 0;
            UnlockBlindPosition = 0;
            UnlockSlatPosition = 0;
            CentralOff = 0;
            CentralOffBlindPosition = 0;
            CentralOffSlatPosition = 0;

            SlatReaction = 0;                  // No Reaction
            SlatPosition = 0;
            SlatDuration = 0;
            MoveTimeUp = 0;
            MoveTimeDown = 0;
            Pause = 0;
            StartUpDelay = 0;
            StepTime = 0;
        }
    }

    #endregion
}

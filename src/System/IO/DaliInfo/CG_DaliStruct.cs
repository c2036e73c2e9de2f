namespace System.IO.DaliInfo
{
    [Serializable]
    public class DEV_MOTION_INFO_SLAVE
    {
        public byte OperationMode;             // Operation mode of MS (Motion Sensor, Light Sensor, And Motion & Light Sensor)
        public byte MotionCycleMinute;         // Controls number of minutes MS at ON
        public byte MotionCycleSecond;         // Controls number of seconds MS at ON : normally 10 seconds
        public byte LuxMode;                   // Lum sense type (Periodical or Threshold)
        public byte LuxCycleMinute;            // LuxCycle measured to send
        public byte LuxCycleSecond;            // 5 secondes
        /// <summary>
        /// int rather than byte because the threshold can exceed 255 lux.
        /// </summary>
        public int LuxThreshold;               // Lux sense threshold. Unit : LUX, Range : 0~2000
        public byte TargetAddress;             // Communication address of MS, need to consistent with MASTER's MotionTargetAddress

        public byte MotionSensitivity;         // PIR specific: Motion sensitivity

        /// <summary>
        /// MK8 V3.0:Motion sensitivity for each detection zone: Short/Middle/Long/Up
        /// </summary>
        public byte[] MotionMultiSensitivity = new byte[4];
        public byte ReflectionFactor;          // Configuration for Lux convert. Depends on the sensor maked by OSRAM and the sensor mounted location
        public byte[] CalibrationFactor = new byte[2];
        public byte BRANELIXMotionSend;             // Set it to "True", the MS will send Dali forward frame except sending a PIR motion status ecah "MotionCycle+1" seconds
        public byte InternalWeight;            // Weight of this MS to calculate Lum mix
        public byte LedIndication;
        /// <summary>
        /// TargetAddress indexes this list: 0 to 15 select a group and 16 selects broadcast.
        /// </summary>
        public static string[] TargetAddressString = new string[17] { "Group 0", "Group 1", "Group 2", "Group 3", "Group 4", "Group 5", "Group 6", "Group 7", "Group 8", "Group 9", "Group 10", "Group 11", "Group 12", "Group 13", "Group 14", "Group 15", "BC" };
        public static string[] SlaveModeString = new string[3] { "Motion Sensor", "Light Sensor", "Motion & Light Sensor" };
        public static string[] LuxModeString = new string[2] { "Periodically", "Threshold" };
        public static string[] FormerMotionSensitivityString = new string[3] { "High", "Middle", "Low" };
        /// <summary>
        /// Four entries including Off; the three-entry list below is the older sensitivity set
        /// without Off.
        /// </summary>
        public static string[] MotionSensitivityString = new string[4] { "High", "Middle", "Low","Off" };
        /// <summary>
        /// ReflectionFactor indexes this list or the descriptive list below; both have five entries
        /// in the same order.
        /// </summary>
        public static string[] ReflectionFactorString = new string[] { "1", "1/2", "1/3", "1/4", "1/5" };
        public static string[] ReflectionFactorStringDca = new string[] { "Very Bright", "Bright", "Medium", "Dark", "Very Dark" };
        /// <summary>
        /// InternalWeight steps by 0.1, so index 5 reads as 0.5 and index 10 as 1.
        /// </summary>
        public static string[] InternalWeightString = new string[] { "0", "0.1", "0.2", "0.3", "0.4", "0.5", "0.6", "0.7", "0.8", "0.9", "1" };
        public DEV_MOTION_INFO_SLAVE()
        {
            OperationMode = 0;         //Motion sensor
            MotionCycleMinute = 0;
            MotionCycleSecond = 10;     //10 seconds
            LuxCycleMinute = 0;
            LuxCycleSecond = 5;
            LuxMode = 0;               //Periodically
            LuxThreshold = 20;         //20 LUX
            // Index 16 of TargetAddressString, the broadcast entry.
            TargetAddress = 16;        //BC
            MotionSensitivity = 0;     //Detecting range is High

            // Every zone starts at 255, outside the four MotionSensitivityString entries.
            for (int i = 0; i < 4; i++)
                MotionMultiSensitivity[i] = 255;

            ReflectionFactor = 0;      //Fully reflection
            // Both calibration bytes start at 255.
            for (int i = 0; i < 2; i++)
                CalibrationFactor[i] = 255;

            BRANELIXMotionSend = 1;         //send BRANELIX new telegrmme
            // 255 is outside InternalWeightString's eleven entries, so it does not map to any
            // listed weight.
            InternalWeight = 255;      //default weight for MS to generate light mix, the unit is 0.1, 0~1
            LedIndication = 0;
        }
    }

    [Serializable]
    public class DEV_MOTION_INFO_MASTER
    {
        /// <summary>
        /// OperationMode indexes MasterModeString or OutdoorMasterModeString, both three entries.
        /// </summary>
        public byte OperationMode;               // Operation mode of MM : Manual, Semi_Auto, Master Off

        public byte OutputType;                  // Output control type (Regulating or Switching)
        public byte OrientationLight;            // ContrOLmode of the Channel (Ch2) used to drive the orientation lamp : Permanent or With Time Restriction
        public byte PowerOnBehavior;             // Lamp restore ON/OFF state at the time of power-on reset
        public int FollowUpTime;                 // Time for the Motion Master stays-on while no motion has been detectd

        public byte SwitchOnLevel;               // Light output level of the lamp when MM is ON
        /// <summary>
        /// One row per block of eight PSUs, five rows in all, matching SwitchOnNum. Each row holds
        /// a 16-bit value and an 8-bit value; 0xFFFF and 0xFF are the defaults restored by the
        /// constructor.
        /// </summary>
        public int[][] OutdoorSwitchOnLevel = new int[][] {    new int[2]{65535, 255},  // 1-8 PSU                            0XFFFF 0XFF
                                                               new int[2]{65535, 255},  // 9-16 PSU
                                                               new int[2]{65535, 255},  // 17-24 PSU
                                                               new int[2]{65535, 255},  // 25-32 PSU
                                                               new int[2]{65535, 255}   // 33-40 PSU
                                                          };
        /// <summary>
        /// Number of rows in OutdoorSwitchOnLevel; the constructor loop depends on the two
        /// agreeing.
        /// </summary>
        public static readonly byte SwitchOnNum = 5;
                                                              // Outdoor SPECIAL BEHA
        public int SetValueBrightness;           // Set value brightness limit for bright condition

        public byte OrientationLightLevel;       // Orientation Channel Level, Only used in orientation lamp permanent on mode

        public int OrientationLightTime;         // Orientation Light ON time, NOT used at this moment.
        public byte LockingLevel;                // "Lux Control Locking Level", "Normal Mode"
        public byte UnlockingLevel;              // "Lux Control Unlocking Level" , "Normal Mode"
        /// <summary>
        /// ExternalTriggerNum elements; each holds an index into ExternalTriggerString.
        /// </summary>
        public int[] ExternalTrigger = new int[17];    // Define outside trigger behavior;
        public static readonly byte ExternalTriggerNum = 17;
        /// <summary>
        /// Each element holds an index into GoToSceneString.
        /// </summary>
        public int[] GoToScene = new int[16];  // Define outside trigger executing scene;
        public byte BurnInTime;                // Burning time for lamp at powering on

        public byte OffsetActive;              // Active workarround for lamp calorimatic caracteritic non-linear timely change, 0:No , 1:Yes
        public byte OffsetBrightness;          // Workarround offset amount. 25% for example

        public byte RegulateSpeed;              // Regulate speed change The pre_level: fast, middle, slow
        /// <summary>
        /// Unit is 100 ms, so the default of 10 gives one second.
        /// </summary>
        public byte RegulateLag;                // The unit is 100ms, for example 3s is the value of 30.

        public byte OffsetActiveCh1Ch3;        // Active workarround for lamp calorimatic caracteritic non-linear timely change, 0:No , 1:Yes
        public byte OffsetBrightnessCh1Ch3;    // Workarround offset amount. 25% for example

        public byte BoardActive;               // Control mode of the Channel (Ch3) used to drive the board lamp: Fully-atic, Semi-atic
        public byte BoardLightMode;            // Mode used to drive the board lamp: Fully Automatic, Semi-Automatic
        public byte BoardLightOutputType;      // Board light output type (Switching or Regulating with main light)
        public byte PbMainLightActive;         // Control mode of the Channel (Ch3) used to drive the boardlite lamp:On, Off

        public int SwitchOffHys;               // Switch off hysteresis

        public int DelayOnTime;                // Delay time for switch on action of main lamp
        public int DelayOffTime;               // Delay time for switch off of the main lamp
        public byte CentralOffBehavior;        //Central Off Behavior
        public byte TransientTime;             // Transient Time, Range 1~15, 0~7 is disable

        public byte TooBrightActive;           // When the Active is set to ON, the system will turn off the lamp when the ambi-lux reaches the setting value.
        public byte MinLevel;                  // Min output level
        public byte MaxLevel;                  // Max output level


        // Display string
        public static string[] MasterModeString = new string[3] { "Fully-Automatic", "Semi-Automatic", "Cds" };
        public static string[] BoardModeString = new string[2] { "Fully-Automatic", "Semi-Automatic"};
        public static string[] OutdoorMasterModeString = new string[3] { "Fully-Automatic Mode", "Semi-Automatic Mode", "Master Mode Off" };
        public static string[] OutputTypeString = new string[2] { "Regulating", "Switching" };
        /// <summary>
        /// SwitchOnLevel is an index into this list; index 0 is 100% and the last entry selects a
        /// calculated level.
        /// </summary>
        public static string[] SwitchOnLevelString = new string[] { "100%", "90%", "80%", "70%", "60%", "50%", "40%", "30%", "20%", "10%", "5%", "Calculated" };
        public static string[] OrienControlString = new string[2] { "Permanent", "With Time Restriction" };
        public static string[] RegulateSpeedString = new string[] { "Fast", "Middle", "Slow" };
        /// <summary>
        /// LockLevelString and UnlockLevelString share the same entries, so an index valid in one
        /// is valid in the other.
        /// </summary>
        public static string[] LockLevelString = new string[] { "100%", "90%", "80%", "70%", "60%", "50%", "40%", "30%", "20%", "10%", "5%", "Off", "None" };
        public static string[] UnlockLevelString = new string[] { "100%", "90%", "80%", "70%", "60%", "50%", "40%", "30%", "20%", "10%", "5%", "Off", "None" };
        public static string[] PowerOnBehaviorString = new string[3] { "No Action", "On", "Off" };
        public static string[] ExternalTriggerString = new string[3] { "Main Light", "Orien. Light", "MASK" };
        public static string[] GoToSceneString = new string[4] { "Lock", "Unlock", "Auto Off", "MASK" };
        public static string[] OffsetValueString = new string[7] { "-30%", "-25%", "-20%", "-15%", "-10%", "-5%", "0%" };

        public static string[] BoardOutputTypeString = new string[2] { "Regulating with Channel 1", "Switching" };
        public static string[] CentralOffBehaviorString = new string[2] { "Instantly", "Delayed" };
        /// <summary>
        /// Index 0 disables the transient; from index 1 each step multiplies the time by about the
        /// square root of two, for example 2.0s, 2.8s, 4.0s.
        /// </summary>
        public static string[] TransientTimeString = new string[16] { "Disable", "0.7s", "1.0s", "1.4s", "2.0s", "2.8s", "4.0s", "5.7s", "8.0s", "11.3s", "16.0s", "22.6s", "32.0s", "45.3s", "64.0s", "90.5s" };
        public static string[] MinMaxLevelString = new string[] { "100%", "90%", "80%", "70%", "60%", "50%", "40%", "30%", "20%", "10%", "5%"};


        public DEV_MOTION_INFO_MASTER()
        {
            OperationMode = 0;

            OutputType = 0;                        // Regulating
            OrientationLight = 0;                  // Permanent
            // Index 1 of PowerOnBehaviorString, On.
            PowerOnBehavior = 1;                   // On
            FollowUpTime = 30;                     // Time of follow up.The time the Motion Master lamp stays-on while no motion has been detecte

            SwitchOnLevel = 0;                     // 100%
            // Writes the same values the field initializer already set, so a fresh object starts
            // from the 0xFFFF / 0xFF row defaults either way.
            for (int i = 0; i < SwitchOnNum; i++)
            {
                OutdoorSwitchOnLevel[i][0] = 65535;//0XFFFF
                OutdoorSwitchOnLevel[i][1] = 255;  //0XFF
            }

            SetValueBrightness = 500;                 // 500 LUX
            OrientationLightLevel = 10;               // 10%
            OrientationLightTime = 60;
            LockingLevel = 100;                       // 100LUX
            UnlockingLevel = 100;                     // 100LUX
            // Seventeen matches ExternalTrigger's length and ExternalTriggerNum; 0 is the first
            // ExternalTriggerString entry.
            for (int i = 0; i < 17; i++)
                ExternalTrigger[i] = 0;               // Main Light
            // Sixteen matches GoToScene's length; 0 is the first GoToSceneString entry.
            for (int i = 0; i < 16; i++)
                GoToScene[i] = 0;                     // Lock
            BurnInTime = 100;                         // No burning

            OffsetActive = 0;                         // NO
            OffsetBrightness = 15;                    // 15%
            RegulateSpeed = 0;                        //The pre_level: fast
            // Ten steps of 100 ms, one second.
            RegulateLag = 10;

            OffsetActiveCh1Ch3 = 0;                   // NO
            OffsetBrightnessCh1Ch3 = 15;              // 15%

            BoardActive = 0;                          // Auto
            BoardLightMode = 0;                       // Auto
            // Index 1 of BoardOutputTypeString, Switching.
            BoardLightOutputType = 1;                 // Switching
            PbMainLightActive = 0;                    // OFF

            SwitchOffHys = 50;                        // 50 LUX

            DelayOnTime = 20;
            DelayOffTime = 600;
            CentralOffBehavior = 0;
            // Index 1, the shortest enabled step in TransientTimeString.
            TransientTime = 1;

            TooBrightActive = 1;                      // ON
            MinLevel = 5;
            MaxLevel = 100;

        }
    }

#region 

    [Serializable]
    public class DEV_MOTION_INFO_TW
    {
        #region Constructors
        public DEV_MOTION_INFO_TW()
        {
            Year = 2000;
            Month = 1;
            Week = 6;
            Day = 1;
            Hour = 0;
            Minute = 0;
            Second = 0;
            DayLightSavingTime = 0;
            ColorTemperatureOffset = 0;
            ColorScene = 0;

            for (int i = 0; i < SceneNum; i++)
            {

                // The default schedule for ColorScene is copied into the editable Change_* arrays;
                // ColorScene must stay below ColorSceneString.Length (5) or the
                // Default_ColorTemperature lookup throws.
                Change_Hour[i] = Default_ColorTemperature[ColorScene][i].Change_Hour;
                Change_Minute[i] = Default_ColorTemperature[ColorScene][i].Change_Minute;
                Change_Temperature[i] = Default_ColorTemperature[ColorScene][i].Change_Temperature;

            }
            // BC_Change_* hold eight rows but only ColorSceneString.Length rows (five) are filled
            // here; rows 5 to 7 keep their zeroes.
            for (int j = 0; j < ColorSceneString.Length; j++)
            {
                for (int i = 0; i < SceneNum; i++)
                {
                    BC_Change_Hour[j][i] = Default_ColorTemperature[j][i].Change_Hour;
                    BC_Change_Minute[j][i] = Default_ColorTemperature[j][i].Change_Minute;
                    BC_Change_Temperature[j][i] = Default_ColorTemperature[j][i].Change_Temperature;
                }

            }
        }

        #endregion

        #region member fileds
        public int Year;
        public byte Month;
        public byte Week;
        public byte Day;
        public byte Hour;
        public byte Minute;
        public byte Second;
        public byte DayLightSavingTime;
        public int ColorTemperatureOffset;
        public byte ColorScene;
        public int[] Change_Hour = new int[SceneNum];
        public int[] Change_Minute = new int[SceneNum];
        public int[] Change_Temperature = new int[SceneNum];
        /// <summary>
        /// The outer index is the colour scene and the inner index the change point, so [j][i]
        /// mirrors Default_ColorTemperature[j][i].
        /// </summary>
        public int[][] BC_Change_Hour = new int[][] { new int[SceneNum],
                                                      new int[SceneNum],
                                                      new int[SceneNum],
                                                      new int[SceneNum],
                                                      new int[SceneNum],
                                                      new int[SceneNum],
                                                      new int[SceneNum],
                                                      new int[SceneNum]};
        public int[][] BC_Change_Minute = new int[][] { new int[SceneNum],
                                                        new int[SceneNum],
                                                        new int[SceneNum],
                                                        new int[SceneNum],
                                                        new int[SceneNum],
                                                        new int[SceneNum],
                                                        new int[SceneNum],
                                                        new int[SceneNum]};
        public int[][] BC_Change_Temperature = new int[][] { new int[SceneNum],
                                                             new int[SceneNum],
                                                             new int[SceneNum],
                                                             new int[SceneNum],
                                                             new int[SceneNum],
                                                             new int[SceneNum],
                                                             new int[SceneNum],
                                                             new int[SceneNum]};
        //struct field.
        public struct ColorTemperatureStruct
        {
            public int Change_Hour;
            public int Change_Minute;
            public int Change_Temperature;

            //Constructor
            public ColorTemperatureStruct(int Change_Hour,int Change_Minute,int Change_Temperature)
            {
                this.Change_Hour = Change_Hour;
                this.Change_Minute = Change_Minute;
                this.Change_Temperature = Change_Temperature;
            }
           
        }


        /// <summary>
        /// Sizes every per-scene array in this class; each Default_ColorTemperature row must hold
        /// this many entries or the constructor loops index past them.
        /// </summary>
        public static readonly byte SceneNum = 8;
        public static string[] DstString = new string[5] { "Western Europe DST", "Central Europe DST", "Eastern Europe DST", "USA and Canada DST", "No DST" };
        public static string[] ColorSceneString = new string[5] { "User Defined", "Classroom", "Office", "Home", "Adult Education" };
        /// <summary>
        /// One row per entry of ColorSceneString, in the same order, each with exactly SceneNum (8)
        /// change points. A point of 255,255,255 marks an unused slot after the last real change.
        /// </summary>
        public static ColorTemperatureStruct[][] Default_ColorTemperature = new ColorTemperatureStruct[][] {

                /******No.0 : User Defined*******/
            new ColorTemperatureStruct[8]{
                 //   Hour  Minute  CT
                new ColorTemperatureStruct( 8, 0,126),
                new ColorTemperatureStruct( 8, 10,80),
                new ColorTemperatureStruct( 9, 55,120),
                new ColorTemperatureStruct( 10,40,54),
                new ColorTemperatureStruct( 11,45,80),
                new ColorTemperatureStruct( 14,0, 126),
                new ColorTemperatureStruct( 14,10,80),
                new ColorTemperatureStruct( 16,20,54)},
                /********* End *********/

                /******No.1 : Class Room********/
            new ColorTemperatureStruct[8]{
                new ColorTemperatureStruct( 8, 0, 126),
                new ColorTemperatureStruct( 8, 10,80),
                new ColorTemperatureStruct( 9, 55,120),
                new ColorTemperatureStruct( 10,40,54),
                new ColorTemperatureStruct( 11,45,80),
                new ColorTemperatureStruct( 14,0, 126),
                new ColorTemperatureStruct( 14,10,80),
                new ColorTemperatureStruct( 16,20,54)},
                /********* End *********/


                 /******No.2 : Office ********/
            new ColorTemperatureStruct[8]{
                new ColorTemperatureStruct( 8, 0, 126),
                new ColorTemperatureStruct( 10,0, 90),
                new ColorTemperatureStruct( 12,0, 60),
                new ColorTemperatureStruct( 13,0, 126),
                new ColorTemperatureStruct( 14,0, 90),
                new ColorTemperatureStruct( 18,0, 60),
                new ColorTemperatureStruct( 20,10,60),
                new ColorTemperatureStruct( 255,255,255)},
                /********* End *********/

                /******No.3 : Home ********/
            new ColorTemperatureStruct[8]{
                new ColorTemperatureStruct( 8, 0, 126),
                new ColorTemperatureStruct( 12,0, 90),
                new ColorTemperatureStruct( 18,0, 60),
                new ColorTemperatureStruct( 21,0, 54),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255)},
                /********* End *********/

                /******No.4 : Adult Education ********/
            new ColorTemperatureStruct[8]{
                new ColorTemperatureStruct( 19,0, 60),
                new ColorTemperatureStruct( 21,0, 54),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255),
                new ColorTemperatureStruct( 255,255,255)}
                /********* End *********/
                 };

        #endregion


        /// <summary>
        /// Each loop writes every entry back onto itself, so the arrays keep the same contents
        /// after the call.
        /// </summary>
        public static void GenerateString()
        {

            byte i = 0;
            while (i < DstString.Length)
            {
                DstString[i] = DstString[i];
                i++;
            }
           
            i = 0;
            while (i < ColorSceneString.Length)
            {
                ColorSceneString[i] = ColorSceneString[i];
                i++;
            }
          
        
        }


    }
    #endregion

    [Serializable]
    public class DEV_CG_CONVERTER_INFO
    {

        /// <summary>
        /// Bit positions within Feature, not masks; test with 1 &lt;&lt; constant.
        /// </summary>
        public static readonly byte FEATURE_0_10V_SUPPORTED = 0;
        public static readonly byte FEATURE_INTERNAL_PULLUP_SUPPORTED = 1;
        public static readonly byte FEATURE_DETECT_OUTPUT_FAULT_SUPPORTED = 2;
        public static readonly byte FEATURE_MAIN_RELAY_SUPPORTED = 3;
        public static readonly byte FEATURE_OUTPUT_LEVEL_BE_QUERIED_SUPPORTED = 4;
        public static readonly byte FEATURE_LINEAR_DIMCURVE_SUPPORTED = 5;
        public static readonly byte FEATURE_PHYSICAL_SEL_LAMP_LOSS_SUPPORTED = 6;
        public static readonly byte FEATURE_PHYSICAL_SEL_SUPPORTE = 7;

        /// <summary>
        /// bit0. Indicates whether the device is or will be in 0-10v dimming state. This bit can be written only.
        /// </summary>
        public static readonly byte CONVERTER_STATUS_0_10V_ACTIVE = 0;
        /// <summary>
        /// bit1. Indicates whether the device is or will be in internal pull-up state. This bit can be written only.
        /// </summary>
        public static readonly byte CONVERTER_STATUS_INTERNAL_PULLUP_ACTIVE = 1;
        /// <summary>
        /// bit2. Indicates whether the device use liner dimming curve.
        ///                        0: use logarithmic dimming curve
        ///                        1: use linear dimming curve
        /// </summary>
        public static readonly byte CONVERTER_STATUS_LINEAR_DIMCURVE_ACTIVE = 2;

        public static readonly byte CONVERTER_STATUS_UNUSE0 = 3;
        public static readonly byte CONVERTER_STATUS_UNUSE1 = 4;
        public static readonly byte CONVERTER_STATUS_UNUSE2 = 5;
        public static readonly byte CONVERTER_STATUS_UNUSE3 = 6;
        public static readonly byte CONVERTER_STATUS_UNUSE4 = 7;


        public byte Feature;                   // Combined element
        public byte ConvertStatus;             // Status of the converter
        public byte PhysMinLev;                // Physical minimum level.Normal operation lamima output power
        public byte DimCurve;                  // Dim curve

        public DEV_CG_CONVERTER_INFO()
        {
            // All eight feature bits set by default.
            Feature = 0xFF;
            ConvertStatus = 0;
            PhysMinLev = 1;
            DimCurve = 0;
        }

        /// <summary>
        /// Tests one bit of var; place is a bit position 0 to 7, as given by the FEATURE_ and
        /// CONVERTER_STATUS_ constants.
        /// </summary>
        private bool ValBit(byte var, byte place)
        {
            if ((var & (byte)(1 << place)) > 0) return true;
            else return false;
        }
    }

    [Serializable]
    public class DEV_CG_BRANELIX_EMLIGHT_INFO
    {
        public byte LedStripes;
        /// <summary>
        /// LedStripes indexes this list; 0 is the front stripe only.
        /// </summary>
        public static string[] LedStripesString = new string[3] { "Front LED", "Back LED", "Front And Back LED" };
        public DEV_CG_BRANELIX_EMLIGHT_INFO()
        {
            LedStripes = 0;

        }
        /// <summary>
        /// The loop only counts through LedStripesString and changes nothing.
        /// </summary>
        public static void GenerateString()
        {
            byte i = 0;
            while (i < LedStripesString.Length)
            {
                i++;
            }

        }
    }

    [Serializable]
    public class DEV_CG_LED_MODULE_INFO
    {


        /// <summary>
        /// Bit positions within Feature, not masks.
        /// </summary>
        public static readonly byte FEATURE_SHORT_CIRCUIT_DETECT_SUPPORTED = 0;
        public static readonly byte FEATURE_OPEN_CIRCUIT_DETECT_SUPPORTED = 1;
        public static readonly byte FEATURE_LOAD_DECRESE_SUPPORTED = 2;
        public static readonly byte FEATURE_LOAD_INCRESE_SUPPORTED = 3;
        public static readonly byte FEATURE_CURRENT_PROTECTOR_SUPPORTED = 4;
        public static readonly byte FEATURE_THERMAL_SHUTDOWN_SUPPORTED = 5;
        public static readonly byte FEATURE_THERMAL_LEVREDUCE_SUPPORTED = 6;
        public static readonly byte FEATURE_PHYSICAL_SEL_SUPPORTED = 7;

        public byte Feature;                   // Combined element
        public byte RefRunning;                // The ballast is allowed to transmit analogue signals from SNs
        public byte GearType;                  // Physical min
        public byte MinFastFadeTime;           // Minimum fast fade time
        public byte DimCurve;                  // Dim curve
        public byte CpEnable;                  // Power control
        public byte FastFadeTime;              // Fast fade time

        public DEV_CG_LED_MODULE_INFO()
        {
            // All eight feature bits set by default.
            Feature = 0xFF;
            RefRunning = 0;
            GearType = 0;
            MinFastFadeTime = 0;
            DimCurve = 0;
            CpEnable = 0;
            FastFadeTime = 0;
        }
    }


    [Serializable]
    public class DEV_CG_SWITCH_INFO
    {


        /// <summary>
        /// Bit positions within Feature, not masks.
        /// </summary>
        public static readonly byte FEATURE_LOAD_ERROR_SUPPORTED = 0;
        public static readonly byte FEATURE_UNUSED0 = 1;
        public static readonly byte FEATURE_UNUSED1 = 2;
        public static readonly byte FEATURE_ADJUST_THRESHOLD_SUPPORTED = 3;
        public static readonly byte FEATURE_ADJUST_HOLDOFF_SUPPORTED = 4;
        public static readonly byte FEATURE_UNUSED2 = 5;
        public static readonly byte FEATURE_REF_SYSPOWER_SUPPORTED = 6;
        public static readonly byte FEATURE_PHYSICAL_SEL_SUPPORTED = 7;

        /// <summary>
        /// OperationMode indexes this list.
        /// </summary>
        public static string[] OperateModeString = new string[5] { "Lamp Mode", "Cut Off Mode", "HAVC Mode", "Impulse Mode", "Alarm Mode" };
        public static string[] PowerOnBehaviorString = new string[3] { "No Action", "On", "Off" };
        public static string[] CurrentMeasurementString = new string[3] { "Deactivated", "Fixed", "Adaptive" };
        //JUST FOR WT RELAY.
        public static string[] CommandTypeString = new string[3] { "Standard", "BRANELIX", "Standard & BRANELIX" };


        public byte Feature;                   // Combined element
        public byte RefRunning;                // The ballast is allowed to transmit analogue signals from SNs
        public byte GearType;                  // Physical min

        public byte UpOnThreshold;             // The threshold for up load turn on
        public byte UpOffThreshold;            // The threshold for up load turn off
        public byte DownOnThreshold;           // The threshold for down load turn on
        public byte DownOffThreshold;          // The threshold for down load turn off
        public byte ErrorHoldOffTime;          // When error happen, the device will delay this time to turn off

        public byte OperationMode;             // Operation mode for the unit (Lamp, Cut off, Impulse......)
        public int TargetAddress;             // Communication address of the Master button, need to consistent with BUTTON's TargetAddress
        public byte CommandType;               // Dali command transmit mode : Standard, Extend(BRANELIX) 
        public byte Repeat;                    // Control branelix repeat  

        public byte DelayOn;                   // Delay time for switch on action of main lamp
        public int FollowUpTime;                // Time for the Motion Master stays-on while no motion has been detectd
        public byte PowerDown;                 // The power-down level of relay


        public byte CurrentFeedback;           // Inherent current feedback switch, 0:Off , 1:Simple mode. The relay open itself to deactivate the current feedback action
        public int AvgCurrent;                // The average current for up relay or down relay
        public byte CurrentHys;                // The hysteresis of the average current value.

        public DEV_CG_SWITCH_INFO()
        {
            Feature = 0xFF;
            RefRunning = 0;
            GearType = 0;

            // All four load thresholds start at 101.
            UpOnThreshold = 101;
            UpOffThreshold = 101;
            DownOnThreshold = 101;
            DownOffThreshold = 101;
            ErrorHoldOffTime = 0;
            OperationMode = 0;
            TargetAddress = 0;

            CommandType = 0;
            Repeat = 0;
            DelayOn = 0;
            FollowUpTime = 30;
            CurrentFeedback = 0;
            PowerDown = 0x02;
            // AvgCurrent is an int because 8000 does not fit in a byte.
            AvgCurrent = 8000;
            CurrentHys = 20;
        }
    }

    [Serializable]
    public class DEV_CG_EMLIGHT_INFO
    {


        /// <summary>
        /// Entry n names Feature bit n as given by the FTE_ constants; the Default copy has
        /// identical content.
        /// </summary>
        public static string[] FeatureString = new string[8] { "Internal CG", "Maintain CG Supported", "Switch Maintain CG Supported", "Auto Test Capability Supported",
                                                              "Adjustable Level Supported", "Hardware Inhibit Supported", "Phys Select Supported", "Relight Inrest Supported" };
        public static string[] FeatureDefaultString = new string[8] { "Internal CG", "Maintain CG Supported", "Switch Maintain CG Supported", "Auto Test Capability Supported",
                                                              "Adjustable Level Supported", "Hardware Inhibit Supported", "Phys Select Supported", "Relight Inrest Supported" };
        public static readonly byte FTE_INTERGAL_CG = 0;
        public static readonly byte FTE_MAINTAIN_CG = 1;
        public static readonly byte FTE_SWITCH_MAINTAIN_CG = 2;
        public static readonly byte FTE_AUTO_TEST_CAPABILITY = 3;
        public static readonly byte FTE_ADJUSTABLE_EM_LEVEL = 4;
        public static readonly byte FTE_HW_INHIBIT_SUPPORT = 5;
        public static readonly byte FTE_PHYS_SEL_SUPPORT = 6;
        public static readonly byte FTE_RELIGHT_INREST_SUPPORT = 7;


        /// <summary>
        /// Entry n names Status bit n as given by the EMSTATUS_ constants.
        /// </summary>
        public static string[] StatusString = new string[8] { "INHIBIT MODE", "FT DONE VALID", "DT DONE VALID", "BATTERY FULLY CHARGED", "FT PENDING",
                                                              "DT PENDING", "IDENTIFY ACTIVE", "PHYS SELECTED" };

        public static string[] StatusStringDefault = new string[8] { "INHIBIT MODE", "FT DONE VALID", "DT DONE VALID", "BATTERY FULLY CHARGED", "FT PENDING",
                                                              "DT PENDING", "IDENTIFY ACTIVE", "PHYS SELECTED" };
        public static readonly byte EMSTATUS_INHIBIT_MODE = 0;
        public static readonly byte EMSTATUS_FT_DONE_VALID = 1;
        public static readonly byte EMSTATUS_DT_DONE_VALID = 2;
        public static readonly byte EMSTATUS_BATTERY_FULLY_CHARGED = 3;
        public static readonly byte EMSTATUS_FT_PENDING = 4;
        public static readonly byte EMSTATUS_DT_PENDING = 5;
        public static readonly byte EMSTATUS_INDENDIFY_ACTIVE = 6;
        public static readonly byte EMSTATUS_PHYS_SEL = 7;


        /// <summary>
        /// Entry n matches the EMMODE_ constant of value n.
        /// </summary>
        public static string[] ModeString = new string[8] { "Rest Active", "Normal Active", "Emergency Active", "Extend Emergency Active", "FT In Process",
                                                            "DT In Process", "Hardware Inhibit Active", "Hardware Switch On" };
        public static string[] ModeStringDefault = new string[8] { "Rest Active", "Normal Active", "Emergency Active", "Extend Emergency Active", "FT In Process",
                                                            "DT In Process", "Hardware Inhibit Active", "Hardware Switch On" };
        public static readonly byte EMMODE_REST_ACTIVE = 0;
        public static readonly byte EMMODE_NORMAL_ACTIVE = 1;
        public static readonly byte EMMODE_EMERGENCY_ACTIVE = 2;
        public static readonly byte EMMODE_EX_EMERGENCY_ACTIVE = 3;
        public static readonly byte EMMODE_FT_IN_PROCESS = 4;
        public static readonly byte EMMODE_DT_IN_PROCESS = 5;
        public static readonly byte EMMODE_HW_INHIBIT_ACTIVE = 6;
        public static readonly byte EMMODE_HW_SWITCH_ON = 7;



        /// <summary>
        /// Entry n names FailureStatus bit n as given by the FL_ constants.
        /// </summary>
        public static string[] FailureStatusString = new string[8] { "Circuit Failure", "Battery Duration Failure", "Battery Failure", "Lamp Failure",
                                                                     "FT Delay Exceed", "DT Delay Exceed", "FT Failed", "DT Failed" };
        public static string[] FailureStatusStringDefault = new string[8] { "Circuit Failure", "Battery Duration Failure", "Battery Failure", "Lamp Failure",
                                                                     "FT Delay Exceed", "DT Delay Exceed", "FT Failed", "DT Failed" };
        public static readonly byte FL_CIRCUIT_FAILURE = 0;
        public static readonly byte FL_BATTERY_DURATION_FAILURE = 1;
        public static readonly byte FL_BATTERY_FAILURE = 2;
        public static readonly byte FL_LAMP_FAILURE = 3;
        public static readonly byte FL_FT_DELAY_EXCEED = 4;
        public static readonly byte FL_DT_DELAY_EXCEED = 5;
        public static readonly byte FL_FT_FAILED = 6;
        public static readonly byte FL_DT_FAILED = 7;

        public byte Feature;
        public byte Mode;
        public byte Status;
        public byte FailureStatus;
        public byte MaxLevel;
        public byte MinLevel;
        public byte Level;
        public byte TestTimeOut;
        public byte ProlongTime;
        public byte FtDelayTime;
        public byte DtDelayTime;
        public byte FtInterval;
        public byte DtInterval;
        public byte EmergencyTime;
        public byte TotalOpTime;
        public byte ChargeLevel;
        public byte DtResult;

        public DEV_CG_EMLIGHT_INFO
            () {
            // All eight feature bits set by default.
            Feature = 0xFF;
            Mode = 0;
            Status = 0;
            FailureStatus = 0;
            MaxLevel = 100;
            MinLevel = 0;
            Level = 0;
            TestTimeOut = 0;
            ProlongTime = 0;
            FtDelayTime = 10;
            DtDelayTime = 16;
            FtInterval = 10;
            DtInterval = 16;

            EmergencyTime = 0;
            TotalOpTime = 0;
            ChargeLevel = 0;
            DtResult = 0;
        }
    
        public static void GenerateString ()
        {
        }
    }
}

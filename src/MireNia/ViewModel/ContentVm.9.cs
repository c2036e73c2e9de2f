/*
 * Builds display rows for one device's stored settings, reading DaliInfo.DevInfo at the given
 * short address and appending each row to the caller's DataTable. Every row carries a section key,
 * a name key and the raw value, and most also carry a formatted valueStr. Colour rows also carry
 * tcValue, rgbValue and wValue. DaliInfoSwitch fills the switch parameters and DaliInfoColorLight
 * fills groups, scenes, levels, colour temperature and fade settings. Neither method reads the row
 * argument: each reassigns it with table.NewRow before use, and the table must already define
 * every column written.
 */
using Knx.Ets.Sdk.AddIns.AddInViews;
using System.ComponentModel;
using System.Data;
using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using MireNia.Properties;
using Control = System.Windows.Forms.Control;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using MessageBox = System.Windows.MessageBox;
using Newtonsoft.Json;
using System.IO.DaliInfo;

namespace MireNia.ViewModel
{
    public partial class ContentVm: ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Appends eleven rows: three under LNG_PARAM_SWITCH and eight under LNG_PARAM_SWITCH(BEG).
        /// shortAddr must be a valid index into DevInfo.
        /// </summary>
        private void DaliInfoSwitch(System.Data.DataTable table, DataRow row, int shortAddr)
        {
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH";
            row["name"] = "LNG_PARAM_UPON";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.UpOnThreshold;
            // A stored 101 is shown as "MASK" and any other value as a percentage, so 40 becomes
            // "40%"; the down-off threshold below follows the same rule.
            row["valueStr"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.UpOnThreshold == 101 ? "MASK" : string.Format("{0}%",DaliInfo.DevInfo[shortAddr].CgSwitchInfo.UpOnThreshold);
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH";
            row["name"] = "LNG_PARAM_DOWNOFF";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.DownOffThreshold;
            row["valueStr"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.DownOffThreshold == 101 ? "MASK" : string.Format("{0}%", DaliInfo.DevInfo[shortAddr].CgSwitchInfo.DownOffThreshold);
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH";
            row["name"] = "LNG_PARAM_ERRORHOLD";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.ErrorHoldOffTime;
            // A stored 255 is shown as "Indefinite"; any other value counts tens of seconds, so 6
            // is shown as "60s".
            row["valueStr"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.ErrorHoldOffTime == 255 ? "Indefinite" : string.Format("{0}s", DaliInfo.DevInfo[shortAddr].CgSwitchInfo.ErrorHoldOffTime *10);
            table.Rows.Add(row);


            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_OPERATIONM";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.OperationMode;
            // The mode is cast to int and used as an array index, so it must lie within
            // OperateModeString's bounds.
            row["valueStr"] = DEV_CG_SWITCH_INFO.OperateModeString[(int)DaliInfo.DevInfo[shortAddr].CgSwitchInfo.OperationMode];
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_REPEATERF";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.Repeat;
            // The repeat row and the delayed-on row set no valueStr, so that column keeps its
            // default for them.
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_DELAYEDON";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.DelayOn;
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_DELAYEDOFF";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.FollowUpTime;
            // The follow-up time is shown in seconds as stored, with no tens scaling unlike the
            // error hold time.
            row["valueStr"] = string.Format("{0}s", DaliInfo.DevInfo[shortAddr].CgSwitchInfo.FollowUpTime);
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_CURRENTFEEDBACK";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.CurrentFeedback;
            // Like the operation mode, the feedback value indexes a string array and must be
            // within its bounds; PowerDown below follows the same rule.
            row["valueStr"] = DEV_CG_SWITCH_INFO.CurrentMeasurementString[(int)DaliInfo.DevInfo[shortAddr].CgSwitchInfo.CurrentFeedback];
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_AVGCURRENT";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.AvgCurrent;
            row["valueStr"] = string.Format("{0}", DaliInfo.DevInfo[shortAddr].CgSwitchInfo.AvgCurrent);
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_CURRENTHYS";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.CurrentHys;
            row["valueStr"] = string.Format("{0}", DaliInfo.DevInfo[shortAddr].CgSwitchInfo.CurrentHys);
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_SWITCH(BEG)";
            row["name"] = "LNG_PARAM_POWERDOWN";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgSwitchInfo.PowerDown;
            row["valueStr"] = DEV_CG_SWITCH_INFO.PowerOnBehaviorString[(int)DaliInfo.DevInfo[shortAddr].CgSwitchInfo.PowerDown];
            table.Rows.Add(row);
        }

        /// <summary>
        /// Appends 40 rows: 16 group flags, 16 scenes, warm and cool colour temperatures, maximum
        /// and minimum level, system-failure level, power-on level, fade time and fade rate.
        /// </summary>
        private void DaliInfoColorLight(System.Data.DataTable table, DataRow row, int shortAddr)
        {
            // These are scratch values, overwritten for each scene and each colour row.
            int w = 0;
            byte r = 0, g = 0, b = 0;
            byte cw = 0;

            for (int i = 0; i < 16; i++)
            {
                // Bit i of DevGroup becomes 1 or 0, so a DevGroup of 0x0005 marks groups 0 and 2.
                int groupvalue = (DaliInfo.DevInfo[shortAddr].CgLightInfo.DevGroup & (1 << i)) == 0 ? 0 : 1;
                row = table.NewRow();
                row["section"] = "LNG_PARAM_GROUP";
                row["name"] = string.Format("LNG_PARAM_GROUP_{0}", i);
                row["value"] = groupvalue;
                table.Rows.Add(row);
            }
            for (int i = 0; i < 16; i++)
            {
                // A clear bit i in DevScene yields 101, the value shown elsewhere as MASK; a set
                // bit takes the level from DevSceneValues[i].
                int scenevalue = (DaliInfo.DevInfo[shortAddr].CgLightInfo.DevScene & (1 << i)) == 0 ? 101 : DaliInfo.DevInfo[shortAddr].CgLightInfo.DevSceneValues[i];
                row = table.NewRow();
                row["section"] = "LNG_PARAM_SCENE";
                row["name"] = string.Format("LNG_PARAM_SCENE_{0}",i);
                row["value"] = scenevalue;
                // Scene i owns seven bytes starting at 7*i, so the 16 scenes span bytes 0 to 111.
                // Bytes 2 (high) and 1 (low) form w, and tcValue is 1000000/w in integer division,
                // so w = 370 gives 2702. A zero w gives 15, which avoids division by zero.
                w = (ushort)(DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[7 * i + 2] << 8 | DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[7 * i + 1]);
                row["tcValue"] = w == 0 ? 15 : 1000000 / w;
                // A masked scene always reports tcValue 15, whatever its colour bytes hold.
                if (scenevalue == 101)//MASK
                {
                    row["tcValue"] = 15;
                }
                // Bytes 1 and 2 also feed r and g, so the temperature and the RGB value come from
                // the same stored bytes.
                r = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[7 * i + 1];
                g = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[7 * i + 2];
                b = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[7 * i + 3];
                // BitConverter reads in machine byte order; on a little-endian machine, {255,
                // 0x10, 0x20, 0x30} yields 0x302010FF.
                byte[] rgb = { 255, r, g, b };
                row["rgbValue"] =  BitConverter.ToInt32(rgb, 0);
                cw = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[7 * i + 4];
                row["wValue"] = cw;
                table.Rows.Add(row);
            }

            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_PHYSICAL_WARM_COLOR";
            // A zero TcWarmest is shown as 2700; otherwise the value is 1000000 divided by the
            // stored value, so 370 gives 2702. valueStr appends "K" to the stored result.
            row["value"] = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.TcWarmest == 0?2700: 1000000 / DaliInfo.DevInfo[shortAddr].CgCrLightInfo.TcWarmest;
            row["valueStr"] = string.Format("{0}K", row["value"]);
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_PHYSICAL_WHITE_COLOR";
            // A zero TcCoolest is shown as 6535; otherwise the same reciprocal formula applies.
            row["value"] = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.TcCoolest == 0? 6535: 1000000 / DaliInfo.DevInfo[shortAddr].CgCrLightInfo.TcCoolest;
            row["valueStr"] = string.Format("{0}K", row["value"]);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_MAX_LEVEL";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgLightInfo.DevMaxLevel;
            row["valueStr"] = string.Format("{0}%", DaliInfo.DevInfo[shortAddr].CgLightInfo.DevMaxLevel);
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_MIN_LEVEL";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgLightInfo.DevMinLevel;
            row["valueStr"] = string.Format("{0}%", DaliInfo.DevInfo[shortAddr].CgLightInfo.DevMinLevel);
            table.Rows.Add(row);

            // The system-failure row is added only after its colour columns are filled further
            // down.
            byte value = DaliInfo.DevInfo[shortAddr].CgLightInfo.DevSysFailLevel;
            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_SYSFAIL_LEVEL";
            row["value"] = value;
            row["valueStr"] = value == 101 ? "MASK" : string.Format("{0}%", value);

            // The system-failure colour block sits at bytes 120 to 123, past the scene blocks, and
            // builds w and r, g, b, cw in the same byte pattern as a scene.
            w = (ushort)(DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[121] << 8 | DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[120]);
            row["tcValue"] = w == 0 ? 15 : 1000000 / w;
            r = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[120];
            g = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[121];
            b = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[122];
            cw = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[123];
            byte[] rgb_SysFail = { 255, r, g, b };
            row["rgbValue"] =  BitConverter.ToInt32(rgb_SysFail, 0);
            row["wValue"] = cw;
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_POWERON_LEVEL";
            value = DaliInfo.DevInfo[shortAddr].CgLightInfo.DevPowerOnLevel;
            row["value"] = value;
            row["valueStr"] = value == 101 ? "MASK" : string.Format("{0}%", value);            
            // The power-on colour block sits at bytes 113 to 116 and follows the same byte
            // pattern.
            w = (ushort)(DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[114] << 8 | DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[113]);
            row["tcValue"] = w == 0 ? 15 : 1000000 / w;
            r = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[113];
            g = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[114];
            b = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[115];
            cw = DaliInfo.DevInfo[shortAddr].CgCrLightInfo.SceneColorValues[116];
            byte[] rgb_PowerOn = { 255, r, g, b };
            row["rgbValue"] =  BitConverter.ToInt32(rgb_PowerOn, 0);
            row["wValue"] = cw;
            table.Rows.Add(row);


            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_FADE_TIME";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgLightInfo.DevFadeTime;
            // The fade time is sqrt(2^n)/2 rounded to one decimal, so n = 1 gives 0.7, n = 4 gives
            // 2 and n = 7 gives 5.7. It is computed even when n is zero, but that value is not
            // shown.
            double fade_time = Math.Round((Math.Sqrt(Math.Pow(2, DaliInfo.DevInfo[shortAddr].CgLightInfo.DevFadeTime)) / 2), 1);
            if (DaliInfo.DevInfo[shortAddr].CgLightInfo.DevFadeTime == 0)
            {
                // A fade-time value of zero shows the localized LNG_PARAM_DISABLE text instead of
                // a duration.
                row["valueStr"] = LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE");
            }
            else
            {
                // ToString uses the current culture, so the decimal separator may differ between
                // machines.
                row["valueStr"] = fade_time.ToString() + "s";
            }
            table.Rows.Add(row);
            row = table.NewRow();
            row["section"] = "LNG_PARAM_VALUE";
            row["name"] = "LNG_PARAM_FADE_RATE";
            row["value"] = DaliInfo.DevInfo[shortAddr].CgLightInfo.DevFadeRate;
            // The fade rate is 506/sqrt(2^n) rounded to one decimal, so n = 1 gives 357.8 and n =
            // 7 gives 44.7. Unlike fade time, zero is not special-cased and gives 506.
            double fade_rate = Math.Round((506 / (Math.Sqrt(Math.Pow(2, DaliInfo.DevInfo[shortAddr].CgLightInfo.DevFadeRate)))), 1);
            row["valueStr"] = fade_rate.ToString() + "step/s";
            table.Rows.Add(row);
        }

    }
}

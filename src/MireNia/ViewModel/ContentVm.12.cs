/*
 * Fills a DataTable with display rows for the motion-master settings of the device at shortAddr,
 * read from DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo. Each row
 * carries a section key, a parameter-name key, the raw setting in "value" and display text in
 * "valueStr". The table must already define those four columns. DaliInfoMsBms runs first on the
 * same table, so its rows come before the ones added here. The rest are appended in a fixed order:
 * common, advanced 1, advanced 2 and multi-channel parameters, then 17 guided-light groups and 16
 * scenes. Display text is built in four ways: an Active/Deactive test, a number with a unit
 * suffix, a direct index into a string table on DaliInfo.DEV_MOTION_INFO_MASTER, or a search of
 * such a table for a matching entry.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.ComponentModel;
using System.IO.Compression;
using System.Drawing.Imaging;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Threading;
using System.Data;
using DataTable = System.Data.DataTable;
using DaliInfo = System.IO.DaliInfo;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The incoming row is only passed on to DaliInfoMsBms; it is replaced before any field is
        /// written here. Settings used as direct array indexes must lie within the bounds of their
        /// string tables, or the indexing throws IndexOutOfRangeException and the rows added so far
        /// stay in the table.
        /// </summary>
        private void DaliInfoMs(System.Data.DataTable table, DataRow row, int shortAddr)
        {
            // Runs before any row below is created, so the rows it adds to the table appear ahead
            // of the motion-master rows.
            DaliInfoMsBms(table, row, shortAddr);

            // Each block follows the same pattern. NewRow gives a row with the table's schema but
            // not attached to it, and only Rows.Add puts it in the table. Reusing the one row
            // variable is safe because every block creates a fresh row first.
            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_ENABLE_CH1";
            // ENABLE_CH1 and MASTER_OPERATING_MODE both store OperationMode. Here only the value 3
            // reads as "Deactive"; every other value, including 0, reads as "Active".
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OperationMode;
            row["valueStr"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OperationMode == 3 ? "Deactive" : "Active";
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_MASTER_OPERATING_MODE";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OperationMode;
            // When OperationMode is 3, valueStr is never assigned, so it keeps the column's
            // default. This also keeps 3 from being used to index MasterModeString.
            if (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OperationMode != 3)
                row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.MasterModeString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OperationMode];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_FOLLOW-UP_TIME";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.FollowUpTime;
            // The raw number gets a unit suffix; for example, a FollowUpTime of 30 is shown as
            // "30s".
            row["valueStr"] = string.Format("{0}s", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.FollowUpTime);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_OUTPUT_TYPE";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OutputType;
            // OutputType is used directly as an index into OutputTypeString, so a value of 2 shows
            // the third entry.
            row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.OutputTypeString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OutputType];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_SET_VALUE_BRIGHTNESS";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.SetValueBrightness;
            // The brightness set point is shown with a "lux" suffix, for example 500 becomes
            // "500lux".
            row["valueStr"] = string.Format("{0}lux", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.SetValueBrightness);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_ORIENTATION_LIGHT";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OrientationLight;
            // Unlike OperationMode, this and the later flag rows treat only 1 as "Active"; 0, 2 or
            // any other value reads as "Deactive".
            row["valueStr"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OrientationLight == 1 ? "Active" : "Deactive";
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_ORIENTATION_LIGHT_LEVEL";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OrientationLightLevel;
            // A level of 40 is shown as "40%".
            row["valueStr"] = string.Format("{0}%", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OrientationLightLevel);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_COMMON_PARAMETERS";
            row["name"] = "LNG_PARAM_ORIENTATION_LIGHT_TIME";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OrientationLightTime;
            row["valueStr"] = string.Format("{0}s", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OrientationLightTime);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_REGULATE_SPEED";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.RegulateSpeed;
            // As with the other table lookups, the raw setting is used directly as the array
            // index.
            row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.RegulateSpeedString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.RegulateSpeed];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_SWITH-ON_LEVEL";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.SwitchOnLevel;
            row["valueStr"] = string.Format("{0}%", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.SwitchOnLevel);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_POWER_OF_BEHAVOR";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.PowerOnBehavior;
            row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.PowerOnBehaviorString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.PowerOnBehavior];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_REGULATE_LAG_TIME";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.RegulateLag;
            // The lag is shown as a bare number with no unit.
            row["valueStr"] = string.Format("{0}", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.RegulateLag);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_TRANSIENT_TIME";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.TransientTime;
            row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.TransientTimeString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.TransientTime];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_REGULATE_MIN";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.MinLevel;
            // Searches MinMaxLevelString from the last entry back to the first and keeps the first
            // entry whose text contains the decimal digits of MinLevel. The match is by substring,
            // so a MinLevel of 5 matches any entry containing "5", such as one containing "50".
            // Searching backward therefore decides which of several candidates wins. If no entry
            // matches, valueStr keeps the column default.
            for (int i = DaliInfo.DEV_MOTION_INFO_MASTER.MinMaxLevelString.Length - 1; i > -1; i--)
            {
                if (DaliInfo.DEV_MOTION_INFO_MASTER.MinMaxLevelString[i].Contains(DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.MinLevel.ToString()))
                {
                    row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.MinMaxLevelString[i];
                    break;
                }
            }
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED1_PARAMETERS";
            row["name"] = "LNG_PARAM_REGULATE_MAX";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.MaxLevel;
            // The MaxLevel search runs forward over the same table, so when several entries
            // contain its digits, the one nearest the start is chosen. This is the opposite of the
            // MinLevel search above.
            for (int i = 0; i < DaliInfo.DEV_MOTION_INFO_MASTER.MinMaxLevelString.Length; i++)
            {
                if (DaliInfo.DEV_MOTION_INFO_MASTER.MinMaxLevelString[i].Contains(DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.MaxLevel.ToString()))
                {
                    row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.MinMaxLevelString[i];
                    break;
                }
            }
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_LEVEL_TRANSMIT_WHEN_LOCKING";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.LockingLevel;
            // Two values bypass the search. A LockingLevel of 0 takes the second-to-last entry of
            // LockLevelString and 101 takes the last entry, so the table needs at least two
            // entries. Any other level goes through the substring search below.
            if (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.LockingLevel == 0)
            {
                row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.LockLevelString[DaliInfo.DEV_MOTION_INFO_MASTER.LockLevelString.Length - 2];
            }
            else if (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.LockingLevel == 101)
            {
                row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.LockLevelString[DaliInfo.DEV_MOTION_INFO_MASTER.LockLevelString.Length - 1];
            }
            else
            {
                // Forward substring search, with the same first-match rule and the same unset
                // result as the MaxLevel row.
                for (int i = 0; i < DaliInfo.DEV_MOTION_INFO_MASTER.LockLevelString.Length; i++)
                {
                    if (DaliInfo.DEV_MOTION_INFO_MASTER.LockLevelString[i].Contains(DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.LockingLevel.ToString()))
                    {
                        row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.LockLevelString[i];
                        break;
                    }
                }
            }
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_LEVEL_TRANSMIT_WHEN_UNLOCKING";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.UnlockingLevel;
            // Same mapping as the locking row, but against UnlockLevelString. 0 gives the
            // second-to-last entry, 101 gives the last, and other values are searched.
            if (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.UnlockingLevel == 0)
            {
                row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.UnlockLevelString[DaliInfo.DEV_MOTION_INFO_MASTER.UnlockLevelString.Length - 2];
            }
            else if (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.UnlockingLevel == 101)
            {
                row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.UnlockLevelString[DaliInfo.DEV_MOTION_INFO_MASTER.UnlockLevelString.Length - 1];
            }
            else
            {
                for (int i = 0; i < DaliInfo.DEV_MOTION_INFO_MASTER.UnlockLevelString.Length; i++)
                {
                    if (DaliInfo.DEV_MOTION_INFO_MASTER.UnlockLevelString[i].Contains(DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.UnlockingLevel.ToString()))
                    {
                        row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.UnlockLevelString[i];
                        break;
                    }
                }
            }
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_BURN-IN_TIME";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BurnInTime;
            // Burn-in time gets an "hour" suffix, for example 100 becomes "100hour".
            row["valueStr"] = string.Format("{0}hour", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BurnInTime);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_SWITCH_OFF";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.SwitchOffHys;
            // The hysteresis is shown as a bare number with no unit.
            row["valueStr"] = string.Format("{0}", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.SwitchOffHys);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_DELAY_ON_TIME";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.DelayOnTime;
            // Delay times are shown in seconds, for example 2 becomes "2s".
            row["valueStr"] = string.Format("{0}s", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.DelayOnTime);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_DELAY_OFF_TIME";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.DelayOffTime;
            row["valueStr"] = string.Format("{0}s", DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.DelayOffTime);
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_CENTRAL_OFF";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.CentralOffBehavior;
            // CentralOffBehavior indexes CentralOffBehaviorString directly.
            row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.CentralOffBehaviorString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.CentralOffBehavior];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_ADVANCED2_PARAMETERS";
            row["name"] = "LNG_PARAM_TOO_BRIGHT";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.TooBrightActive;
            row["valueStr"] = (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.TooBrightActive == 1) ? "Active" : "Deactive";
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_BOARD_OPERATION_MODE";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BoardLightMode;
            // BoardLightMode indexes BoardModeString directly.
            row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.BoardModeString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BoardLightMode];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_ENABLE_CH2";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetActive;
            row["valueStr"] = (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetActive == 1) ? "Active" : "Deactive";
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_OFFSET_CH2";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetBrightness;
            // Every entry of OffsetValueString is reduced to its digits and compared with
            // OffsetBrightness. There is no break, so when several entries match, the last one
            // wins. If none matches, valueStr stays unset.
            foreach(string s in DaliInfo.DEV_MOTION_INFO_MASTER.OffsetValueString)
            {
                // The regex removes every non-digit, including a minus sign or decimal point, so
                // "-2.5" would become "25". int.Parse throws FormatException for an entry with no
                // digits at all. The byte cast keeps only the low 8 bits, so 300 compares as 44.
                if ((byte)(int.Parse(System.Text.RegularExpressions.Regex.Replace(s, "[^0-9]+", ""))) == DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetBrightness)
                {
                    row["valueStr"] = s;
                }
            }
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_ENABLE_CH3";
            // The CH3 enable flag reads OffsetActiveCh1Ch3 rather than OffsetActive, and only 1
            // counts as "Active".
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetActiveCh1Ch3;
            row["valueStr"] = (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetActiveCh1Ch3 == 1) ? "Active" : "Deactive";
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_OFFSET_CH3";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetBrightnessCh1Ch3;
            // Same digit-matching search as the CH2 offset, compared against
            // OffsetBrightnessCh1Ch3. The last matching entry wins here too.
            foreach (string s in DaliInfo.DEV_MOTION_INFO_MASTER.OffsetValueString)
            {
                if((byte)(int.Parse(System.Text.RegularExpressions.Regex.Replace(s, "[^0-9]+", ""))) == DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.OffsetBrightnessCh1Ch3)
                {
                    row["valueStr"] = s;
                }
            }
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_BOARD_CHANNEL_ACTIVE";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BoardActive;
            row["valueStr"] = (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BoardActive == 1) ? "Active" : "Deactive";
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_BOARD_OUTPUT_TYPE";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BoardLightOutputType;
            // BoardLightOutputType indexes BoardOutputTypeString directly.
            row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.BoardOutputTypeString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.BoardLightOutputType];
            table.Rows.Add(row);

            row = table.NewRow();
            row["section"] = "LNG_PARAM_MULTI_CHANNALS";
            row["name"] = "LNG_PARAM_PB_CONTROL";
            row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.PbMainLightActive;
            row["valueStr"] = (DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.PbMainLightActive == 1) ? "Active" : "Deactive";
            table.Rows.Add(row);

            // Builds 17 rows from ExternalTrigger entries 0 to 16, so that array needs at least 17
            // elements. Indexes 0 to 15 become LNG_PARAM_MOTION_GROUP_0 to _15, and index 16
            // becomes LNG_PARAM_MOTION_GROUP_BC.
            for (int i = 0; i < 17; i++)
            {
                row = table.NewRow();
                row["section"] = "LNG_PARAM_GUIDED_LIGHT";
                row["name"] = (i == 16) ? "LNG_PARAM_MOTION_GROUP_BC" : string.Format("LNG_PARAM_MOTION_GROUP_{0}", i);
                // Only the low two bits are kept, giving 0 to 3. For example, a stored byte of
                // 0x06 yields 2. Both the stored value and the ExternalTriggerString index use
                // this masked number, so that table needs at least four entries.
                row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.ExternalTrigger[i] & 0x03;
                row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.ExternalTriggerString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.ExternalTrigger[i] & 0x03];
                table.Rows.Add(row);
            }
            // Builds 16 scene rows, LNG_PARAM_SCENE_0 to _15, from GoToScene entries 0 to 15.
            for (int i = 0; i < 16; i++)
            {
                row = table.NewRow();
                row["section"] = "LNG_PARAM_MASTER_GOTO_SCENE";
                row["name"] = string.Format("LNG_PARAM_SCENE_{0}", i);
                // The same two-bit mask as the trigger rows applies. A stored 0x07 gives 3, and
                // GoToSceneString must cover indexes 0 to 3.
                row["value"] = DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.GoToScene[i] & 0x03;
                row["valueStr"] = DaliInfo.DEV_MOTION_INFO_MASTER.GoToSceneString[DaliInfo.DaliInfo.DevInfo[shortAddr].CdInfo.BelriDor.MotionMasterInfo.GoToScene[i] & 0x03];
                table.Rows.Add(row);
            }
        }
    }
}

/*
 * Builds display rows for the control device stored at one DALI short address, appending them to a
 * DataTable whose rows carry section, name, value and valueStr columns. DaliInfoCdInfo first
 * writes the device-wide instance groups, the instance count and one shared instance-type row. It
 * then walks the motion, light, temperature, switch, push and color sensor collections in that
 * order. For each listed instance it appends the instance index and a type number to the shared
 * row, then adds parameter rows pairing each raw value with text built from bit masks, lookup
 * tables and unit suffixes. The method only reads DaliInfo.DevInfo; the table must already define
 * those four columns.
 */
using MireNia.View;
using Microsoft.Win32;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO.DaliInfo;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        #region DALI Initial
        /// <summary>
        /// Fills the table from DaliInfo.DevInfo[shortAddr].CdInfo, reassigning row to a fresh
        /// table.NewRow() before every entry so each parameter gets its own row. Rows are added in
        /// a fixed order: device-wide rows first, then each sensor kind's instances. The table's
        /// row order therefore follows this code, and callers reading rows by position depend on
        /// it.
        /// </summary>
        private void DaliInfoCdInfo(DataTable table, DataRow row, int shortAddr)
        {
            //Instance groups
            row = table.NewRow();
            // Only this first row and the per-instance rows set section. The instance-number and
            // instance-type rows below leave it unset.
            row["section"] = "LNG_PARAM_CONTROL_DEVICE_GENERAL";
            row["name"] = "LNG_PARAM_INSTANCE_GROUP";
            // The raw 32-bit group mask is kept as the value, and the readable list goes into
            // valueStr.
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.DevGroup;
            // "*" is what remains when no group bit is set.
            string groupStr = "*";
            List<string> strLst = new List<string>();
            //转换为位表示
            for (int j = 0; j < 32; j++)
            {
                // Tests bits 0 to 31 one by one and records the number of each set bit. For
                // DevGroup 0x00000005, bits 0 and 2 are set, giving the list "0" and "2".
                if ((DaliInfo.DevInfo[shortAddr].CdInfo.DevGroup & (((UInt32)0x01) << j)) != 0)
                {
                    strLst.Add(j.ToString());
                }
            }
            // Joins the bit numbers with commas, so 0x00000005 becomes "0,2". An empty list keeps
            // "*".
            if (strLst.Count != 0)
                groupStr = string.Join(",", strLst);
            row["valueStr"] = groupStr;
            table.Rows.Add(row);

            //Instances number
            row = table.NewRow();
            row["name"] = "LNG_PARAM_INSTANCE_NUMBER";
            // InstanceNum is shown as stored. It is not compared with the per-kind InstantNum
            // counts used by the loops below.
            row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.InstanceNum;
            table.Rows.Add(row);

            //Instances type
            DataRow InstTypeRow = table.NewRow();
            // This row is added to the table while still empty, then filled by every sensor loop
            // below. A DataRow stays the same object after Rows.Add, so those later appends appear
            // in the table.
            InstTypeRow["name"] = "LNG_PARAM_INSTANCE_TYPE";
            table.Rows.Add(InstTypeRow);

            //Motion Sensors
            byte index = 0x00, num = 0x00;
            // InstantNum sets how many instances of this kind to show. index is reused by every
            // sensor loop that follows.
            num = DaliInfo.DevInfo[shortAddr].CdInfo.MS.InstantNum;
            for (int i = 0; i < num; i++)
            {
                // Stops early when the index list holds fewer entries than InstantNum. With
                // InstantNum 3 and two indices, only positions 0 and 1 are shown.
                if (DaliInfo.DevInfo[shortAddr].CdInfo.MS.InstantIndex.Count == i)
                    break;
                // index is the instance number the device reports. Instance[i] and Proprietary[i]
                // are read by loop position i, not by this index.
                index = DaliInfo.DevInfo[shortAddr].CdInfo.MS.InstantIndex[i];
                // Appends "index=3," to the shared type row, where 3 marks a motion sensor. Motion
                // instances 0 and 1 give "0=3,1=3,". Later loops append 4, 10, 2, 1 and 5 in the
                // same form, so the text always ends with a comma.
                InstTypeRow["value"] += string.Format("{0}=3,", index);

                // devSec plus the instance index forms each row's section, e.g.
                // "LNG_PARAM_MOTION_PARAMETERS1", which groups one instance's rows together.
                string devSec = "LNG_PARAM_MOTION_PARAMETERS";
                //Instance Primary Group
                row = table.NewRow();
                // Both section and name carry the index, so rows for different instances of the
                // same kind stay distinct.
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIMARY_GROUP{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].InstancePrimaryGroup;
                for (int j = 0; j < 32; j++)
                {
                    // Only the lowest set bit is shown, because the loop breaks at the first
                    // match. A mask of 0x0000000C gives "2". A mask of 0 leaves valueStr unset.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].InstancePrimaryGroup & (((UInt32)0x01) << j)) != 0)
                    {
                        row["valueStr"] = string.Format("{0}", j);
                        break;
                    }
                }
                table.Rows.Add(row);

                //Instance "Event Scheme"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_SCHEME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].EventScheme;
                // EventScheme is used directly as an index into DEV_CD_INFO.Scheme. It must fall
                // within that table's length.
                row["valueStr"] = DEV_CD_INFO.Scheme[(int)DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].EventScheme];
                table.Rows.Add(row);

                //Instance "Event Priority"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIORITY{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].EventPriority;
                // The priority lookup is offset by two: EventPriority 2 reads Priority[0] and 3
                // reads Priority[1]. This is the same for every sensor kind.
                row["valueStr"] = DEV_CD_INFO.Priority[DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].EventPriority - 0x02];
                table.Rows.Add(row);

                //Instance "Is Active"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_ACTIVE{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].InstanceActive;
                // Only the value 0x01 is shown as "Active". Every other value, including 0, shows
                // "Deactive".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].InstanceActive == 0x01 ? "Active" : "Deactive";
                table.Rows.Add(row);

                //Instance "Filter Setting"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_FILTER{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].EventFilter;
                // valueStr starts empty, so the loop below builds on text rather than on an unset
                // cell. A filter of 0 leaves it empty.
                row["valueStr"] = "";
                for (int j = 0; j < 8; j++)
                {
                    // Each set bit j of the 8-bit filter appends FilterDisplay[j] and ", ". For
                    // 0x05, entries 0 and 2 are listed, and the trailing ", " is kept.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.MS.Instance[i].EventFilter & (((Byte)0x01) << j)) != 0)
                        row["valueStr"] += DEV_CONTROL_DEVICE_MS_INFO.FilterDisplay[j] + ", ";
                }
                table.Rows.Add(row);

                //Instance "Repeat Time"(report timer)
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_REPORT_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].ReportTimer;
                // A report timer of 0 shows the localized disable text. Any other value shows
                // seconds with no space, so 30 gives "30s". The light, temperature and switch
                // loops write "30 s".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].ReportTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0}s", DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].ReportTimer);
                table.Rows.Add(row);

                //Instance Disable/Dead Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_DEAD_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].DeadtimeTimer;
                // Dead time follows the report-timer rule: 0 shows the localized disable text, and
                // any other value shows seconds, e.g. 10 gives "10s".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].DeadtimeTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0}s", DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].DeadtimeTimer);
                table.Rows.Add(row);

                //Instance Hold Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_HOLD_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].HoldTimer;
                // Unlike the timers above, a hold time of 0 is shown as "1s" rather than as
                // disabled. A value of 5 gives "5s".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].HoldTimer == 0 ? "1s" : string.Format("{0}s", DaliInfo.DevInfo[shortAddr].CdInfo.MS.Proprietary[i].HoldTimer);
                table.Rows.Add(row);
            }

            //Light Sensors
            byte num_ = DaliInfo.DevInfo[shortAddr].CdInfo.LS.InstantNum;
            for (int i = 0; i < num_; i++)
            {
                // Uses the same early stop as the motion loop when InstantIndex runs out before
                // InstantNum.
                if (DaliInfo.DevInfo[shortAddr].CdInfo.LS.InstantIndex.Count == i)
                    break;
                index = DaliInfo.DevInfo[shortAddr].CdInfo.LS.InstantIndex[i];
                // Light instances append "index=4," to the shared type row, e.g. index 2 adds
                // "2=4,".
                InstTypeRow["value"] += string.Format("{0}=4,", index);
                string devSec = "LNG_PARAM_LIGHT_PARAMETERS";

                //Instance Primary Group
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIMARY_GROUP{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].InstancePrimaryGroup;
                for (int j = 0; j < 32; j++)
                {
                    // Only the lowest set bit of the primary-group mask is shown, as in the motion
                    // loop. A mask of 0 leaves valueStr unset.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].InstancePrimaryGroup & (((UInt32)0x01) << j)) != 0)
                    {
                        row["valueStr"] = string.Format("{0}", j);
                        break;
                    }
                }
                table.Rows.Add(row);
                //Instance "Event Scheme"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_SCHEME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].EventScheme;
                // Uses the same shared Scheme table as every other sensor kind. Only the filter
                // labels differ per kind.
                row["valueStr"] = DEV_CD_INFO.Scheme[(int)DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].EventScheme];
                table.Rows.Add(row);

                //Instance "Event Priority"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIORITY{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].EventPriority;
                // As in every loop, EventPriority 2 maps to the first entry of Priority.
                row["valueStr"] = DEV_CD_INFO.Priority[DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].EventPriority - 0x02];
                table.Rows.Add(row);

                //Instance "Is Active"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_ACTIVE{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].InstanceActive;
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].InstanceActive == 0x01 ? "Active" : "Deactive";
                table.Rows.Add(row);

                //Instance "Filter Setting"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_FILTER{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].EventFilter;
                // valueStr starts empty so each matching filter label can be appended. A filter of
                // 0 stays empty.
                row["valueStr"] = "";
                for (int j = 0; j < 8; j++)
                {
                    // Filter labels come from the light-sensor table DEV_CONTROL_DEVICE_LS_INFO,
                    // indexed by bit position 0 to 7.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.LS.Instance[i].EventFilter & (((Byte)0x01) << j)) != 0)
                        //值显示
                        row["valueStr"] += DEV_CONTROL_DEVICE_LS_INFO.FilterDisplay[j] + ", ";
                }
                table.Rows.Add(row);

                //Instance "Repeat Time"(report timer)
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_REPORT_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].ReportTimer;
                // 0 shows the localized disable text. Other values are seconds with a space, so 60
                // gives "60 s".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].ReportTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0} s", DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].ReportTimer);
                table.Rows.Add(row);

                //Instance Disable/Dead Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_DEAD_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].DeadtimeTimer;
                // Dead time uses the same 0-means-disabled rule, e.g. 5 gives "5 s".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].DeadtimeTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0} s", DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].DeadtimeTimer);
                table.Rows.Add(row);

                //Instance Hystersis
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_HYSTERSIS{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].Hystersis;
                // Hysteresis is shown as a percentage, so 10 gives "10%".
                row["valueStr"] = string.Format("{0}%", DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].Hystersis);
                table.Rows.Add(row);

                //Instance Hystersis min diff
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_HYSTERSIS_MIN{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].HystersisMin;
                // The minimum hysteresis difference is shown in lux, so 20 gives "20lux".
                row["valueStr"] = string.Format("{0}lux", DaliInfo.DevInfo[shortAddr].CdInfo.LS.Proprietary[i].HystersisMin);
                table.Rows.Add(row);
            }
            //Temperature Sensors
            byte num_t = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.InstantNum;
            for (int i = 0; i < num_t; i++)
            {
                // Uses the same early stop when the temperature index list is shorter than
                // InstantNum.
                if (DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.InstantIndex.Count == i)
                    break;
                index = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.InstantIndex[i];
                // Temperature instances append "index=10,", e.g. index 0 adds "0=10,".
                InstTypeRow["value"] += string.Format("{0}=10,", index);
                string devSec = "LNG_PARAM_TEMP_PARAMETERS";

                //Instance Primary Group
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIMARY_GROUP{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].InstancePrimaryGroup;
                for (int j = 0; j < 32; j++)
                {
                    // Only the lowest set bit of the primary-group mask is shown. A mask of 0
                    // leaves valueStr unset.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].InstancePrimaryGroup & (((UInt32)0x01) << j)) != 0)
                    {
                        row["valueStr"] = string.Format("{0}", j);
                        break;
                    }
                }
                table.Rows.Add(row);

                //Instance "Event Scheme"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_SCHEME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].EventScheme;
                row["valueStr"] = DEV_CD_INFO.Scheme[(int)DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].EventScheme];
                table.Rows.Add(row);

                //Instance "Event Priority"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIORITY{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].EventPriority;
                row["valueStr"] = DEV_CD_INFO.Priority[DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].EventPriority - 0x02];
                table.Rows.Add(row);

                //Instance "Is Active"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_ACTIVE{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].InstanceActive;
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].InstanceActive == 0x01 ? "Active" : "Deactive";
                table.Rows.Add(row);

                //Instance "Filter Setting"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_FILTER{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].EventFilter;
                row["valueStr"] = "";
                for (int j = 0; j < 8; j++)
                {
                    // Filter labels come from DEV_CONTROL_DEVICE_TEMP_INFO.FilterDisplay, one per
                    // set bit, each followed by ", ".
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Instance[i].EventFilter & (((Byte)0x01) << j)) != 0)
                        row["valueStr"] += DEV_CONTROL_DEVICE_TEMP_INFO.FilterDisplay[j] + ", ";
                }
                table.Rows.Add(row);

                //Instance "Repeat Time"(report timer)
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_REPORT_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Proprietary[i].ReportTimer;
                // 0 shows the localized disable text. Other values show seconds with a space, e.g.
                // 15 gives "15 s".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Proprietary[i].ReportTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0} s", DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Proprietary[i].ReportTimer);
                table.Rows.Add(row);

                //Instance Disable/Dead Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_DEAD_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Proprietary[i].DeadtimeTimer;
                // Dead time follows the same rule: 0 is disabled, and any other value is shown in
                // seconds.
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Proprietary[i].DeadtimeTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0} s", DaliInfo.DevInfo[shortAddr].CdInfo.TEMP.Proprietary[i].DeadtimeTimer);
                table.Rows.Add(row);
            }
            //Switch Sensors
            byte num_s = DaliInfo.DevInfo[shortAddr].CdInfo.SW.InstantNum;
            for (int i = 0; i < num_s; i++)
            {
                // Stops when the switch index list runs out before InstantNum is reached.
                if (DaliInfo.DevInfo[shortAddr].CdInfo.SW.InstantIndex.Count == i)
                    break;
                index = DaliInfo.DevInfo[shortAddr].CdInfo.SW.InstantIndex[i];
                // Switch instances append "index=2,", e.g. index 3 adds "3=2,".
                InstTypeRow["value"] += string.Format("{0}=2,", index);
                string devSec = "LNG_PARAM_SWITCH_PARAMETERS";

                //Instance Primary Group
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIMARY_GROUP{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].InstancePrimaryGroup;
                for (int j = 0; j < 32; j++)
                {
                    // The lowest set bit wins here as well: 0x00000010 gives "4".
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].InstancePrimaryGroup & (((UInt32)0x01) << j)) != 0)
                    {
                        row["valueStr"] = string.Format("{0}", j);
                        break;
                    }
                }
                table.Rows.Add(row);


                //Instance "Event Scheme"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_SCHEME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].EventScheme;
                row["valueStr"] = DEV_CD_INFO.Scheme[(int)DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].EventScheme];
                table.Rows.Add(row);

                //Instance "Event Priority"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIORITY{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].EventPriority;
                row["valueStr"] = DEV_CD_INFO.Priority[DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].EventPriority - 0x02];
                table.Rows.Add(row);

                //Instance "Is Active"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_ACTIVE{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].InstanceActive;
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].InstanceActive == 0x01 ? "Active" : "Deactive";
                table.Rows.Add(row);

                //Instance "Filter Setting"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_FILTER{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].EventFilter;
                row["valueStr"] = "";
                for (int j = 0; j < 8; j++)
                {
                    // Switch filters use their own label table,
                    // DEV_CONTROL_DEVICE_SW_INFO.FilterDisplay, indexed by bit position.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.SW.Instance[i].EventFilter & (((Byte)0x01) << j)) != 0)
                        row["valueStr"] += DEV_CONTROL_DEVICE_SW_INFO.FilterDisplay[j] + ", ";
                }
                table.Rows.Add(row);

                //Instance "Repeat Time"(report timer)
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_REPORT_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Proprietary[i].ReportTimer;
                // 0 shows the localized disable text. Otherwise seconds are shown with a space.
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Proprietary[i].ReportTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0} s", DaliInfo.DevInfo[shortAddr].CdInfo.SW.Proprietary[i].ReportTimer);
                table.Rows.Add(row);

                //Instance Disable/Dead Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_DEAD_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Proprietary[i].DeadtimeTimer;
                // Dead time of 0 is disabled. Any other value is shown in seconds with a space.
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.SW.Proprietary[i].DeadtimeTimer == 0 ? LanguageSwitch.XmlLangDictionary.Get("LNG_PARAM_DISABLE") : string.Format("{0} s", DaliInfo.DevInfo[shortAddr].CdInfo.SW.Proprietary[i].DeadtimeTimer);
                table.Rows.Add(row);
            }

            //Push Sensors
            byte num_p = DaliInfo.DevInfo[shortAddr].CdInfo.PB.InstantNum;
            for (int i = 0; i < num_p; i++)
            {
                // Uses the same early stop as the other loops when the push index list runs out.
                if (DaliInfo.DevInfo[shortAddr].CdInfo.PB.InstantIndex.Count == i)
                    break;
                index = DaliInfo.DevInfo[shortAddr].CdInfo.PB.InstantIndex[i];
                // Push instances append "index=1,", e.g. index 0 adds "0=1,".
                InstTypeRow["value"] += string.Format("{0}=1,", index);
                string devSec = "LNG_PARAM_PB_PARAMETERS";

                //Instance Primary Group
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIMARY_GROUP{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].InstancePrimaryGroup;
                for (int j = 0; j < 32; j++)
                {
                    // Only the lowest set bit of the primary-group mask is shown. A mask of 0
                    // leaves valueStr unset.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].InstancePrimaryGroup & (((UInt32)0x01) << j)) != 0)
                    {
                        row["valueStr"] = string.Format("{0}", j);
                        break;
                    }
                }
                table.Rows.Add(row);

                //Instance "Event Scheme"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_SCHEME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].EventScheme;
                row["valueStr"] = DEV_CD_INFO.Scheme[(int)DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].EventScheme];
                table.Rows.Add(row);

                //Instance "Event Priority"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIORITY{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].EventPriority;
                row["valueStr"] = DEV_CD_INFO.Priority[DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].EventPriority - 0x02];
                table.Rows.Add(row);

                //Instance "Is Active"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_ACTIVE{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].InstanceActive;
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].InstanceActive == 0x01 ? "Active" : "Deactive";
                table.Rows.Add(row);

                //Instance "Filter Setting"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_FILTER{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].EventFilter;
                row["valueStr"] = "";
                for (int j = 0; j < 8; j++)
                {
                    // Push filters use DEV_CONTROL_DEVICE_PB_INFO.FilterDisplay, one label per set
                    // bit, each followed by ", ".
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.PB.Instance[i].EventFilter & (((Byte)0x01) << j)) != 0)
                        row["valueStr"] += DEV_CONTROL_DEVICE_PB_INFO.FilterDisplay[j] + ", ";
                }
                table.Rows.Add(row);

                //Instance Short Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_SHORT_TIME{0}", index);
                // The value column keeps the raw short-press multiplier as the device reports it.
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].ShortMultiplier;
                row["valueStr"] = string.Format("{0}ms", DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].ShortMultiplier * headerFontSize);
                table.Rows.Add(row);
                //Instance Double Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_DOUBLE_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].DoubleMultiplier;
                row["valueStr"] = string.Format("{0}ms", DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].DoubleMultiplier * headerFontSize);
                table.Rows.Add(row);
                //Instance Repeat Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_REPEAT_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].RepeatMultiplier;
                row["valueStr"] = string.Format("{0}ms", DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].RepeatMultiplier * headerFontSize);
                table.Rows.Add(row);

                //Instance Stuck Time
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_STUCK_TIME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].StuckMultiplier;
                // The stuck multiplier is shown directly as seconds with no scaling, so 20 gives
                // "20s".
                row["valueStr"] = string.Format("{0}s", DaliInfo.DevInfo[shortAddr].CdInfo.PB.Proprietary[i].StuckMultiplier);
                table.Rows.Add(row);
            }

            //Color Sensors
            byte num_c = DaliInfo.DevInfo[shortAddr].CdInfo.CS.InstantNum;
            for (int i = 0; i < num_c; i++)
            {
                // return ends the whole method here. Because this is the last block, it has the
                // same effect as the break used in the earlier loops.
                if (DaliInfo.DevInfo[shortAddr].CdInfo.CS.InstantIndex.Count == i)
                    return;
                index = DaliInfo.DevInfo[shortAddr].CdInfo.CS.InstantIndex[i];
                // Color instances append "index=5,". This is the last append, so the shared type
                // row's text is complete once this loop ends.
                InstTypeRow["value"] += string.Format("{0}=5,", index);
                string devSec = "LNG_PARAM_COLOR_PARAMETERS";

                //Instance Primary Group
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIMARY_GROUP{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].InstancePrimaryGroup;
                for (int j = 0; j < 32; j++)
                {
                    // Only the lowest set bit of the primary-group mask is shown. A mask of 0
                    // leaves valueStr unset.
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].InstancePrimaryGroup & (((UInt32)0x01) << j)) != 0)
                    {
                        row["valueStr"] = string.Format("{0}", j);
                        break;
                    }
                }
                table.Rows.Add(row);


                //Instance "Event Scheme"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_SCHEME{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].EventScheme;
                row["valueStr"] = DEV_CD_INFO.Scheme[(int)DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].EventScheme];
                table.Rows.Add(row);

                //Instance "Event Priority"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_PRIORITY{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].EventPriority;
                // EventPriority 2 maps to Priority[0], as for all other sensor kinds.
                row["valueStr"] = DEV_CD_INFO.Priority[DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].EventPriority - 0x02];
                table.Rows.Add(row);

                //Instance "Is Active"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_ACTIVE{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].InstanceActive;
                // Only 0x01 reads as "Active". Any other byte shows "Deactive".
                row["valueStr"] = DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].InstanceActive == 0x01 ? "Active" : "Deactive";
                table.Rows.Add(row);

                //Instance "Filter Setting"
                row = table.NewRow();
                row["section"] = string.Format("{0}{1}", devSec, index);
                row["name"] = string.Format("LNG_PARAM_INSTANCE_FILTER{0}", index);
                row["value"] = DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].EventFilter;
                row["valueStr"] = "";
                for (int j = 0; j < 8; j++)
                {
                    // Color filters use DEV_CONTROL_DEVICE_CS_INFO.FilterDisplay, indexed by bit
                    // position 0 to 7, each label followed by ", ".
                    if ((DaliInfo.DevInfo[shortAddr].CdInfo.CS.Instance[i].EventFilter & (((Byte)0x01) << j)) != 0)
                        row["valueStr"] += DEV_CONTROL_DEVICE_CS_INFO.FilterDisplay[j] + ", ";
                }
                table.Rows.Add(row);
            }
        }
        #endregion
    }
}

/*
 * Turns the stored settings of one device, found in DaliInfo.DevInfo by short address, into rows
 * of a DataTable with section, name, value and valueStr columns. DaliInfoPbBleOld writes twelve
 * rows for each of four push buttons. DaliInfoSba writes one manual operation row, then four
 * blind/shutter channel blocks. The value column holds the raw setting. Where a lookup table or
 * format applies, valueStr holds display text; otherwise it keeps the column default. Both methods
 * only append rows, so the caller owns the table, must have created the four columns beforehand,
 * and decides whether to clear it first.
 */
using System.ComponentModel;
using System.Data;
using System.IO.DaliInfo;
using System.Text.RegularExpressions;
using System.Windows;
using MireNia.Properties;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {

        /// <summary>
        /// Appends 48 rows, twelve for each of four push buttons, under sections LNG_PARAM_PB1 to
        /// LNG_PARAM_PB4, read from DevInfo[shortAddr].BegPbInfo.PB. PB must hold at least four
        /// entries or indexing throws. The incoming row argument is overwritten before it is read,
        /// so it only serves as a scratch variable.
        /// </summary>
        private void DaliInfoPbBleOld(DataTable table, DataRow row, int shortAddr)
        {
            // i is zero-based while the section text is one-based, so i = 0 gives "LNG_PARAM_PB1"
            // and i = 3 gives "LNG_PARAM_PB4".
            for (var i = 0; i < 4; i++)
            {
                // NewRow gives a row with the table's schema, but it joins the table only at
                // Rows.Add. A row built but never added is dropped without error.
                row = table.NewRow();

                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_CONTROL_TYPE";
                // ControlType is stored raw and also used as an index into ControlTypeString. A
                // value with no entry there throws, which stops the fill and leaves the rows
                // already added in the table.
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].ControlType;
                row[@"valueStr"] =
                    DEV_PB_PARTIAL_INFO.ControlTypeString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].ControlType];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_TARGET_ADDRESS";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].TargetAddress;
                // Target address 16 is shown as the text BC. Any other address is shown as its
                // decimal number, so 5 becomes "5".
                row[@"valueStr"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].TargetAddress == 16
                    ? @"BC"
                    : string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].TargetAddress);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SHORT_PRESS";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByShort;
                // The short-press command indexes FormerShortPressString directly, with no
                // remapping, unlike the long-press command below.
                row[@"valueStr"] =
                    DEV_PB_PARTIAL_INFO.FormerShortPressString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByShort];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_LONG_PRESS";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong;
                // Long-press text depends on the range of the value. 0 to 5 use the same entry, so
                // 3 shows entry 3. 6 to 9 shift up one, so 7 shows entry 8. 10 shows entry 6.
                // Above 10, valueStr is not set at all, so 11 keeps the column default.
                if (DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong <= 10)
                {
                    if (DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong <= 5)
                    {
                        row[@"valueStr"] =
                            DEV_PB_PARTIAL_INFO.FormerLongPressString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i]
                                .CommandByLong];
                    }
                    else if (DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong <= 9)
                    {
                        // The +1 shift sends 6 through 9 to entries 7 through 10. Entry 6 is
                        // therefore reached only from the value 10.
                        row[@"valueStr"] =
                            DEV_PB_PARTIAL_INFO.FormerLongPressString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i]
                                .CommandByLong + 1];
                    }
                    else
                    {
                        // The value 10 is the only input that lands here, and it maps to entry 6.
                        row[@"valueStr"] = DEV_PB_PARTIAL_INFO.FormerLongPressString[6];
                    }
                }

                // The row is added even when no branch assigned valueStr, so its value column is
                // still filled.
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_OFF_ON";
                // This row reads CommandByShort and FormerShortPressString just like the
                // short-press row. Both rows therefore always carry the same value and text for a
                // button.
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByShort;
                row[@"valueStr"] =
                    DEV_PB_PARTIAL_INFO.FormerShortPressString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByShort];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_ON_OFF";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong;
                // This block repeats the long-press mapping step for step. Any change to one of
                // the two mappings has to be made in both to keep the rows consistent.
                if (DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong <= 10)
                {
                    if (DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong <= 5)
                    {
                        row[@"valueStr"] =
                            DEV_PB_PARTIAL_INFO.FormerLongPressString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i]
                                .CommandByLong];
                    }
                    else if (DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].CommandByLong <= 9)
                    {
                        row[@"valueStr"] =
                            DEV_PB_PARTIAL_INFO.FormerLongPressString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i]
                                .CommandByLong + 1];
                    }
                    else
                    {
                        row[@"valueStr"] = DEV_PB_PARTIAL_INFO.FormerLongPressString[6];
                    }
                }

                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_LONG_PRESS_DURATION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].LongPressDuration;
                // LongPressDuration goes into both columns as the raw number, with no unit or
                // formatting.
                row[@"valueStr"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].LongPressDuration;
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_POWER-ON_BEHAVIOR";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].PowerOn;
                // PowerOn is used directly as the index into PowerOnBehaviorString. A value
                // outside that table throws.
                row[@"valueStr"] = DEV_PB_PARTIAL_INFO.PowerOnBehaviorString[DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].PowerOn];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_FOLLOW-UP_TIME_ACTIVE";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].FollowUpActive;
                // Only exactly 1 shows as Active. 0 and every other value show as Deactive.
                row[@"valueStr"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].FollowUpActive == 1
                    ? @"Active"
                    : @"Deactive";
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_FOLLOW-UP_TIME";
                // Minutes and seconds are combined into total seconds: 2 minutes and 30 seconds
                // give 2 * 60 + 30 = 150.
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].FollowUpTimeMinute * 60 +
                                DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].FollowUpTimeSecond;
                // valueStr gets the same integer as value, not text with a unit.
                row[@"valueStr"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].FollowUpTimeMinute * 60 +
                                   DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].FollowUpTimeSecond;
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SCENE_NUMBER";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].SceneNumber;
                // The scene number is stored unchanged in both columns.
                row[@"valueStr"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].SceneNumber;
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_PB{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_DAPC_VALUE";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].DapcValue;
                // The DAPC value gets a percent sign with no scaling, so a stored 128 shows as
                // "128%".
                row[@"valueStr"] = string.Format(@"{0}%", DaliInfo.DevInfo[shortAddr].BegPbInfo.PB[i].DapcValue);
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Fills the table with the blind/shutter settings of the device at shortAddr: the manual
        /// operation row under LNG_PARAM_COMMON_PARAMETERS, then its four channels. Each channel
        /// adds 16 group rows, 48 scene rows and 25 setting rows, so 89 rows per channel under
        /// LNG_PARAM_SBA_1 to LNG_PARAM_SBA_4. The incoming row argument is only used as a
        /// scratch variable.
        /// </summary>
        private void DaliInfoSba(DataTable table, DataRow row, int shortAddr)
        {
            // This row is written once per device, before the channel loop, not once per channel.
            // A ManualOperation of exactly 1 shows Active, and anything else shows Deactive.
            row = table.NewRow();
            row[@"section"] = @"LNG_PARAM_COMMON_PARAMETERS";
            row[@"name"] = @"LNG_PARAM_MANUAL_OPERATION";
            row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.ManualOperation;
            row[@"valueStr"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.ManualOperation == 1 ? @"Active" : @"Deactive";
            table.Rows.Add(row);

            // i selects SbaCh[i]. SbaCh must hold at least four channels, because each pass reads
            // its entry.
            for (var i = 0; i < 4; i++)
            {
                for (var j = 0; j < 16; j++)
                {
                    // Bit j of Group becomes 0 or 1. Group = 0x0005 gives 1 for groups 0 and 2 and
                    // 0 for the other fourteen. Only the low 16 bits are examined.
                    var data = (DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].Group & (1 << j)) == 0 ? 0 : 1;
                    row = table.NewRow();
                    row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                    // Group names are zero-based (LNG_PARAM_GROUP_0 to LNG_PARAM_GROUP_15), while
                    // the section number is one-based.
                    row[@"name"] = string.Format(@"LNG_PARAM_GROUP_{0}", j);
                    row[@"value"] = data;
                    // Group rows set no valueStr, so that column keeps its default.
                    table.Rows.Add(row);
                }

                // Each scene adds three consecutive rows: active flag, blind height, then slat.
                // The order is scene 0 active, scene 0 height, scene 0 slat, scene 1 active, and
                // so on. SceneActive, SceneHeightValues and SceneSlatValues each need at least 16
                // entries.
                for (var j = 0; j < 16; j++)
                {
                    row = table.NewRow();
                    row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                    row[@"name"] = string.Format(@"LNG_PARAM_SCENE_{0}", j);
                    // Scene rows, like group rows, carry only the raw value and no valueStr.
                    row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SceneActive[j];
                    table.Rows.Add(row);

                    row = table.NewRow();
                    row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                    row[@"name"] = string.Format(@"LNG_PARAM_SCENE_{0}_BLIND_SHUTTER", j);
                    row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SceneHeightValues[j];
                    table.Rows.Add(row);

                    row = table.NewRow();
                    row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                    row[@"name"] = string.Format(@"LNG_PARAM_SCENE_{0}_SLAT", j);
                    row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SceneSlatValues[j];
                    table.Rows.Add(row);
                }

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_WORK_MODE";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].WorkMode;
                // WorkMode indexes SbaWorkModeString. A value with no entry throws and ends the
                // fill partway through a channel.
                row[@"valueStr"] =
                    DEV_SBA_PARTIAL_INFO.SbaWorkModeString[DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].WorkMode];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SLAT_REACTION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SlatReaction;
                // SlatReaction has its own text table, SbaSlatReactionString, separate from the
                // SbaReactionString shared by the event reactions further down.
                row[@"valueStr"] = DEV_SBA_PARTIAL_INFO.SbaSlatReactionString[
                    DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SlatReaction];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SLAT_POSITION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SlatPosition;
                // Position and time settings are written to valueStr through string.Format, so the
                // column gets text such as "40". The push-button rows above store some numbers
                // there unconverted.
                row[@"valueStr"] = string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SlatPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_POWER_ON_REACTION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].PowerOnBehavior;
                // Power-on, system failure, lock, unlock and central off each use the same
                // pattern. A reaction row, indexed into SbaReactionString, is followed by a blind
                // position row and then a slat position row.
                row[@"valueStr"] =
                    DEV_SBA_PARTIAL_INFO.SbaReactionString[
                        DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].PowerOnBehavior];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_POWER_ON_BLIND_SHUTTER";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].PowerOnBlindPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].PowerOnBlindPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_POWER_ON_SLAT";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].PowerOnSlatPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].PowerOnSlatPosition);
                table.Rows.Add(row);
 
                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SYSFAIL_REACTION";
                // SysFailLevel is read as a reaction index into SbaReactionString, the same way as
                // the other reaction fields.
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SysFailLevel;
                row[@"valueStr"] = DEV_SBA_PARTIAL_INFO.SbaReactionString[
                    DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SysFailLevel];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SYSFAIL_BLIND_SHUTTER";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SysFailBlindPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SysFailBlindPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SYSFAIL_SLAT";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SysFailSlatPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SysFailSlatPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_LOCK_REACTION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].LockReaction;
                // The lock reaction shares SbaReactionString with the power-on and system-failure
                // reactions, so a single table change affects all of these rows.
                row[@"valueStr"] = DEV_SBA_PARTIAL_INFO.SbaReactionString[
                    DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].LockReaction];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_LOCK_BLIND_SHUTTER";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].LockBlindPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].LockBlindPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_LOCK_SLAT";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].LockSlatPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].LockSlatPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_UNLOCK_REACTION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].UnlockReaction;
                row[@"valueStr"] =
                    DEV_SBA_PARTIAL_INFO.SbaReactionString[
                        DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].UnlockReaction];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_UNLOCK_BLIND_SHUTTER";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].UnlockBlindPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].UnlockBlindPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_UNLOCK_SLAT";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].UnlockSlatPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].UnlockSlatPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_CENTRAL_OFF_REACTION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].CentralOff;
                // The central-off reaction is the last of the five reaction triples written for
                // each channel.
                row[@"valueStr"] =
                    DEV_SBA_PARTIAL_INFO.SbaReactionString[DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].CentralOff];
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_CENTRAL_OFF_BLIND_SHUTTER";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].CentralOffBlindPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].CentralOffBlindPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_CENTRAL_OFF_SLAT";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].CentralOffSlatPosition;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].CentralOffSlatPosition);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_START_UP_DELAY";
                // Start-up delay, move times, pause, slat duration and step time are written as
                // plain formatted numbers, with no unit or scaling applied.
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].StartUpDelay;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].StartUpDelay);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_MOVE_TIME_UP";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].MoveTimeUp;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].MoveTimeUp);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_MOVE_TIME_DOWN";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].MoveTimeDown;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].MoveTimeDown);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_PAUSE_CHANGE_DIRECTION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].Pause;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].Pause);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_SLAT_DURATION";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SlatDuration;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].SlatDuration);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_STEP_TIME";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].StepTime;
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].StepTime);
                table.Rows.Add(row);

                row = table.NewRow();
                row[@"section"] = string.Format(@"LNG_PARAM_SBA_{0}", i + 1);
                row[@"name"] = @"LNG_PARAM_LISTEN_BC";
                row[@"value"] = DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].ListenBc;
                // ListenBc is formatted to text and compared with "1". Only a value whose text is
                // exactly "1" shows Active, while 0 or 2, for example, show Deactive.
                row[@"valueStr"] =
                    string.Format(@"{0}", DaliInfo.DevInfo[shortAddr].BegSbaInfo.SbaCh[i].ListenBc) == "1"
                        ? @"Active"
                        : @"Deactive";
                // This is the last row of a channel block. The next pass of the loop starts the
                // following channel with its 16 group rows.
                table.Rows.Add(row);
            }
        }
    }
}

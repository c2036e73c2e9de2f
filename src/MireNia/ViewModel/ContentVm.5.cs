/*
 * Pushes edits made to a displayed Property back into the matching stored Parameter of the
 * selected DALI device or selected timer. paraChanged is the PropertyChanged handler that does
 * this. It finds the Parameter by its section-plus-name key and converts the value according to
 * the PropertyType. It mirrors the change into linked parameters and into the scene or group
 * summaries. It then recolours the row against the default and the backup copy and calls
 * setWriteData and ResetAvailable. ExpandSize and ExpandHysSize pack a small reading into a 24-bit
 * or 22-bit field by repeating it, and ResetTimerAvailable enables or disables timer fields from
 * the date type and time type choices.
 */
using MireNia.ClassContent;
using System;
using System.Linq;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.IO;
using System.Data;
using System.Windows.Media;
using Path = System.IO.Path;

namespace MireNia.ViewModel
{
    /// <summary>
    /// Content视图模型
    /// </summary>
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// 前端界面和后台的Parameter的交互
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void paraChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes raised while a long operation is running or while parameters are being
            // loaded into the view are not user edits, so they must not mark the project changed
            // or be written back.
            if (ProgressIndeterminate) return;
            if (isLoadingParas) return;
            // Set before any lookup, so the project counts as changed even when the key is missing
            // and the method returns early below.
            IsDcaProjectChanged = true;
            Parameter pa;
            Property pt = (Property)sender;
            // Parameters are keyed by section name followed by property name, concatenated with no
            // separator. The timer's parameters are used only when no device is selected and a
            // timer is.
            if (selectDaliDeviceItem == null && selectTimerTime != null)
            {
                // Timer lookups use the indexer directly, so the key must exist in the timer's
                // Paras.
                pa = selectTimerTime.Paras[pt.SectionName + pt.Name];
            }
            else
            {
                // The device is marked as having changed parameters even when the key turns out to
                // be missing and the edit is dropped.
                selectDaliDeviceItem.hasParaChanged = true;
                if (!(selectDaliDeviceItem.Paras.ContainsKey(pt.SectionName + pt.Name))) return;
                pa = selectDaliDeviceItem.Paras[pt.SectionName + pt.Name];
            }
               
            if (pa == null) return;
            // Decimal and dictionary properties carry the raw number, which becomes the parameter
            // value as is.
            if (pt.PropertyType == PropertyType.DecimalDictionaryType || pt.PropertyType == PropertyType.DecimalType)
            {
                pa.Value = Convert.ToUInt32(pt.Value);
                // A new target group or target address changes the device's group summary, so
                // GenerateGroupStr rebuilds it from the updated parameters.
                if (pa.Name == "LNG_PARAM_TARGET_GROUP")
                {
                    GenerateGroupStr(selectDaliDeviceItem);
                }
                else if (pa.Name == "LNG_PARAM_TARGET_ADDRESS")
                {
                    // int.Parse throws if the section name contains no digits, so target-address
                    // sections must carry a number.
                    var conArr = Regex.Replace(pa.SectionName, "[^0-9]+", "");
                    var sensorStart = int.Parse(conArr);
                    GenerateGroupStr(selectDaliDeviceItem);
                }
                else if (pa.Name == "LNG_PARAM_ENABLE_CH1")
                {
                    // Channel 1 enable and master operating mode in the same section are kept
                    // equal: setting either copies its value into the other.
                    selectDaliDeviceItem.Paras[pa.SectionName + "LNG_PARAM_MASTER_OPERATING_MODE"].Value = pa.Value;                    
                }else if(pa.Name == "LNG_PARAM_MASTER_OPERATING_MODE")
                {
                    selectDaliDeviceItem.Paras[pa.SectionName + "LNG_PARAM_ENABLE_CH1"].Value = pa.Value;
                }
            }
            else if (pt.PropertyType == PropertyType.TimeSecondsType)
            {
                // 在工具中以时间特性技术时间，最小值改为 1；0:0 可以理解为立即执行
                if (pt.ValueMinute == 0 && pt.ValueSecond == 0)
                {
                    // Writing back to the Property also makes the display show 0:01 rather than
                    // 0:00.
                    pt.ValueSecond = 1;
                }
                // Stored as total seconds, e.g. 2 minutes 30 seconds gives 2*60+30 = 150.
                pa.Value = (uint)(pt.ValueMinute * 60 + pt.ValueSecond);              
            }
            else if (pt.PropertyType == PropertyType.PercentType)
            {
                if (pa.Name == "LNG_PARAM_TIMER_OFFSETTIME")
                {
                    // The timer offset is signed on screen but stored as a magnitude plus a flag.
                    // A scroll value of -15 gives OffsetPositive 1 and Value 15, and +15 gives
                    // OffsetPositive 0 and Value 15. This path needs selectTimerTime to be set.
                    if ((int)pt.ScrollValue < 0)
                    {
                        selectTimerTime.OffsetPositive = 1;
                    }
                    else
                    {
                        selectTimerTime.OffsetPositive = 0;
                    }
                    pa.Value = (uint)Math.Abs((int)pt.ScrollValue);
                }
                else if (pa.Name == "LNG_PARAM_REFLECTION_FACTOR")
                {
                    // Five fixed factors map to codes: 1 to 0, 0.5 to 1, 0.35 to 2, 0.25 to 3 and
                    // 0.2 to 4. Any other factor is stored as 100 plus the factor times 100, e.g.
                    // 0.4 gives 140. The comparisons are exact, so the slider must produce exactly
                    // these values to get the short codes.
                    if (pt.ScrollValue == 1)
                    {
                        pa.Value = 0;
                    }
                    else if (pt.ScrollValue == 0.500)
                    {
                        pa.Value = 1;
                    }
                    else if (pt.ScrollValue == 0.350)
                    {
                        pa.Value = 2;
                    }
                    else if (pt.ScrollValue == 0.250)
                    {
                        pa.Value = 3;
                    }
                    else if (pt.ScrollValue == 0.200)
                    {
                        pa.Value = 4;
                    }
                    else
                    {
                        pa.Value = (uint)(100 + pt.ScrollValue * 100);
                    }
                }
                else if (pa.Name == "LNG_PARAM_REFLECTION_FACTOR_1105")
                {
                    // This variant stores the factor as a plain percentage truncated toward zero,
                    // e.g. 0.5 becomes 50.
                    pa.Value = (uint)(pt.ScrollValue * 100);
                }
                else if (pa.Name.Contains("LNG_PARAM_INSTANCE_DOUBLE_TIME"))
                {
                    // The double-time value is accepted only when it is 0 or at least 10. Values
                    // from 1 to 9 leave both the stored value and the shown text unchanged.
                    if (pt.ScrollValue == 0 || pt.ScrollValue >= 10)
                    {
                        pt.ValueString = pa.ValueToString((int)pt.ScrollValue);
                        pa.Value = (uint)pt.ScrollValue;
                    }
                }
                else if (pa.Name.Contains("LNG_PARAM_INSTANCE_0ALARM_HYSTERSIS") || pa.Name.Contains("LNG_PARAM_INSTANCE_1ALARM_HYSTERSIS") || pa.Name.Contains("LNG_PARAM_INSTANCE_2ALARM_HYSTERSIS") || pa.Name.Contains("LNG_PARAM_INSTANCE_3ALARM_HYSTERSIS"))
                {
                    // This branch must stay ahead of the plain alarm branch below, because every
                    // hysteresis name also contains the text that branch tests for. The text is
                    // formatted from the raw slider value, and the stored value is then replaced
                    // by the packed form.
                    pt.ValueString = pa.ValueToString((int)pt.ScrollValue);
                    pa.Value = (uint)pt.ScrollValue;

                    int alarmNum = 0;
                    // The first digit in the name is the alarm number, e.g.
                    // LNG_PARAM_INSTANCE_2ALARM_HYSTERSIS gives 2. It stays 0 when the name has no
                    // digit.
                    Match matchNum = Regex.Match(pa.Name, @"\d");
                    if (matchNum.Success)
                    {
                        alarmNum = int.Parse(matchNum.Value);
                    }

                    int val = (int)pt.ScrollValue;
                    // ExpandHysSize repeats the value over 22 bits and puts the alarm number from
                    // bit 22 upward.
                    pa.Value = (uint)ExpandHysSize(alarmNum, normalFontSize, val);

                }
                else if (pa.Name.Contains("LNG_PARAM_INSTANCE_0ALARM") || pa.Name.Contains("LNG_PARAM_INSTANCE_1ALARM") || pa.Name.Contains("LNG_PARAM_INSTANCE_2ALARM") || pa.Name.Contains("LNG_PARAM_INSTANCE_3ALARM"))
                {
                    // The last character of the name selects the alarm kind and must be a digit,
                    // otherwise int.Parse throws. Kinds other than 7, 8 and 9 only update the
                    // shown text and leave the stored value as it was.
                    int alarmType = int.Parse(pa.Name.Last().ToString());
                    pt.ValueString = pa.ValueToString((int)pt.ScrollValue);
                    int val = (int)pt.ScrollValue;
                    if (alarmType == 7)
                    {
                        // Kind 7 first maps the slider value to a raw reading, e.g. 5 gives
                        // 5*10+2047 = 2097, then repeats it every normalFontSize bits.
                        int resolution = val * 10 + 2047;
                        pa.Value = (uint)ExpandSize(normalFontSize, resolution);
                    }
                    else if (alarmType == 8)
                    {
                        pa.Value = (uint)ExpandSize(7, val);//motion alarm lux level resolution 7
                    }
                    else if (alarmType == 9)
                    {
                        pa.Value = (uint)ExpandSize(9, val);//acoustics alarm dB level resolution 9
                    }

                }
                else
                {
                    // Only values whose multiplier text contains "x " get refreshed display text;
                    // every other value goes straight to the parameter.
                    if (pa.MultipleString.Contains("x "))
                    {
                        pt.ValueString = pa.ValueToString((int)pt.ScrollValue);
                    }

                    pa.Value = (uint)pt.ScrollValue;
                }

                //Motion report_time 备份
                if (pt.Name == "LNG_PARAM_MOTION_REPORT_TIME")
                {
                    // A change to the motion report time is mirrored into the first motion
                    // instance's report-time property. The copy then shows the same value and
                    // receives the same default and unwritten highlighting.
                    Property p = PropertyCollection.FirstOrDefault(d => d.SectionName == "LNG_PARAM_MOTION_PARAMETERS0" && d.Name == "LNG_PARAM_INSTANCE_REPORT_TIME0");
                    if (p != null)
                    {
                        p.ScrollValue = pa.Value;
                        if (IsParaChangeChecked)
                        {
                            if (!(pa.Value == pa.DefaultValue))
                            {
                                p.DisplayProperty.BackGroundColor = Brushes.LightYellow;
                            }
                        }

                        if (ParaNotWrittenChecked)
                        {
                            // The backup lookup uses the indexer, so the key must exist in
                            // ParasBackUp.
                            if (pa.Value != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].Value)
                            {
                                p.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
                            }
                        }
                    }
                }
            }
            else if (pt.PropertyType == PropertyType.SwitchPctType)
            {
                // A ticked scene level marks the parameter's scene as active and stores the level.
                if (pt.SceneChecked)
                {
                    pa.SceneActive = 1;
                    // Ticked at 101 (not active) the level becomes the full level, as dropping a
                    // light into the scene gives.
                    if (pt.ScrollValue > 100) pt.ScrollValue = 100;
                    pa.Value = Convert.ToUInt32(pt.ScrollValue);
                }
                else
                {
                    pa.SceneActive = 0;
                    // 对于Sba，不需要改变下面的逻辑，因为 Device_Scene_item 的Value还是原来的值，是否是处于captured模式不需要改变
                    if (!(selectDaliDeviceItem.IsSba))
                    {
                        // For non-SBA devices, 101 is stored as the inactive level; the scene
                        // summary below treats both 101 and 255 as inactive.
                        pa.Value = 101;
                    }
                    
                    // On colour-control devices with bit 1 of feature set, unticking the power-on
                    // or system-failure level also clears its colour temperature.
                    if (selectDaliDeviceItem.IsColorControl && (selectDaliDeviceItem.feature & 0b00000010) != 0)
                    {
                        if (pa.Name == "LNG_PARAM_POWERON_LEVEL" || pa.Name == "LNG_PARAM_SYSFAIL_LEVEL")
                        {
                            pt.TcValue = null;
                            pa.TcValue = null;
                        }
                    }  
                }

                // When the colour choice is 0 on a level other than power-on or system failure, no
                // temperature is stored. Otherwise the temperature is clamped between the physical
                // warm and white limits.
                if (selectDaliDeviceItem.IsColorControl && (selectDaliDeviceItem.feature & 0b00000010) != 0)
                {
                    if (pa.Name != "LNG_PARAM_POWERON_LEVEL" && pa.Name != "LNG_PARAM_SYSFAIL_LEVEL" && pt.ColorComboboxValue == 0)
                    {
                        pt.TcValue = null;
                        pa.TcValue = null;
                    }
                    else
                    {
                        // These fallback limits apply when the physical colour properties are not
                        // on the page. With neither present, a TcValue of 7000 becomes 6535 and
                        // 2000 becomes 2700.
                        int maxtc = 6535;
                        int mintc = 2700;
                        var tempWhiteColor = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_PHYSICAL_WHITE_COLOR");
                        if (tempWhiteColor != null)
                            maxtc = (int)tempWhiteColor.ScrollValue;
                        var tempWarmWhiteColor = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_PHYSICAL_WARM_COLOR");
                        if (tempWarmWhiteColor != null)
                            mintc = (int)tempWarmWhiteColor.ScrollValue;
                            
                        // 色温控制逻辑
                        if (pt.TcValue == null)
                        {
                            pt.TcValue = null;
                        }
                        else if (pt.TcValue > maxtc)
                            pt.TcValue = maxtc;
                        else if (pt.TcValue < mintc)
                            pt.TcValue = mintc;

                        // A power-on or system-failure level left at 101 gets a fixed temperature
                        // of 4000, replacing the clamped value on both sides.
                        if ((pa.Name == "LNG_PARAM_POWERON_LEVEL" || pa.Name == "LNG_PARAM_SYSFAIL_LEVEL") && (pa.Value == 101))
                        {
                            pa.TcValue = 4000;
                            pt.TcValue = 4000;
                        }
                        else
                        {
                            pa.TcValue = pt.TcValue;
                        }
                    }
                }else if (selectDaliDeviceItem.IsColorControl && (selectDaliDeviceItem.feature & 0b11100000) != 0)
                {
                    // This branch is reached only when bit 1 of feature is clear and at least one
                    // of bits 5 to 7 is set. Colours are packed as the bytes R, G, B and 0, read
                    // as an Int32 by BitConverter, so red lands in the lowest byte on a
                    // little-endian machine.
                    if (pa.Name != "LNG_PARAM_POWERON_LEVEL" && pa.Name != "LNG_PARAM_SYSFAIL_LEVEL" && pt.ColorComboboxValue == 0)
                    {
                        //对于RGB， 如果选择Set Dimming value 应该是0xfefefe
                        byte[] RGB = new byte[4] { 0xfe, 0xfe, 0xfe, 0x00 };
                        selectDaliDeviceItem.Paras[pt.SectionName + pt.Name].RgbValue = BitConverter.ToInt32(RGB, 0);
                        // Bits 5 to 7 read as a number above 3 mean a white channel is stored too,
                        // e.g. feature 0b10000000 gives 4.
                        if (((selectDaliDeviceItem.feature & 0b11100000) >> 5) > 3)
                        {
                            selectDaliDeviceItem.Paras[pt.SectionName + pt.Name].WValue= 254;
                        }
                    }
                    else
                    {
                        // Channel values of 255 are lowered to 254, so (255, 128, 0) is stored as
                        // the bytes 254, 128, 0 and 0.
                        byte pt_r = pt.RgbValue.R == 255 ? (byte)254 : pt.RgbValue.R;
                        byte pt_g = pt.RgbValue.G == 255 ? (byte)254 : pt.RgbValue.G;
                        byte pt_b = pt.RgbValue.B == 255 ? (byte)254 : pt.RgbValue.B;
                        byte[] RGB = new byte[4] { pt_r, pt_g, pt_b, 0x00 };
                        selectDaliDeviceItem.Paras[pt.SectionName + pt.Name].RgbValue = BitConverter.ToInt32(RGB, 0);
                        if (((selectDaliDeviceItem.feature & 0b11100000) >> 5) > 3)
                        {
                            selectDaliDeviceItem.Paras[pt.SectionName + pt.Name].WValue = pt.WValue;
                        }
                    }
                }
                else if (selectDaliDeviceItem.IsSba)
                {
                    // SBA scene levels keep their blind and slat values alongside the level.
                    pa.BlindValue = Convert.ToInt32(pt.ScrollValue);
                    pa.SlatValue = pt.SlatValue;
                }

                // Scene levels also update the device's scene list, indexed by all digits in the
                // name, e.g. LNG_PARAM_SCENE_12 gives scene 12. GenerateSceneStr then rebuilds the
                // scene summary.
                if (pa.Name.Contains("LNG_PARAM_SCENE_") && pa.UiType == "SWITCH_PCT")
                {
                    int sceneNo = int.Parse(Regex.Replace(pa.Name, "[^0-9]+", ""));
                    

                    //sba的逻辑和switch_type差不多 而且switch_type的逻辑taskview并没有逻辑支撑可能会出错
                    if (selectDaliDeviceItem.IsSba)
                    {
                        // The section's digits pick the channel counted from 1, so a section
                        // numbered 1 addresses ItemMultiChannelDevice[0].
                        var sectionNo = int.Parse(Regex.Replace(pa.SectionName, "[^0-9]+", ""));
                        selectDaliDeviceItem.ItemMultiChannelDevice[sectionNo - 1].SceneItems[sceneNo].IsActive = pa.SceneActive == 1;
                        selectDaliDeviceItem.ItemMultiChannelDevice[sectionNo - 1].SceneItems[sceneNo].SceneSlatValue = pa.SlatValue;
                        selectDaliDeviceItem.ItemMultiChannelDevice[sectionNo - 1].SceneItems[sceneNo].SceneBlindValue = Convert.ToInt32(pa.Value);
                    }
                    else
                    {
                        // A scene is active unless its level is 101 or 255. A temperature of 15 or
                        // null means no temperature, and the scene then shows 6535.
                        selectDaliDeviceItem.SceneItems[sceneNo].IsActive = (pa.Value != 101 && pa.Value != 255);
                        selectDaliDeviceItem.SceneItems[sceneNo].SceneValue = Convert.ToInt32(pa.Value);
                        selectDaliDeviceItem.SceneItems[sceneNo].IsTcEnabled = (pa.TcValue != 15 && pa.TcValue != null);
                        selectDaliDeviceItem.SceneItems[sceneNo].SceneTcValue = pa.TcValue != null && pa.TcValue != 15 ? (int)pa.TcValue : 6535;
                        // The parameter's packed colour is rebuilt from the property using the
                        // same 255-to-254 rule before the scene item takes its colour and white
                        // values.
                        byte pt_r = pt.RgbValue.R == 255 ? (byte)254 : pt.RgbValue.R;
                        byte pt_g = pt.RgbValue.G == 255 ? (byte)254 : pt.RgbValue.G;
                        byte pt_b = pt.RgbValue.B == 255 ? (byte)254 : pt.RgbValue.B;
                        byte[] RGB = new byte[4] { pt_r, pt_g, pt_b, 0x00 };
                        pa.RgbValue = BitConverter.ToInt32(RGB, 0);
                        selectDaliDeviceItem.SceneItems[sceneNo].SceneRgbValue = pt.RgbValue;
                        selectDaliDeviceItem.SceneItems[sceneNo].SceneWValue = pa.WValue;
                    }

                    GenerateSceneStr(selectDaliDeviceItem);
                }
            }
            else if (pt.PropertyType == PropertyType.TimeType)
            {
                // Times are stored as minutes after midnight, e.g. 07:45 gives 7*60+45 = 465.
                pa.Value = (uint)(Convert.ToInt16(((DateTime)pt.Value).ToString("HH")) * 60 + Convert.ToInt16(((DateTime)pt.Value).ToString("mm")));
                if (pt.Name == "LNG_PARAM_TIMER_STARTTIME")
                {
                    // If the new start is later than the end, both the end property and the
                    // timer's end parameter are moved to the start time.
                    DateTime dtStarttime = (DateTime)pt.Value;
                    Property enTime = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_TIMER_ENDTIME");
                    if (enTime != null)
                    {
                        DateTime dtEndtime;
                        if (DateTime.TryParse(Convert.ToString(enTime.Value), out dtEndtime))
                        {
                            if (dtStarttime > dtEndtime)
                            {
                                enTime.Value = dtStarttime;
                                // The end-time key is the common-parameters section followed by
                                // the end-time name and must exist in the timer's Paras.
                                selectTimerTime.Paras["LNG_PARAM_COMMON_PARAMETERSLNG_PARAM_TIMER_ENDTIME"].Value = (uint)(Convert.ToInt16(dtStarttime.ToString("HH")) * 60 + Convert.ToInt16(dtStarttime.ToString("mm")));
                            }
                        }
                    }
                }
                else if (pt.Name == "LNG_PARAM_TIMER_ENDTIME")
                {
                    // An end earlier than the start is replaced by the start on the property
                    // itself.
                    DateTime dtEndtime = (DateTime)pt.Value;
                    Property stTime = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_TIMER_STARTTIME");
                    if (stTime != null)
                    {
                        DateTime dtStarttime;
                        if (DateTime.TryParse(Convert.ToString(stTime.Value), out dtStarttime))
                        {
                            if (dtEndtime < dtStarttime)
                            {
                                dtEndtime = dtStarttime;
                                pt.Value = dtEndtime;
                            }
                        }
                    }
                }
            }
            else if (pt.PropertyType == PropertyType.BooleanType)
            {
                bool boolvalue = (bool)pt.Value;
                // A timer's choices (the weekdays) take the bit-per-checkbox path, its Active switch
                // is set whole.
                if (pa.Name.Contains("LNG_PARAM_INSTANCE_FILTER") || pa.Name.Contains("LNG_PARAM_INSTANCE_GROUP") || (pa.Name.Contains("LNG_PARAM_GROUP") && selectDaliDeviceItem.IsSba) || (selectTimerTime != null && pa.RadioValue.Count > 0))
                {
                    // Each choice owns the bit given by its Id. Ticking sets that bit and
                    // unticking clears it, so with Id 3 a value of 0b0001 becomes 0b1001 when
                    // ticked.
                    for (int k = 0; k < pa.RadioValue.Count; ++k)
                    {
                        // The check box shows the choice's text, the choice holds its language key.
                        if (LanguageSwitch.XmlLangDictionary.Get(pa.RadioValue[k].Name, pa.RadioValue[k].Name) == pt.DisplayProperty.DisplayName)
                        {
                            if (boolvalue)
                            {
                                pa.Value |= (uint)(1 << pa.RadioValue[k].Id);
                            }
                            else
                            {
                                pa.Value &= ~((uint)(1 << pa.RadioValue[k].Id));
                            }
                            // Only the first choice whose text matches is changed.
                            break;
                        }
                    }
                }
                else
                {
                    // Every other checkbox stores 1 for ticked and 0 for unticked.
                    pa.Value = (uint)(boolvalue ? 1 : 0);
                }
                
                // Any group checkbox change rebuilds the device's group summary.
                if (pa.Name.Contains("LNG_PARAM_GROUP"))
                {
                    GenerateGroupStr(selectDaliDeviceItem);
                }

                // 在程序中保存之后再退出的时候会存在写入值改变的情况
                pa.writeCmd = pa.GetWriteCommand();

            }
            else if(pt.PropertyType == PropertyType.MultiChoiceType)
            {
                // Multiple-choice items store 1 or 0 in the same way as a plain checkbox.
                bool boolvalue = (bool)pt.Value;
                pa.Value = (uint)(boolvalue ? 1 : 0);
            }
            else if (pt.PropertyType == PropertyType.ComboValueType)
            {
                // Combo items carry blind and slat values besides the chosen value.
                pa.Value = Convert.ToUInt32(pt.Value);
                pa.BlindValue = Convert.ToInt32(pt.BlindValue);
                pa.SlatValue = Convert.ToInt32(pt.SlatValue);
            }else if (pt.PropertyType == PropertyType.ColorType)
            {
                // Colour items use the same 255-to-254 rule and byte packing as scene colours, and
                // also store the white value.
                byte pt_r = pt.RgbValue.R == 255 ? (byte)254 : pt.RgbValue.R;
                byte pt_g = pt.RgbValue.G == 255 ? (byte)254 : pt.RgbValue.G;
                byte pt_b = pt.RgbValue.B == 255 ? (byte)254 : pt.RgbValue.B;

                byte[] RGB = new byte[4] { pt_r, pt_g, pt_b, 0x00 };
                pa.RgbValue = BitConverter.ToInt32(RGB, 0);
                pa.WValue = Convert.ToInt32(pt.WValue);
                
            }

            // Highlighting, write-back and availability apply only to device parameters; timer
            // edits go straight to the timer field refresh.
            if (selectDaliDeviceItem != null)
            {
                if (IsParaChangeChecked)
                {
                    // 为 SBA 的Scene的SwitchPct 特殊处理，获取SceneValue的值
                    if (selectDaliDeviceItem.IsSba && pa.Name.Contains("LNG_PARAM_SCENE_"))
                    {
                        // SBA scenes are highlighted by whether the scene is active, not by
                        // comparing the value with its default.
                        pt.DisplayProperty.BackGroundColor = pa.SceneActive==0 ? Brushes.White : Brushes.LightYellow;
                    }
                    else
                    {
                        // The background is white when the value equals its default and light
                        // yellow otherwise.
                        if (pa.Value == pa.DefaultValue)
                        {
                            pt.DisplayProperty.BackGroundColor = Brushes.White;
                        }
                        else
                        {
                            // 为 SBA 的Group checkbox 特殊处理，单独获取 bit 位
                            pt.DisplayProperty.BackGroundColor = Brushes.LightYellow;
                            if (selectDaliDeviceItem.IsSba)
                            {
                                if (pa.Name.Contains("LNG_PARAM_GROUP"))
                                {
                                    // For SBA group checkboxes the whole packed value is compared
                                    // with the default, so the highlight is recomputed from this
                                    // box's own bit. The bit number comes from the digits in its
                                    // display name, so "Group 5" tests bit 5.
                                    int bitNum = int.Parse(Regex.Replace(pt.DisplayProperty.DisplayName, "[^0-9]+", ""));
                                    if ((pa.Value & (1 << bitNum)) != 0)
                                    {
                                        pt.DisplayProperty.BackGroundColor = Brushes.LightYellow;
                                    }
                                    else
                                    {
                                        pt.DisplayProperty.BackGroundColor = Brushes.White;
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // With change highlighting off, every edited row is reset to white.
                    pt.DisplayProperty.BackGroundColor = Brushes.White;
                }
                // SaddleBrown text marks a value that differs from its ParasBackUp copy, and
                // DarkBlue one that matches. Colour-control devices compare level, temperature,
                // RGB and white together, so reverting only the level still shows a pending colour
                // change.
                if (ParaNotWrittenChecked)
                {

                    //for RD16-A0207-5370: DT8 background tone is not right, 点击Reset，参数的状态栏没有从蓝色变为深黄色
                    if (selectDaliDeviceItem.IsColorControl)
                    {
                        if (pa.Value != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].Value ||
                            pa.TcValue != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].TcValue ||
                            pa.RgbValue != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].RgbValue ||
                            pa.WValue != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].WValue)
                        {
                            pt.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
                        }
                        else
                        {
                            pt.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                        }
                    }
                    else if (selectDaliDeviceItem.IsSba)
                    {
                        if (pa.Name.Contains("LNG_PARAM_GROUP"))
                        {
                            // As with the background, SBA group boxes compare only their own bit
                            // with the backup.
                            int bitNum = int.Parse(Regex.Replace(pt.DisplayProperty.DisplayName, "[^0-9]+", ""));
                            if ((pa.Value & (1 << bitNum)) != (selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].Value & (1 << bitNum)))
                            {
                                pt.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
                            }
                            else
                            {
                                pt.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                            }
                        }
                        else
                        {
                            // Other SBA parameters compare level, scene activity, slat and blind
                            // with the backup.
                            if (pa.Value != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].Value || pa.SceneActive != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].SceneActive || pa.SlatValue != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].SlatValue || pa.BlindValue != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].BlindValue)
                            {
                                pt.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
                            }
                            else
                            {
                                pt.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                            }
                        }
                    }else if(pa.UiType == "COLOR" && (pa.RgbValue != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].RgbValue || pa.WValue != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].WValue))
                    {
                        pt.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
                    }else if(pa.Value != selectDaliDeviceItem.ParasBackUp[pt.SectionName + pt.Name].Value)
                    {
                        // Any remaining parameter type compares only its value with the backup;
                        // COLOR parameters were already checked on RGB and white just above.
                        pt.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
                    }
                    else
                    {
                        pt.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                    }
                    
                }
                else
                {
                    // With unwritten highlighting off, the row is shown in DarkBlue.
                    pt.DisplayProperty.ForeGroundColor = Brushes.DarkBlue;
                }
                // setWriteData runs after every conversion above, so it receives the final value.
                // ResetAvailable then refreshes which fields are enabled for this device.
                setWriteData(pa);
                ResetAvailable(selectDaliDeviceItem, pa);
            }
                
            // Runs after device edits too and returns at once when no timer is selected.
            ResetTimerAvailable();
        }

        /// <summary>
        /// Fills a 24-bit field by repeating val every resolution bits from the top down, then puts
        /// val's top bits in the leftover low bits. For resolution 7 and val 5 there are 3 blocks
        /// at shifts 17, 10 and 3, and the 3 leftover bits get 5&gt;&gt;4 = 0, for a total of
        /// 655360+5120+40 = 660520. val must fit in resolution bits, and resolution must not be 0.
        /// </summary>
        private int ExpandSize(int resolution, int val)
        {
            var totalSize = 24;
            int blockNum = totalSize / resolution;
            int left = totalSize % resolution;
            int r = 0;
            for (int i = 0; i < blockNum; i++)
            {
                r += (val << (totalSize - resolution * (i + 1)));
            }
            return r + (val >> (resolution - left));
        }

        /// <summary>
        /// Repeats val over 22 bits in the same way as ExpandSize and adds the alarm number shifted
        /// to bit 22. For resolution 7, val 3 and alarm 2: shifts 15, 8 and 1 give 98304+768+6 =
        /// 99078, and adding 2&lt;&lt;22 = 8388608 gives 8487686.
        /// </summary>
        private int ExpandHysSize(int alarmNum, int resolution, int val)
        {
            var totalSize = 22;
            int blockNum = totalSize / resolution;
            int left = totalSize % resolution;
            int r = 0;
            for (int i = 0; i < blockNum; i++)
            {
                r += (val << (totalSize - resolution * (i + 1)));
            }
            return r + (val >> (resolution - left)) + (alarmNum << 22);
        }

        private void ResetAvailable(DaliDevice device, Parameter parameter)
        {
            // The routine is chosen by device type, and type 500 takes its type from the
            // DeviceList entry at the device's id.
            if (device == null) return;
            int device_type = device.device_type;
            if (device.device_type == 500)
            {
                device_type = DeviceList[device.id].device_type;
            }
            // Tests run in this order, so a type found in more than one set takes the first
            // routine that matches. IsSba and IsLight are consulted only for types not matched by
            // number.
            if (ClassConstant.DaliMs.Contains(device_type) || ClassConstant.DaliMs2Lux.Contains(device_type) || ClassConstant.DaliMs4Pir.Contains(device_type) || ClassConstant.NewDevTypeCompile.Contains(device_type))
            {
                ParameterAvailable101(device, parameter);
            }
            else if (device_type == 19) //DALI-2 Push Button
            {
                ParameterAvailable19(device, parameter);
            }
            else if (device_type == 102 || device_type == 24) //Input device / BCS
            {
                Parameter102Available(device, parameter);
            }
            else if (device_type == 132 || device_type == 133 || device_type == 134 || device_type == 135 || device_type == 136) //3xGroup/Broadcast_Switch/Motion&Sun/Motion&Sun-S/PHD
            {
                Parameter132Available(device, parameter);
            }
            else if (device.IsSba)  //SBA Device
            {
                ParameterAvailable25(device, parameter);
            }
            else if (device.IsLight) // LED control gear
            {
                ParameterAvailableLight(device, parameter);
            }
        }

        /// <summary>
        /// 重置CycleTimer参数
        /// </summary>
        private void ResetTimerAvailable()
        {
            // Timer field availability matters only while a timer is selected.
            if (selectTimerTime == null) return;

            Property datetype = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_TIMER_DATETYPE");
            if (datetype != null)
            {
                // The (int) unboxing requires Value to hold an int. Every property named as a
                // weekday is updated, not just the first, and each is enabled only when the date
                // type is 0.
                int datetypeValue = (int)datetype.Value;
                for (int i = 0; i < PropertyCollection.Count; i++)
                {
                    if (PropertyCollection[i].Name == "LNG_PARAM_TIMER_WEEKDAY")
                    {
                        PropertyCollection[i].BooleanProperty.ParaEnabled = datetypeValue == 0;
                    }
                }
            }
            Property timetype = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_TIMER_TIMETYPE");
            if (timetype != null)
            {
                // Start and end times are enabled only for time type 0 and the offset only for
                // types 1 and 2, so any other type disables all three. The (int) unboxing requires
                // Value to hold an int.
                int timetypeValue = (int)timetype.Value;
                Property startime = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_TIMER_STARTTIME");
                Property endtime = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_TIMER_ENDTIME");
                Property offsettime = PropertyCollection.FirstOrDefault(d => d.Name == "LNG_PARAM_TIMER_OFFSETTIME");

                if (startime != null)
                {
                    startime.TimeProperty.ParaEnabled = timetypeValue == 0;
                }
                if (endtime != null)
                {
                    endtime.TimeProperty.ParaEnabled = timetypeValue == 0;
                }
                if (offsettime != null)
                {
                    offsettime.PercentProperty.ParaEnabled = (timetypeValue == 1 || timetypeValue == 2);
                }

            }
        }
    }
}

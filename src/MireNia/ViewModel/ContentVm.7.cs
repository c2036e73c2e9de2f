/*
 * Sets which parameter editors in the view are enabled, visible and highlighted for a DALI device,
 * each time a parameter becomes available. It copies one motion report time into another and
 * colours that field when it differs from its default or from the backup copy. It then reads a few
 * controlling values (channel 1, master operating mode, output type, target group, too-bright),
 * each with a fallback if its property is missing, and uses them to switch editors on or off.
 * Last, it decodes each instance's filter bit mask on the device to switch that instance's alarm
 * and value-reporting fields on or off.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using PropertyTools.Wpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace MireNia.ViewModel
{
	public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
	{
		public void ParameterAvailable101(DaliDevice device, Parameter param)
		{
			// A null device ends the method at once, leaving every property unchanged.
			bool flag = device == null;
			if (!flag)
			{
				// Looked up by name only, so the first property with this name in any section is
				// used.
				Property property = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_MOTION_REPORT_TIME");
				Property property2 = this.PropertyCollection.FirstOrDefault((Property d) => d.SectionName == "LNG_PARAM_MOTION_PARAMETERS0" && d.Name == "LNG_PARAM_INSTANCE_REPORT_TIME0");
				bool flag2 = property2 != null && property != null;
				if (flag2)
				{
					// The instance 0 report time is copied into the general motion report time
					// before any colouring, so the two show the same scroll position.
					property.ScrollValue = property2.ScrollValue;
					// Device parameters are keyed by section name followed by property name, so
					// the same concatenation is built for every lookup into Paras and ParasBackUp.
					bool flag3 = this.IsParaChangeChecked && device.Paras[property2.SectionName + property2.Name].Value != device.Paras[property2.SectionName + property2.Name].DefaultValue;
					if (flag3)
					{
						property2.DisplayProperty.BackGroundColor = Brushes.LightYellow;
					}
					// Compares the current value with the backup copy held on the device, so the
					// brown text marks a value that differs from that copy.
					bool flag4 = this.ParaNotWrittenChecked && device.Paras[property2.SectionName + property2.Name].Value != device.ParasBackUp[property2.SectionName + property2.Name].Value;
					if (flag4)
					{
						property2.DisplayProperty.ForeGroundColor = Brushes.SaddleBrown;
					}
				}
				Property propertyCh1 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_ENABLE_CH1");
				Property property3 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_MASTER_OPERATING_MODE");
				Property property4 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_OUTPUT_TYPE");
				Property property5 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_TARGET_GROUP");
				Property property6 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_TOO_BRIGHT");
				// Fallbacks used when a controlling property is missing: output type, operating
				// mode and target group default to 0, and too-bright defaults to 1.
				int num = 0;
				int num2 = 0;
				int num3 = 0;
				bool flag5 = false;
				int num4 = 1;
				if (propertyCh1 != null)
				{
					// A channel 1 value of 3 disables almost every setting below.
					flag5 = ((int)propertyCh1.Value == 3);
				}
				if (property4 != null)
				{
					num = (int)property4.Value;
				}
				if (property3 != null)
				{
					num2 = (int)property3.Value;
				}
				if (property5 != null)
				{
					num3 = (int)property5.Value;
				}
				if (property6 != null)
				{
					num4 = (int)property6.Value;
				}
				// When the master operating mode is 2, too-bright is set to 1 on the property and
				// in num4, so the delay-off time check further down sees 1.
				bool flag6 = num2 == 2;
				if (flag6)
				{
					property6.Value = 1;
					num4 = 1;
				}
				if (property3 != null)
				{
					property3.DecimalDictionaryProperty.ParaEnabled = !flag5;
				}
				if (property4 != null)
				{
					property4.DecimalDictionaryProperty.ParaEnabled = !flag5;
				}
				Property property7 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_SWITH-ON_LEVEL");
				if (property7 != null)
				{
					// Many editors below use this same test: enabled only while channel 1 is not 3
					// and the operating mode is 0 or 1.
					property7.DecimalDictionaryProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1));
				}
				Property property8 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_BURN-IN_TIME");
				if (property8 != null)
				{
					property8.PercentProperty.ParaEnabled = !flag5;
				}
				Property property9 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_FOLLOW-UP_TIME");
				if (property9 != null)
				{
					property9.TimeSecondsProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1));
				}
				Property property10 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_SET_VALUE_BRIGHTNESS");
				bool flag7 = property10 != null;
				if (flag7)
				{
					property10.PercentProperty.ParaEnabled = !flag5;
					Property property11 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_SET_VALUE_BRIGHTNESS2");
					bool flag8 = property11 != null;
					if (flag8)
					{
						property11.PercentProperty.ParaEnabled = !flag5;
					}
					Property property12 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_SET_VALUE_BRIGHTNESS3");
					bool flag9 = property12 != null;
					if (flag9)
					{
						property12.PercentProperty.ParaEnabled = !flag5;
					}
					Property property13 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_SET_VALUE_BRIGHTNESS4");
					bool flag10 = property13 != null;
					if (flag10)
					{
						property13.PercentProperty.ParaEnabled = !flag5;
					}
				}
				Property property14 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_REGULATE_SPEED");
				if (property14 != null)
				{
					// Regulate speed depends on output type 0, while switch-off further down
					// depends on output type 1, so only one of the two is enabled at a time.
					property14.DecimalDictionaryProperty.ParaEnabled = (num == 0 && !flag5);
				}
				Property property15 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_ORIENTATION_LIGHT");
				if (property15 != null)
				{
					property15.DecimalDictionaryProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1));
				}
				Property property16 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_ORIENTATION_LIGHT_LEVEL");
				bool flag11 = property15 != null;
				if (flag11)
				{
					bool flag12 = property16 != null;
					if (flag12)
					{
						// The orientation light level is enabled for any orientation light value
						// above 0, but the orientation time below only for the value 2. For
						// example, value 1 enables the level and disables the time.
						property16.PercentProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1) && (int)property15.Value > 0);
					}
				}
				Property property17 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_ORIENTATION_LIGHT_TIME");
				bool flag13 = property15 != null;
				if (flag13)
				{
					bool flag14 = property17 != null;
					if (flag14)
					{
						property17.TimeSecondsProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1) && (int)property15.Value == 2);
					}
				}
				Property property18 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_POWER_OF_BEHAVOR");
				if (property18 != null)
				{
					property18.DecimalDictionaryProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1));
				}
				Property property19 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_LEVEL_TRANSMIT_WHEN_LOCKING");
				if (property19 != null)
				{
					property19.DecimalDictionaryProperty.ParaEnabled = !flag5;
				}
				Property property20 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_LEVEL_TRANSMIT_WHEN_UNLOCKING");
				if (property20 != null)
				{
					property20.DecimalDictionaryProperty.ParaEnabled = !flag5;
				}
				Property property21 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_REGULATE_LAG_TIME");
				if (property21 != null)
				{
					property21.PercentProperty.ParaEnabled = !flag5;
				}
				Property property22 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_SWITCH_OFF");
				if (property22 != null)
				{
					property22.PercentProperty.ParaEnabled = (num == 1 && !flag5);
				}
				Property property23 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_DELAY_ON_TIME");
				if (property23 != null)
				{
					// The delay-on time depends only on operating mode 2, the opposite of the mode
					// 0 or 1 test used above.
					property23.TimeSecondsProperty.ParaEnabled = (num2 == 2 && !flag5);
				}
				Property property24 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_DELAY_OFF_TIME");
				if (property24 != null)
				{
					// num4 is the too-bright value, or 1 when that property is missing or the
					// operating mode is 2.
					property24.TimeSecondsProperty.ParaEnabled = (num4 == 1 && !flag5);
				}
				for (int i = 0; i < 16; i++)
				{
					// The lambda runs at once inside FirstOrDefault, so it reads the i of the
					// current pass.
					Property property25 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == string.Format("LNG_PARAM_MOTION_GROUP_{0}", i));
					bool flag15 = property25 != null;
					if (flag15)
					{
						// The motion group that equals the target group is disabled. For example,
						// target group 3 disables LNG_PARAM_MOTION_GROUP_3 and leaves groups 0 to
						// 2 and 4 to 15 enabled.
						property25.DecimalDictionaryProperty.ParaEnabled = (!flag5 && num3 != i);
					}
				}
				Property property26 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_MOTION_GROUP_BC");
				if (property26 != null)
				{
					// A target group of 16 disables the BC entry instead of a numbered group; the
					// channel 2 and 3 and board settings below also check for 16.
					property26.DecimalDictionaryProperty.ParaEnabled = (!flag5 && num3 != 16);
				}
				for (int i = 0; i < 16; i++)
				{
					Property property27 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == string.Format("LNG_PARAM_SCENE_{0}", i));
					bool flag16 = property27 != null;
					if (flag16)
					{
						property27.DecimalDictionaryProperty.ParaEnabled = !flag5;
					}
				}
				Property property28 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_TRANSIENT_TIME");
				if (property28 != null)
				{
					property28.DecimalDictionaryProperty.ParaEnabled = !flag5;
				}
				Property property29 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_CENTRAL_OFF");
				if (property29 != null)
				{
					property29.DecimalDictionaryProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1));
				}
				if (property6 != null)
				{
					property6.DecimalDictionaryProperty.ParaEnabled = (!flag5 && (num2 == 0 || num2 == 1));
				}
				Property property30 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_REGULATE_MIN");
				if (property30 != null)
				{
					property30.DecimalDictionaryProperty.ParaEnabled = !flag5;
				}
				Property property31 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_REGULATE_MAX");
				if (property31 != null)
				{
					property31.DecimalDictionaryProperty.ParaEnabled = !flag5;
				}
				// Visibility and enablement of the light weight editor change only when the
				// parameter passed in is the light weight itself. A value of 10 or less shows it,
				// and it stays enabled while the value does not exceed its Max.
				bool flag17 = param.Name == "LNG_PARAM_LIGHT_WEIGHT";
				if (flag17)
				{
					Property property32 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_LIGHT_WEIGHT");
					bool flag18 = property32 != null;
					if (flag18)
					{
						property32.IsShow = ((param.Value <= 10) ? Visibility.Visible : Visibility.Collapsed);
						property32.DecimalDictionaryProperty.ParaEnabled = (param.Value <= param.Max);
					}
				}
				// Matched with Contains, not equality, so the first property whose name includes
				// this text is used; the same holds for channel 3, board channel active and PB
				// control.
				Property property33 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains("LNG_PARAM_ENABLE_CH2"));
				if (property33 != null)
				{
					property33.BooleanProperty.ParaEnabled = (!flag5 && num == 0 && num2 != 2 && num3 != 16);
				}
				Property property34 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_OFFSET_CH2");
				if (property34 != null)
				{
					// The channel 2 offset needs the same conditions as its enable switch, and the
					// switch's own boolean value must also be true.
					property34.PercentProperty.ParaEnabled = (!flag5 && num == 0 && num2 != 2 && num3 != 16 && (bool)property33.Value);
				}
				Property property35 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains("LNG_PARAM_ENABLE_CH3"));
				if (property35 != null)
				{
					property35.BooleanProperty.ParaEnabled = (!flag5 && num == 0 && num2 != 2 && num3 != 16);
				}
				Property property36 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_OFFSET_CH3");
				if (property36 != null)
				{
					property36.PercentProperty.ParaEnabled = (!flag5 && num == 0 && num2 != 2 && num3 != 16 && (bool)property35.Value);
				}
				Property property37 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains("LNG_PARAM_BOARD_CHANNEL_ACTIVE"));
				if (property37 != null)
				{
					property37.BooleanProperty.ParaEnabled = (!flag5 && num3 != 16);
				}
				bool flag19 = false;
				// The board channel active value gates the board operation mode and board output
				// type editors; it stays false if that property is missing.
				if (property37 != null)
				{
					flag19 = (bool)property37.Value;
				}
				Property property38 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_BOARD_OPERATION_MODE");
				if (property38 != null)
				{
					property38.DecimalDictionaryProperty.ParaEnabled = (!flag5 && flag19 && num3 != 16);
				}
				Property property39 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name == "LNG_PARAM_BOARD_OUTPUT_TYPE");
				if (property39 != null)
				{
					property39.DecimalDictionaryProperty.ParaEnabled = (!flag5 && flag19 && num3 != 16);
				}
				Property property40 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains("LNG_PARAM_PB_CONTROL"));
				if (property40 != null)
				{
					property40.BooleanProperty.ParaEnabled = (!flag5 && num3 != 16);
				}
				// The multi-channel group is built only when all four switch properties were
				// found; it gets the target group value.
				bool flag20 = property33 != null && property35 != null && property37 != null && property40 != null;
				if (flag20)
				{
					this.GenerateMultiChannelGroup(num3, property33, property35, property37, property40);
				}
				// Each alarm report time property marks one instance whose filter bits decide
				// which of its fields are enabled.
				List<Property> list = (from d in this.PropertyCollection
				where d.Name.Contains("LNG_PARAM_INSTANCE_ALARM_REPORT_TIME")
				select d).ToList<Property>();
				for (int k = 0; k < list.Count; k++)
				{
					int item = 0;
					// The instance number is taken from the end of the name. For example, a name
					// ending in TIME12 has the digit 1 second to last, so the regex takes "12" and
					// gives 12. A name ending in TIME3 has the letter E second to last, so only
					// the last character is parsed and gives 3.
					bool flag21 = list[k].Name.Length > 1 && Regex.IsMatch(list[k].Name[list[k].Name.Length - 2].ToString(), "\\d");
					if (flag21)
					{
						string value = Regex.Match(list[k].Name, "\\d{2}$").Value;
						item = int.Parse(value);
					}
					else
					{
						item = int.Parse(list[k].Name.Last<char>().ToString());
					}
					// Finds the first device parameter key containing the filter name for this
					// instance. If there is none, this instance's fields are left unchanged.
					string text = device.Paras.Keys.FirstOrDefault((string d) => d.Contains(string.Format("LNG_PARAM_INSTANCE_FILTER{0}", item)));
					bool flag22 = text != null;
					if (flag22)
					{
						// Radio entries 2 to 5 of the filter parameter map to alarms 0 to 3
						// through i - 2, so each alarm has its own flag bit.
						for (int i = 2; i < 6; i++)
						{
							Property property41 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_{0}ALARM{1}", i - 2, item)));
							Property property42 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_{0}ALARM_TYPE{1}", i - 2, item)));
							Property property43 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_{0}ALARM_HYSTERSIS{1}", i - 2, item)));
							// The entry's Id, masked to 0–31, selects the bit to test in the
							// filter value. For example, Id 5 tests 1 << 5 = 32, so a filter value
							// of 33 enables that alarm and its type and hysteresis fields.
							bool flag23 = (device.Paras[text].Value & (1L << (int)(device.Paras[text].RadioValue[i].Id & 31U))) != 0L;
							if (flag23)
							{
								property41.PercentProperty.ParaEnabled = true;
								property42.DecimalDictionaryProperty.ParaEnabled = true;
								property43.PercentProperty.ParaEnabled = true;
							}
							else
							{
								property41.PercentProperty.ParaEnabled = false;
								property42.DecimalDictionaryProperty.ParaEnabled = false;
								property43.PercentProperty.ParaEnabled = false;
							}
						}
						Property property44 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_VALUE_REPORT_TIME{0}", item)));
						Property property45 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_VALUE_DEAD_TIME{0}", item)));
						Property property46 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_VALUE_HYSTERSIS{0}", item)));
						Property property47 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_VALUE_HYSTERSIS_MIN{0}", item)));
						Property property48 = this.PropertyCollection.FirstOrDefault((Property d) => d.Name.Contains(string.Format("LNG_PARAM_INSTANCE_ALARM_REPORT_TIME{0}", item)));
						// Bit 0 or bit 1 of the filter value enables the value report time, dead
						// time, hysteresis and minimum hysteresis. For example, a value of 1
						// enables them, and 0 disables all four.
						bool flag24 = (device.Paras[text].Value & 1U) != 0U || (device.Paras[text].Value & 2U) != 0U;
						if (flag24)
						{
							property44.PercentProperty.ParaEnabled = true;
							property45.PercentProperty.ParaEnabled = true;
							property46.PercentProperty.ParaEnabled = true;
							property47.PercentProperty.ParaEnabled = true;
						}
						else
						{
							property44.PercentProperty.ParaEnabled = false;
							property45.PercentProperty.ParaEnabled = false;
							property46.PercentProperty.ParaEnabled = false;
							property47.PercentProperty.ParaEnabled = false;
						}
						// Only bit 1 enables the alarm report time. For example, a filter value of
						// 1 leaves it disabled, while 2 or 3 enables it.
						bool flag25 = (device.Paras[text].Value & 2U) != 0U;
						if (flag25)
						{
							property48.PercentProperty.ParaEnabled = true;
						}
						else
						{
							property48.PercentProperty.ParaEnabled = false;
						}
					}
				}
			}
		}
	}
}

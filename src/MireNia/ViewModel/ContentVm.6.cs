/*
 * Updates the push-button parameter editor after a device parameter value becomes available, using
 * two variants: one for ParameterAvailable19 and one for DT102/IEC102 devices. Both methods first
 * read the section's control type from PropertyCollection, defaulting to 0 when it is absent. They
 * then show or hide the press parameters, enable or disable them, and mirror that state into the
 * device's IsAvailable flags. Next, the DAPC value, scene number and follow-up time editors are
 * enabled from the relevant press values. Last, each press parameter the control type relies on is
 * queued in _commandsToRead together with its ReadType.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MireNia.ViewModel;

namespace MireNia.ViewModel
{
    public partial class ContentVm : ViewModelBase, INotifyPropertyChanged
    {
        #region Methodes

        /// <summary>
        /// Do some visibility actions when push button parameter values become available.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="param"></param>
        public void ParameterAvailable19(DaliDevice device, Parameter param)
        {
            if (device == null) return;

            // Every lookup is scoped to the changed parameter's section, so other sections of the
            // same device are left alone. If the section has no control type entry,
            // controlTypeValue stays 0 and the short/long press layout is used.
            var controlType = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_CONTROL_TYPE");
            var controlTypeValue = 0;
            if (controlType != null)
                controlTypeValue = (int)controlType.Value;

            var onOffProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_SHORT_PRESS");
            if (onOffProperty != null)
            {
                onOffProperty.IsShow = controlTypeValue == 0 ? Visibility.Visible : Visibility.Collapsed;
                onOffProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 0;
                // device.Paras is indexed by the section name joined directly with the parameter
                // name. This keeps the device-side IsAvailable flag in step with the editor's
                // visibility and enabled state.
                device.Paras[param.SectionName + "LNG_PARAM_SHORT_PRESS"].IsAvailable = controlTypeValue == 0;
            }

            var offOnProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_LONG_PRESS");
            if (offOnProperty != null)
            {
                offOnProperty.IsShow = controlTypeValue == 0 ? Visibility.Visible : Visibility.Collapsed;
                offOnProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 0;
                device.Paras[param.SectionName + "LNG_PARAM_LONG_PRESS"].IsAvailable = controlTypeValue == 0;
            }


            // Control type 1 swaps the layout: OFF_ON and ON_OFF are shown and enabled, while
            // SHORT_PRESS and LONG_PRESS are collapsed. Control type 0 does the reverse.
            var offOnPressProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_OFF_ON");
            if (offOnPressProperty != null)
            {
                offOnPressProperty.IsShow = controlTypeValue == 1 ? Visibility.Visible : Visibility.Collapsed;
                offOnPressProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 1;
                device.Paras[param.SectionName + "LNG_PARAM_OFF_ON"].IsAvailable = controlTypeValue == 1;
            }

            var onOffPressProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_ON_OFF");
            if (onOffPressProperty != null)
            {
                onOffPressProperty.IsShow = controlTypeValue == 1 ? Visibility.Visible : Visibility.Collapsed;
                onOffPressProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 1;
                device.Paras[param.SectionName + "LNG_PARAM_ON_OFF"].IsAvailable = controlTypeValue == 1;
            }

            // Long press duration is only enabled, never hidden, so it stays visible under control
            // type 1 but cannot be edited.
            var longPressTimeProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_LONG_PRESS_DURATION");
            if (longPressTimeProperty != null)
                longPressTimeProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 0;


            // When the changed parameter is a control type or press parameter, the dependent
            // editors are driven by that parameter's own new value. For example, a value of 3
            // enables scene number and disables DAPC value and follow-up time active. A value of
            // 10 enables only DAPC value.
            if (_pbControlTypeList.Contains(param.Name) || _pbPressList.Contains(param.Name))
            {
                var valueProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_DAPC_VALUE");
                if (valueProperty != null) valueProperty.PercentProperty.ParaEnabled = param.Value == 5 || param.Value == 10;

                var sceneNumberProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_SCENE_NUMBER");
                if (sceneNumberProperty != null) sceneNumberProperty.DecimalDictionaryProperty.ParaEnabled = param.Value == 3 || param.Value == 4;

                var followParameterActiveProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME_ACTIVE");
                if (followParameterActiveProperty != null)
                    followParameterActiveProperty.DecimalDictionaryProperty.ParaEnabled = param.Value == 2;

                // Follow-up time needs two conditions: the changed value must be 2, and the
                // section's follow-up time active property must be 1.
                var followParameterProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME");
                if (followParameterProperty != null)
                    followParameterProperty.TimeSecondsProperty.ParaEnabled = param.Value == 2 && (int)followParameterActiveProperty.Value == 1;
            }
            else if (param.Name == "LNG_PARAM_FOLLOW-UP_TIME_ACTIVE")
            {
                var followParameterProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME");
                if (followParameterProperty != null) followParameterProperty.TimeSecondsProperty.ParaEnabled = param.Value == 1;
            }


            // The check is on Name only, not on section. Every SHORT_PRESS (or ON_OFF) parameter
            // of the device is therefore stored in _commandsToRead with its ReadType, not just the
            // one in this section.
            if (controlTypeValue == 0)
            {
                foreach (var p in device.Paras.Values)
                {
                    if (p.Name != "LNG_PARAM_SHORT_PRESS") continue;

                    _commandsToRead[p] = p.ReadType;
                }
            }
            else
            {
                foreach (var p in device.Paras.Values)
                {
                    if (p.Name != "LNG_PARAM_ON_OFF") continue;

                    _commandsToRead[p] = p.ReadType;
                }
            }
        }

        /// <summary>
        /// Do some visibility actions when all parameter values become available (DT102/IEC102).
        /// </summary>
        /// <param name="device"></param>
        /// <param name="param"></param>
        public void Parameter102Available(DaliDevice device, Parameter param)
        {
            if (device == null) return;
            // Common parameters and any name containing INSTANCE return early, so they never
            // change press visibility or read queueing.
            if (param.SectionName == "LNG_PARAM_COMMON_PARAMETERS" || param.Name.Contains("INSTANCE")) return;

            var controlType = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_CONTROL_TYPE");
            var controlTypeValue = 0;
            if (controlType != null)
                controlTypeValue = (int)controlType.Value;


            var onOffProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_SHORT_PRESS");
            if (onOffProperty != null)
            {
                onOffProperty.IsShow = controlTypeValue == 0 ? Visibility.Visible : Visibility.Collapsed;
                onOffProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 0;
                device.Paras[param.SectionName + "LNG_PARAM_SHORT_PRESS"].IsAvailable = controlTypeValue == 0;
            }

            var offOnProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_LONG_PRESS");
            if (offOnProperty != null)
            {
                offOnProperty.IsShow = controlTypeValue == 0 ? Visibility.Visible : Visibility.Collapsed;
                offOnProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 0;
                device.Paras[param.SectionName + "LNG_PARAM_LONG_PRESS"].IsAvailable = controlTypeValue == 0;
            }


            var offOnPressProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_OFF_ON");
            if (offOnPressProperty != null)
            {
                offOnPressProperty.IsShow = controlTypeValue == 1 ? Visibility.Visible : Visibility.Collapsed;
                offOnPressProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 1;
                device.Paras[param.SectionName + "LNG_PARAM_OFF_ON"].IsAvailable = controlTypeValue == 1;
            }

            var onOffPressProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_ON_OFF");
            if (onOffPressProperty != null)
            {
                onOffPressProperty.IsShow = controlTypeValue == 1 ? Visibility.Visible : Visibility.Collapsed;
                onOffPressProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 1;
                device.Paras[param.SectionName + "LNG_PARAM_ON_OFF"].IsAvailable = controlTypeValue == 1;
            }

            var longPressTimeProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_LONG_PRESS_DURATION");
            if (longPressTimeProperty != null)
                longPressTimeProperty.DecimalDictionaryProperty.ParaEnabled = controlTypeValue == 0;


            // Unlike ParameterAvailable19, this branch reads the stored ON_OFF and OFF_ON values
            // from device.Paras rather than the changed value. As a result, an editor is enabled
            // if either direction needs it. It runs only when the changed parameter is in the
            // control type list and the section's control type is 1.
            if (_pbControlTypeList.Contains(param.Name) && controlTypeValue == 1)
            {
                var valueProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_DAPC_VALUE");
                // DAPC value is enabled when either stored value is in _pbValueList. Scene number
                // is enabled when either is in _pbSceneList.
                if (valueProperty != null) valueProperty.PercentProperty.ParaEnabled = _pbValueList.Contains((int)device.Paras[param.SectionName + "LNG_PARAM_ON_OFF"].Value) || _pbValueList.Contains((int)device.Paras[param.SectionName + "LNG_PARAM_OFF_ON"].Value);

                var sceneNumberProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_SCENE_NUMBER");
                if (sceneNumberProperty != null) sceneNumberProperty.DecimalDictionaryProperty.ParaEnabled = _pbSceneList.Contains((int)device.Paras[param.SectionName + "LNG_PARAM_ON_OFF"].Value) || _pbSceneList.Contains((int)device.Paras[param.SectionName + "LNG_PARAM_OFF_ON"].Value);

                var followParameterActiveProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME_ACTIVE");
                // Follow-up time active is enabled when either the OFF_ON or the ON_OFF value
                // equals 3.
                if (followParameterActiveProperty != null) followParameterActiveProperty.DecimalDictionaryProperty.ParaEnabled = device.Paras[param.SectionName + "LNG_PARAM_OFF_ON"].Value == 3 || device.Paras[param.SectionName + "LNG_PARAM_ON_OFF"].Value == 3;

                var followParameterProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME");
                // Follow-up time uses the enabled state set just above, together with the stored
                // FOLLOW-UP_TIME_ACTIVE value in device.Paras, which must be 1.
                if (followParameterProperty != null) followParameterProperty.TimeSecondsProperty.ParaEnabled = followParameterActiveProperty.DecimalDictionaryProperty.ParaEnabled && device.Paras[param.SectionName + "LNG_PARAM_FOLLOW-UP_TIME_ACTIVE"].Value == 1;
            }
            else if (_pbPressList.Contains(param.Name) && controlTypeValue == 0)
            {
                // Both press values are read from the device so that each editor considers the
                // short and long press together, whichever one changed.
                var shortPressValue = device.Paras[param.SectionName + "LNG_PARAM_SHORT_PRESS"];
                var longPressValue = device.Paras[param.SectionName + "LNG_PARAM_LONG_PRESS"];

                var valueProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_DAPC_VALUE");
                // The long press is checked against its own lists (_pbValueLongPressList,
                // _pbSceneLongPressList). The short press uses the same lists as the ON_OFF/OFF_ON
                // case.
                if (valueProperty != null) valueProperty.PercentProperty.ParaEnabled = _pbValueLongPressList.Contains((int)longPressValue.Value) || _pbValueList.Contains((int)shortPressValue.Value);

                var sceneNumberProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_SCENE_NUMBER");
                if (sceneNumberProperty != null) sceneNumberProperty.DecimalDictionaryProperty.ParaEnabled = _pbSceneLongPressList.Contains((int)longPressValue.Value) || _pbSceneList.Contains((int)shortPressValue.Value);

                var followParameterActiveProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME_ACTIVE");
                // Only the short press controls follow-up time active here: a value of 3 enables
                // it, and the long press value plays no part.
                if (followParameterActiveProperty != null) followParameterActiveProperty.DecimalDictionaryProperty.ParaEnabled = shortPressValue.Value == 3;

                var followParameterProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME");
                // This branch checks the active flag through the property's Value, whereas the
                // control type 1 branch reads it from device.Paras.
                if (followParameterProperty != null) followParameterProperty.TimeSecondsProperty.ParaEnabled = followParameterActiveProperty.DecimalDictionaryProperty.ParaEnabled && (int)followParameterActiveProperty.Value == 1;

                var dimSpeedProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_DIM_SPEED");
                // Dim speed follows the long press value alone. For example, a long press value of
                // 5 enables it, while 6 or above disables it.
                if (dimSpeedProperty != null) dimSpeedProperty.DecimalDictionaryProperty.ParaEnabled = longPressValue.Value < 6;
            }
            else if (param.Name == "LNG_PARAM_FOLLOW-UP_TIME_ACTIVE")
            {
                var followParameterProperty = PropertyCollection.FirstOrDefault(d => d.SectionName == param.SectionName && d.Name == "LNG_PARAM_FOLLOW-UP_TIME");
                if (followParameterProperty != null) followParameterProperty.TimeSecondsProperty.ParaEnabled = param.Value == 1;
            }


            // The press parameter matching the current layout is queued for reading: SHORT_PRESS
            // under control type 0, ON_OFF under any other value. Matching is by Name across all
            // of the device's parameters.
            if (controlTypeValue == 0)
            {
                foreach (var p in device.Paras.Values)
                {
                    if (p.Name != "LNG_PARAM_SHORT_PRESS") continue;

                    _commandsToRead[p] = p.ReadType;
                }
            }
            else
            {
                foreach (var p in device.Paras.Values)
                {
                    if (p.Name != "LNG_PARAM_ON_OFF") continue;

                    _commandsToRead[p] = p.ReadType;
                }
            }
        }

        #endregion
    }
}

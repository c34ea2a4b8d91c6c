/*
 * Backs a flash-duration editor for four lights (front, UV, back, contour) in two illumination
 * sets: the DS fields use SettingsType.IlluminationSettings and the EV fields use
 * SettingsType.EVIlluminationSettings. Each light exposes an array of selectable durations in
 * whole microseconds, with "OFF" first, plus an int index into that array. The constructor turns
 * each stored enabled flag and duration into the nearest index. Setting an index writes the enable
 * flag and duration back into the shared settings object by reflection, raises the change
 * notification, then pushes the change to the camera and discards the reference image. Hardware
 * flags copied at construction say which lights exist and whether a traversing camera is expected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brilato.Core;
using Brilato.Core.InspectionConfig;
using JalbeNix.ServiceRegistry;
using TubeContracts.Configuration;
using TubeContracts.Enums;
using TubeContracts.Hardware;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Pattern;
using TubeHardware;
using AuxiliaryFunctions;
using JalbeNix.Controller.Timing;
using static JalbeNix.ServiceRegistry.ServiceExtensions;

namespace TubeForms
{
    internal class FlashDurationViewModel: NotifyPropertyChanged
    {
        #region Private members
        /// <summary>
        /// Each DS/EV field is the selected index into the matching *Durations array; 0 is the
        /// "OFF" entry and every higher index is a duration.
        /// </summary>
        private int m_FrontLightDS;
        private int m_FrontLightEV;
        private int m_UVLightDS;
        private int m_UVLightEV;
        private int m_BackLightDS;
        private int m_BackLightEV;
        private int m_ContourLightDS;
        private int m_ContourLightEV;
        /// <summary>
        /// Copied from TraversingCameraExpected in the constructor; nothing in this class writes it
        /// back to the hardware settings.
        /// </summary>
        private bool m_IsEagleView;
        /// <summary>
        /// The true initializer is always overwritten in the constructor by HasMainFrontLight.
        /// </summary>
        private bool m_HasFrontLight = true;
        private bool m_HasUVLight;
        private bool m_HasBackLight;
        private bool m_HasContourLight;

        private uEyeThreadClass m_Cam;
        /// <summary>
        /// These two settings objects are changed in place by the index setters, so every other
        /// holder of the same instances sees the new durations at once.
        /// </summary>
        private nqIlluminationSetting m_DSIllumination;
        private nqIlluminationSetting m_EVIllumination;
        private IHardwareSettings m_HardwareSettings;

        /// <summary>
        /// Always inserted at index 0 of each duration list; SetIllumination treats this exact text
        /// as "disable the light".
        /// </summary>
        private const string ComboBoxEntryTurnedOff = "OFF";
        #endregion

        /// <summary>
        /// The settings lookups use "as", so a missing or differently typed entry leaves a field
        /// null and the first dereference below throws.
        /// </summary>
        public FlashDurationViewModel(uEyeThreadClass cam)
        {
            m_Cam = cam;

            m_DSIllumination = Settings[SettingsType.IlluminationSettings] as nqIlluminationSetting;
            m_EVIllumination = Settings[SettingsType.EVIlluminationSettings] as nqIlluminationSetting;
            m_HardwareSettings = Settings[SettingsType.HardwareSettings] as IHardwareSettings;

            // Each index is resolved against a freshly built duration list, so a stored duration
            // that is not on the increment grid snaps to the closest listed value.
            m_FrontLightDS = GetSelectedIndex(
                m_DSIllumination.FrontLightEnabled, 
                m_DSIllumination.FrontLightFlashDuration,
                FrontLightDSDurations);

            m_UVLightDS = GetSelectedIndex(
                m_DSIllumination.UVLightEnabled, 
                m_DSIllumination.UVLightFlashDuration,
                UVLightDSDurations);

            m_BackLightDS = GetSelectedIndex(
                m_DSIllumination.BackLight1Enabled,
                m_DSIllumination.BackLight1FlashDuration,
                BackLightDSDurations);

            // The contour light is stored in the BackLight2 properties and the back light in
            // BackLight1.
            m_ContourLightDS = GetSelectedIndex(
                m_DSIllumination.BackLight2Enabled,
                m_DSIllumination.BackLight2FlashDuration,
                ContourLightDSDurations);

            m_FrontLightEV = GetSelectedIndex(
                m_EVIllumination.FrontLightEnabled,
                m_EVIllumination.FrontLightFlashDuration,
                FrontLightEVDurations);

            m_UVLightEV = GetSelectedIndex(
                m_EVIllumination.UVLightEnabled,
                m_EVIllumination.UVLightFlashDuration,
                UVLightEVDurations);

            m_BackLightEV = GetSelectedIndex(
                m_EVIllumination.BackLight1Enabled,
                m_EVIllumination.BackLight1FlashDuration,
                BackLightEVDurations);

            m_ContourLightEV = GetSelectedIndex(
                m_EVIllumination.BackLight2Enabled,
                m_EVIllumination.BackLight2FlashDuration,
                ContourLightEVDurations);

            // These flags are only read here, once; later hardware changes are not picked up until
            // a new view model is built.
            m_HasFrontLight = m_HardwareSettings.HasMainFrontLight;
            m_HasContourLight = m_HardwareSettings.HasMainBackLight2;
            m_HasBackLight = m_HardwareSettings.HasMainBackLight;
            m_HasUVLight = m_HardwareSettings.HasMainUVLight;
            m_IsEagleView = m_HardwareSettings.TraversingCameraExpected;
        }

        #region Private functions

        /// <summary>
        /// Maps a stored light state to a list index: disabled gives 0 ("OFF"), enabled gives the
        /// entry nearest to the duration. With values ["OFF","10","20","30"] and 24 µs, the
        /// differences are 14, 4 and 6, so index 2 is returned.
        /// </summary>
        private int GetSelectedIndex(bool enabled, TimeSpan duration, string[] values)
        {
            if (enabled)
            {
                int numericDuration = duration.ToRoundedMicrons();
                int difference = Int32.MaxValue;
                int result = 0;

                // Starts at 1 to skip the "OFF" text, which Int32.Parse could not read; if the
                // list holds only "OFF", the result stays 0.
                for (int i = 1; i < values.Length; ++i)
                {
                    int currentDifference = Math.Abs(Int32.Parse(values[i]) - numericDuration);

                    // Strict less-than keeps the earlier, shorter entry when two entries are
                    // equally close.
                    if (currentDifference < difference)
                    {
                        difference = currentDifference;
                        result = i;
                    }
                }

                return result;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds the choices for one light: the range is the intersection of the given bounds with
        /// the timing calculator's MinDuration..MaxDuration, stepped by its flash increment,
        /// rounded to whole microseconds. With bounds 5..20 µs, a calculator range that covers them
        /// and an increment of 5, the result is ["OFF","5","10","15","20"].
        /// </summary>
        private string[] GetIlluminations(TimeSpan minimum, TimeSpan maximum)
        {
            var list = new List<string>();
            var increment = IOController.TimingsCalculator.FlashDurationIncrementInMicrons;
            var minForThis = Math.Max(
                minimum.ToMicrons(), 
                IOController.TimingsCalculator.MinDuration.ToMicrons());
            var maxForThis = Math.Min(
                maximum.ToMicrons(),
                IOController.TimingsCalculator.MaxDuration.ToMicrons());
            // A zero lower bound would offer a zero duration, which the setter would read as off,
            // so the first step is used instead.
            var value = minForThis == 0 ? increment : minForThis;

            // The comparison uses the rounded value, so the last entry may be up to half a
            // microsecond above the exact maximum.
            while (Math.Round(value) <= maxForThis)
            {
                list.Add(Math.Round(value).ToString());
                value += increment;
            }

            //distinct the list
            list = list.Distinct().ToList();

            //add the off value on the top, the list will be sorted already
            list.Insert(0, FlashDurationViewModel.ComboBoxEntryTurnedOff);

            return list.ToArray();
        }

        /// <summary>
        /// Turns a list entry back into settings by building property names from the prefix
        /// ("FrontLight", "UVLight", "BackLight1", "BackLight2"), so renaming the Enabled or
        /// FlashDuration properties of the settings type breaks this at run time.
        /// </summary>
        private void SetIllumination(nqIlluminationSetting set, string name, string micros)
        {
            var enabledSetter = name + "Enabled";
            var propertyName = name + "FlashDuration";
            var dValue = micros == FlashDurationViewModel.ComboBoxEntryTurnedOff ? 0.0 : Double.Parse(micros);

            // When the light is turned off, only the enable flag is cleared; the old duration
            // stays stored.
            if (dValue == 0)
            {
                set.GetType().GetProperty(enabledSetter).SetValue(set, false);
                return;
            }

            PropertyInfo property = set.GetType().GetProperty(propertyName);
            set.GetType().GetProperty(enabledSetter).SetValue(set, true);
            // The entry is in microseconds and FromMicrons turns it back into the TimeSpan stored
            // in the settings.
            property.SetValue(set, dValue.FromMicrons());
        }

        #endregion

        #region Bound properties

        /// <summary>
        /// The list is rebuilt on every read from the current maximum duration in the settings;
        /// setters index into a new copy, so the index is only valid while that maximum is
        /// unchanged.
        /// </summary>
        public string[] FrontLightDSDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_DSIllumination.FrontLightMaxDuration);
            }
        }

        public int FrontLightDS
        {
            get { return m_FrontLightDS; }
            set
            {
                if (value == m_FrontLightDS)
                {
                    return;
                }

                m_FrontLightDS = value;
                NotifyPropertyChange("FrontLightDS");

                // The setter order is: store the index, notify, write the settings, then push to
                // the hardware. An index outside the list throws here, after the notification has
                // already been raised.
                SetIllumination(m_DSIllumination, "FrontLight", FrontLightDSDurations[value]);
                UpdateLightSettings();
            }
        }

        public string[] FrontLightEVDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_EVIllumination.FrontLightMaxDuration);
            }
        }

        public int FrontLightEV
        {
            get { return m_FrontLightEV; }
            set
            {
                if (value == m_FrontLightEV)
                {
                    return;
                }

                m_FrontLightEV = value;
                NotifyPropertyChange("FrontLightEV");

                SetIllumination(m_EVIllumination, "FrontLight", FrontLightEVDurations[value]);
                // EV setters pass isEagleView: true so the controller updates the EV illumination
                // instead of the DS one.
                UpdateLightSettings(isEagleView: true);
            }
        }

        public string[] UVLightDSDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_DSIllumination.UVLightMaxDuration);
            }
        }

        public int UVLightDS
        {
            get { return m_UVLightDS; }
            set
            {
                if (value == m_UVLightDS)
                {
                    return;
                }

                m_UVLightDS = value;
                NotifyPropertyChange("UVLightDS");

                SetIllumination(m_DSIllumination, "UVLight", UVLightDSDurations[value]);
                // Each light passes its own IlluminationDevice; the front-light setters rely on
                // the FrontLight default.
                UpdateLightSettings(IlluminationDevice.UV);
            }
        }

        public string[] UVLightEVDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_EVIllumination.UVLightMaxDuration);
            }
        }

        public int UVLightEV
        {
            get { return m_UVLightEV; }
            set
            {
                if (value == m_UVLightEV)
                {
                    return;
                }

                m_UVLightEV = value;
                NotifyPropertyChange("UVLightEV");

                SetIllumination(m_EVIllumination, "UVLight", UVLightEVDurations[value]);
                UpdateLightSettings(IlluminationDevice.UV, isEagleView: true);
            }
        }

        public string[] BackLightDSDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_DSIllumination.BackLight1MaxDuration);
            }
        }

        public int BackLightDS
        {
            get { return m_BackLightDS; }
            set
            {
                if (value == m_BackLightDS)
                {
                    return;
                }

                m_BackLightDS = value;
                NotifyPropertyChange("BackLightDS");

                // The back-light choices are written to the BackLight1 properties.
                SetIllumination(m_DSIllumination, "BackLight1", BackLightDSDurations[value]);
                UpdateLightSettings(IlluminationDevice.BackLight);
            }
        }

        public string[] BackLightEVDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_EVIllumination.BackLight1MaxDuration);
            }
        }

        public int BackLightEV
        {
            get { return m_BackLightEV; }
            set
            {
                if (value == m_BackLightEV)
                {
                    return;
                }

                m_BackLightEV = value;
                NotifyPropertyChange("BackLightEV");

                SetIllumination(m_EVIllumination, "BackLight1", BackLightEVDurations[value]);
                UpdateLightSettings(IlluminationDevice.BackLight, isEagleView: true);
            }
        }

        public string[] ContourLightDSDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_DSIllumination.BackLight2MaxDuration);
            }
        }

        public int ContourLightDS
        {
            get { return m_ContourLightDS; }
            set
            {
                if (value == m_ContourLightDS)
                {
                    return;
                }

                m_ContourLightDS = value;
                NotifyPropertyChange("ContourLightDS");

                // The contour-light choices are written to the BackLight2 properties.
                SetIllumination(m_DSIllumination, "BackLight2", ContourLightDSDurations[value]);
                UpdateLightSettings(IlluminationDevice.ContourLight);
            }
        }

        public string[] ContourLightEVDurations
        {
            get
            {
                return GetIlluminations(
                    nqConst.MinimumFlashDuration,
                    m_EVIllumination.BackLight2MaxDuration);
            }
        }

        public int ContourLightEV
        {
            get { return m_ContourLightEV; }
            set
            {
                if (value == m_ContourLightEV)
                {
                    return;
                }

                m_ContourLightEV = value;
                NotifyPropertyChange("ContourLightEV");

                SetIllumination(m_EVIllumination, "BackLight2", ContourLightEVDurations[value]);
                UpdateLightSettings(IlluminationDevice.ContourLight, isEagleView: true);
            }
        }

        /// <summary>
        /// IsEagleView and the Has* setters only change the local field and notify; they do not
        /// touch the settings or the hardware.
        /// </summary>
        public bool IsEagleView
        {
            get { return m_IsEagleView; }
            set
            {
                if (value == m_IsEagleView)
                {
                    return;
                }

                m_IsEagleView = value;
                NotifyPropertyChange("IsEagleView");
            }
        }

        public bool HasFrontLight
        {
            get { return m_HasFrontLight; }
            set
            {
                if (value == m_HasFrontLight)
                {
                    return;
                }
                m_HasFrontLight = value;
                NotifyPropertyChange("HasFrontLight");
            }
        }

        public bool HasUVLight
        {
            get { return m_HasUVLight; }
            set
            {
                if (value == m_HasUVLight)
                {
                    return;
                }
                m_HasUVLight = value;
                NotifyPropertyChange("HasUVLight");
            }
        }

        public bool HasBackLight
        {
            get { return m_HasBackLight; }
            set
            {
                if (value == m_HasBackLight)
                {
                    return;
                }
                m_HasBackLight = value;
                NotifyPropertyChange("HasBackLight");
            }
        }

        public bool HasContourLight
        {
            get { return m_HasContourLight; }
            set
            {
                if (value == m_HasContourLight)
                {
                    return;
                }
                m_HasContourLight = value;
                NotifyPropertyChange("HasContourLight");
            }
        }
        #endregion

        #region Service functions

        /// <summary>
        /// Sends a settings change to the hardware path: the controller recalculates illumination
        /// for the device and set, the reference image is discarded because it was taken under the
        /// old lighting, and then the camera re-applies the illumination data and updates its GPIO.
        /// </summary>
        private void UpdateLightSettings(
            IlluminationDevice device = IlluminationDevice.FrontLight,
            bool isEagleView = false)
        {
            m_Cam.Controller.UpdateIllumination(device, isEagleView);
            ReferenceImageService.DiscardReferenceImage();
            m_Cam.ApplyUpdatedIlluminationData();
            m_Cam.UpdateGpioForCP();
        }

        /// <summary>
        /// Both service properties resolve the service again on every access instead of caching it.
        /// </summary>
        private static IIOControlService IOController
        {
            get { return Services[ServiceType.IOController] as IIOControlService; }
        }

        private static IReferenceImageProvider ReferenceImageService
        {
            get
            {
                return Services[ServiceType.ReferenceImageProvider] as IReferenceImageProvider;
            }
        }
        #endregion
    }
}

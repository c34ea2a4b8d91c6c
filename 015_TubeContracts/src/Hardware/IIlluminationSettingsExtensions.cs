/*
 * Returns the enabled flag and flash duration of one light from an IIlluminationSettings as a
 * tuple.
 */
using System;

namespace TubeContracts.Hardware
{
    public static class IIlluminationSettingsExtensions
    {
        /// <summary>
        /// Each of the four light types maps to its own pair of properties; any other LightType
        /// value throws ArgumentException.
        /// </summary>
        public static (bool,TimeSpan) GetSettings(this IIlluminationSettings me, LightType type)
        {
            switch (type)
            {
                case LightType.FrontLight:
                    return (me.FrontLightEnabled, me.FrontLightFlashDuration);
                case LightType.UVLight:
                    return (me.UVLightEnabled, me.UVLightFlashDuration);
                case LightType.BackLight1:
                    return (me.BackLight1Enabled, me.BackLight1FlashDuration);
                case LightType.BackLight2:
                    return (me.BackLight2Enabled, me.BackLight2FlashDuration);
                default:
                    throw new ArgumentException("Unknown LightType");
            }
        }
    }
}

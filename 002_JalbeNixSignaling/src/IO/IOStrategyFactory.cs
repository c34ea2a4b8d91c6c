/*
 * Maps each IOStrategies value to its output strategy class. Any value outside the five handled
 * cases, such as an integer cast to the enum, throws ArgumentException.
 */
using JalbeNix.Signaling.Interface;
using System;

namespace JalbeNix.Signaling.IO
{
    internal static class IOStrategyFactory
    {
        /// <summary>
        /// Builds a new instance on each call, so callers never share one.
        /// </summary>
        public static IIOStrategy Create(IOStrategies type)
        {
            switch (type)
            {
                case IOStrategies.FourLanes:
                    return new IO4LanesStrategy();
                case IOStrategies.SixLanes:
                    return new IO6LanesStrategy();
                case IOStrategies.DefectPin:
                    return new IODefectStrategy();
                case IOStrategies.FinalStopPin:
                    return new IOFinalStopStrategy();
                case IOStrategies.SlowDownPin:
                    return new IOSlowDownStrategy();
                default:
                    throw new ArgumentException($"Unknow output type {type}");
            }
        }
    }
}

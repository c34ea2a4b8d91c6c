/*
 * Applies lookup tables to the red, green and blue channels, each offset by its own gain plus a
 * shared master gain. Gains are kept in a dictionary; setting a channel gain rewrites that
 * channel's table, and setting the master gain rewrites all three. A total gain of zero disables
 * the channel's table instead of writing it.
 */
namespace JalbeNix.MV.BlueFox
{
    using System;
    using System.Collections.Generic;
    using mv.impact.acquire;
    using mv.impact.acquire.GenICam;

    /// <summary>
    /// Sample: https://forum.matrix-vision.com/viewtopic.php?t=4765&highlight=jetson+tk1 for setting three different
    /// gains.
    /// </summary>
    public class LUTHandling
    {
        private const string red = "Red";
        private const string green = "Green";
        private const string blue = "Blue";
        private const string master = "Master";

        /// <summary>
        /// Filled with all four keys in the constructor, so the getters and Apply never miss a key;
        /// any other channel name passed to Apply(string) throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, int> gains = new Dictionary<string, int>();
        private static readonly List<string> lutColors = new List<string>() { red, green, blue };

        private LUTControl LutControl { get; set; }

        public LUTHandling(Camera camera)
        {
            LutControl = new LUTControl(camera.Device);

            // Initialize internal dictionary beforehand
            for (int i = 0; i < lutColors.Count; i++)
            {
                gains.Add(lutColors[i], 0);
            }

            gains.Add(master, 0);
        }

        public int RedGain
        {
            get { return gains[red]; }
            set
            {
                gains[red] = value;
                Apply(red);
            }
        }

        public int GreenGain
        {
            get { return gains[green]; }
            set
            {
                gains[green] = value;
                Apply(green);
            }
        }

        public int BlueGain
        {
            get { return gains[blue]; }
            set
            {
                gains[blue] = value;
                Apply(blue);
            }
        }

        public int MasterGain
        {
            get { return gains[master]; }
            set
            {
                gains[master] = value;
                Apply();
            }
        }

        public void Apply()
        {
            lutColors.ForEach(c => this.Apply(c));
        }

        public void Apply(string channel)
        {
            // The total is a plain sum, so red at -5 with master at 5 gives 0 and disables red's
            // table.
            Apply(channel, gains[channel] + gains[master]);
        }

        public void Apply(string channel, int gain)
        {
            var lutControl = this.LutControl;

            // The selector goes first because LUTEnable, LUTIndex and LUTValue act on the selected
            // channel.
            lutControl.LUTSelector.writeS(channel);
            if (gain == 0)
            {
                lutControl.LUTEnable.write(TBoolean.bFalse);
                return;
            }

            var minValue = lutControl.LUTValue.minValue;
            var maxValue = lutControl.LUTValue.maxValue;
            var maxIndex = lutControl.LUTIndex.maxValue;
            // Integer division, as all three values are whole numbers; for example a maximum index
            // of 4095 and a maximum value of 1023 give 4. A maximum index smaller than the maximum
            // value is treated as a step of 1.
            var stepSize = Math.Max(1, maxIndex / maxValue);
            lutControl.LUTEnable.write(TBoolean.bTrue);
            // Initial lookup table configuration. This is slow.
            for (var j = 0; j < maxIndex; j++)
            {
                lutControl.LUTIndex.write(j);
                // Each entry is the index divided by the step plus the gain, clamped to the value
                // range; with a step of 4 and a gain of 10, index 100 gets 35.
                lutControl.LUTValue.write(Math.Max(minValue, Math.Min(maxValue, j / stepSize + gain)));
            }
        }
    }
}

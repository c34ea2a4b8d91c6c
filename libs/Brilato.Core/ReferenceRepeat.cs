namespace Brilato.Core
{
    /// <summary>
    /// Numbers of the repeat a reference image was taken from.
    /// </summary>
    public class ReferenceRepeatNumbers
    {
        public int RepeatNumberOfReferenceImageSinceLastProgramReset { get; set; }
        public long LineNumberOfReferenceImage { get; set; }
        public long RepeatNumberOfReferenceImage { get; set; }
    }

    /// <summary>
    /// Which repeat the reference image in use was taken from. A new reference is noted by Update
    /// and goes into use by Toggle, when its min/max images are made (GD.Memory.ToggleMinMaxBuffer).
    /// </summary>
    public class ReferenceRepeat
    {
        private ReferenceRepeatNumbers m_Shadow = new ReferenceRepeatNumbers();

        /// <summary>
        /// The numbers of the reference in use.
        /// </summary>
        public ReferenceRepeatNumbers ReferenceRepeatNumbers { get; private set; } = new ReferenceRepeatNumbers();

        /// <summary>
        /// Notes the repeat being processed as the one of the new reference.
        /// </summary>
        public void Update()
        {
            m_Shadow = new ReferenceRepeatNumbers
            {
                RepeatNumberOfReferenceImageSinceLastProgramReset = (int)GD.Production.NumberOfRepeatsSinceLastProgramReset,
                LineNumberOfReferenceImage = GD.Statistic.ProcessedLines,
                RepeatNumberOfReferenceImage = GD.Production.CurrentProcessedRepeatInfo.Get().repeatToInspect
            };
        }

        public void Toggle()
        {
            ReferenceRepeatNumbers shadow = m_Shadow;
            m_Shadow = ReferenceRepeatNumbers;
            ReferenceRepeatNumbers = shadow;
        }

        public void Reset()
        {
            m_Shadow = new ReferenceRepeatNumbers();
            ReferenceRepeatNumbers = new ReferenceRepeatNumbers();
        }
    }
}

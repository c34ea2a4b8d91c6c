/*
 * Represents one named ink separation with an Enabled flag that raises PropertyChanged. A
 * separation starts enabled, and equality compares the name only.
 */
using System;
using System.ComponentModel;

namespace JalbeNix.PdfValidation.PdfHandling
{
    public class PdfSeparation : IEquatable<PdfSeparation>, IPdfElement
    {
        bool enabled;

        public string Name { get; private set; }
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Enabled"));
            }
        }
        public bool Available { get { return true; } }

        public event PropertyChangedEventHandler PropertyChanged = new PropertyChangedEventHandler((a, b) => { });

        public PdfSeparation(string name)
        {
            this.Name = name;
            this.enabled = true;
        }

        /// <summary>
        /// List.Contains in PdfSeparations relies on this equality to keep a single entry for each
        /// name.
        /// </summary>
        public bool Equals(PdfSeparation other)
        {
            return Name == other.Name;
        }
    }
}

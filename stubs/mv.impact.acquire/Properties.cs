// Stand-in for Matrix Vision's mvIMPACT Acquire .NET API: typed property wrappers around the driver's features.
using System;
using System.Collections.Generic;
using System.Linq;
using mvDeviceManager;

namespace mv.impact.acquire
{
    /// <summary>
    /// A property of any type, read and written as its string representation.
    /// </summary>
    public class Property : Component
    {
        public Property(int hObj) : base(hObj) { }

        internal Property(Feature feature) : base(feature) { }

        /// <summary>The value as text; enumerations give the entry's name, e.g. "Present".</summary>
        public string readS() => ImpactAcquireException.Guard(() => feature.ReadString());

        public void writeS(string value) => ImpactAcquireException.Guard(() => feature.WriteString(value));
    }

    /// <summary>A 32-bit integer property.</summary>
    public class PropertyI : Property
    {
        internal PropertyI(Feature feature) : base(feature) { }

        public int read() => (int)ImpactAcquireException.Guard(() => feature.ReadInteger());

        public void write(int value) => ImpactAcquireException.Guard(() => feature.Write(value));
    }

    /// <summary>A 64-bit integer property, as GenICam integers and enumerations are.</summary>
    public class PropertyI64 : Property
    {
        internal PropertyI64(Feature feature) : base(feature) { }

        public long read() => ImpactAcquireException.Guard(() => feature.ReadInteger());

        public void write(long value) => ImpactAcquireException.Guard(() => feature.Write(value));

        public long minValue => (long)Math.Max(long.MinValue, feature.MinValue);

        public long maxValue => (long)Math.Min(long.MaxValue, feature.MaxValue);

        /// <summary>Values must be minValue plus a multiple of this.</summary>
        public long stepWidth => feature.Step;

        /// <summary>The values an enumeration (or a small integer range) accepts.</summary>
        public List<long> listOfValidValues => feature.ValidValues.ToList();
    }

    /// <summary>A GenICam boolean.</summary>
    public class PropertyIBoolean : Property
    {
        internal PropertyIBoolean(Feature feature) : base(feature) { }

        public TBoolean read() => (TBoolean)ImpactAcquireException.Guard(() => feature.ReadInteger());

        public void write(TBoolean value) => ImpactAcquireException.Guard(() => feature.Write((long)value));
    }

    /// <summary>A floating point property; array properties take an index.</summary>
    public class PropertyF : Property
    {
        internal PropertyF(Feature feature) : base(feature) { }

        public double read() => ImpactAcquireException.Guard(() => feature.ReadFloat());

        public void write(double value) => write(value, 0);

        public void write(double value, int index) => ImpactAcquireException.Guard(() => feature.Write(value, index));

        public double minValue => feature.MinValue;

        public double maxValue => feature.MaxValue;
    }

    /// <summary>A string property, which may also hold binary data.</summary>
    public class PropertyS : Property
    {
        internal PropertyS(Feature feature) : base(feature) { }

        public byte[] readBinary() => ImpactAcquireException.Guard(() => feature.Read() as byte[] ?? Convert.FromBase64String(feature.ReadString()));

        public void writeBinary(byte[] value) => ImpactAcquireException.Guard(() => feature.Write((byte[])value.Clone()));
    }

    /// <summary>A pointer property, e.g. the image data of a request.</summary>
    public class PropertyPtr : Property
    {
        internal PropertyPtr(Feature feature) : base(feature) { }

        public IntPtr read() => ImpactAcquireException.Guard(() => (IntPtr)feature.Read());
    }

    /// <summary>An integer property read and written as the enumeration T.</summary>
    public class EnumPropertyI<T> : Property where T : struct, Enum
    {
        internal EnumPropertyI(Feature feature) : base(feature) { }

        public T read() => (T)Enum.ToObject(typeof(T), ImpactAcquireException.Guard(() => feature.ReadInteger()));

        public void write(T value) => ImpactAcquireException.Guard(() => feature.Write(Convert.ToInt64(value)));
    }

    /// <summary>A function of the device, called with call().</summary>
    public class Method : Component
    {
        internal Method(Feature feature) : base(feature) { }

        /// <summary>Runs the function and returns its TDMR_ERROR code.</summary>
        public int call() => ImpactAcquireException.Guard(() => feature.Call());
    }
}

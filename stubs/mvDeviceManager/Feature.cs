// Stand-in for Matrix Vision's native mvDeviceManager driver: one feature (property) of a simulated device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace mvDeviceManager
{
    /// <summary>
    /// Kind of value a feature holds; integers are kept as long, floats as double.
    /// </summary>
    public enum FeatureType
    {
        Integer,
        Float,
        String,
        Pointer,
        Method
    }

    /// <summary>
    /// A named value of the simulated device. It keeps what is written, checks ranges, steps and
    /// valid entries, and keeps one value per setting of its selector features (e.g. one
    /// balance ratio per colour). Read-only features compute their value through a getter.
    /// </summary>
    public class Feature
    {
        private static int nextHandle = 0x10000;
        private readonly object sync;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<Action<Feature>> changeHandlers = new List<Action<Feature>>();

        public Feature(object sync, string name, FeatureType type)
        {
            this.sync = sync;
            Name = name;
            Type = type;
            Handle = Interlocked.Increment(ref nextHandle);
            DeviceDriver.RegisterHandle(this);
        }

        public int Handle { get; }
        public string Name { get; }
        public FeatureType Type { get; }
        public bool IsWritable { get; set; } = true;
        public bool IsPersistent { get; set; } = true;
        /// <summary>Number of values of an array feature (e.g. a colour twist row has 4).</summary>
        public int ValueCount { get; set; } = 1;
        public Feature[] Selectors { get; set; } = new Feature[0];
        public Func<double> Min { get; set; }
        public Func<double> Max { get; set; }
        public long Step { get; set; } = 1;
        /// <summary>Entries of an enumeration feature: value and its string.</summary>
        public List<KeyValuePair<long, string>> Entries { get; set; }
        /// <summary>Default for a selector key and index; unset values read this.</summary>
        public Func<string, int, object> Default { get; set; }
        /// <summary>Computes the value of a read-only feature.</summary>
        public Func<int, object> Getter { get; set; }
        /// <summary>Runs a method feature and returns its result code.</summary>
        public Func<int> Invoker { get; set; }
        /// <summary>Runs before a value is stored; may throw a DriverException to refuse it.</summary>
        public Action<object> Validate { get; set; }

        public event Action<Feature> Changed
        {
            add { lock (changeHandlers) changeHandlers.Add(value); }
            remove { lock (changeHandlers) changeHandlers.Remove(value); }
        }

        /// <summary>
        /// The key under which the current selector settings keep this feature's value.
        /// </summary>
        private string Key(int index)
        {
            var key = Selectors.Length == 0 ? string.Empty : string.Join("|", Selectors.Select(s => Convert.ToString(s.Read(), CultureInfo.InvariantCulture)));
            return ValueCount > 1 ? key + "#" + index : key;
        }

        public object Read(int index = 0)
        {
            CheckIndex(index);
            lock (sync)
            {
                if (Getter != null)
                {
                    return Getter(index);
                }

                var key = Key(index);
                object value;
                if (values.TryGetValue(key, out value))
                {
                    return value;
                }

                return Default?.Invoke(key, index) ?? Zero();
            }
        }

        /// <summary>
        /// The value kept under a given selector key, whatever the selectors point at now.
        /// </summary>
        public long ReadFor(string key)
        {
            lock (sync)
            {
                object value;
                if (!values.TryGetValue(key, out value))
                {
                    value = Default?.Invoke(key, 0) ?? Zero();
                }

                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
        }

        public long ReadInteger(int index = 0) => Convert.ToInt64(Read(index), CultureInfo.InvariantCulture);

        public double ReadFloat(int index = 0) => Convert.ToDouble(Read(index), CultureInfo.InvariantCulture);

        public void Write(object value, int index = 0)
        {
            CheckIndex(index);
            if (!IsWritable || Getter != null)
            {
                throw new DriverException(ErrorCodes.NotWritable, $"Feature '{Name}' is read-only.");
            }

            lock (sync)
            {
                value = Normalize(value);
                CheckValue(value);
                Validate?.Invoke(value);
                var key = Key(index);
                object old;
                bool changed = !values.TryGetValue(key, out old) || !Equals(old, value);
                values[key] = value;
                if (!changed)
                {
                    return;
                }
            }

            RaiseChanged();
        }

        /// <summary>
        /// Stores a value without range checks, used by the device itself (clamping, loading defaults).
        /// </summary>
        public void Set(object value, int index = 0)
        {
            lock (sync)
            {
                values[Key(index)] = Normalize(value);
            }

            RaiseChanged();
        }

        public string ReadString(int index = 0)
        {
            var value = Read(index);
            if (Entries != null)
            {
                long v = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                foreach (var entry in Entries)
                {
                    if (entry.Key == v) return entry.Value;
                }
            }

            if (value is byte[] bytes)
            {
                return Convert.ToBase64String(bytes);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void WriteString(string text, int index = 0)
        {
            Write(Parse(text), index);
        }

        public IList<long> ValidValues
        {
            get
            {
                if (Entries != null) return Entries.Select(e => e.Key).ToList();
                if (Type == FeatureType.Integer && Min != null && Max != null)
                {
                    var list = new List<long>();
                    for (long v = (long)Min(); v <= (long)Max() && list.Count < 4096; v += Step) list.Add(v);
                    return list;
                }

                return new List<long>();
            }
        }

        public double MinValue
        {
            get
            {
                lock (sync) return Min != null ? Min() : Entries != null ? Entries.Min(e => e.Key) : Type == FeatureType.Float ? double.MinValue : long.MinValue;
            }
        }

        public double MaxValue
        {
            get
            {
                lock (sync) return Max != null ? Max() : Entries != null ? Entries.Max(e => e.Key) : Type == FeatureType.Float ? double.MaxValue : long.MaxValue;
            }
        }

        public int Call()
        {
            if (Invoker == null)
            {
                throw new DriverException(ErrorCodes.InvalidParameter, $"Feature '{Name}' is not a method.");
            }

            return Invoker();
        }

        /// <summary>
        /// Every stored value as (selector key, value), in a stable order; used to save settings.
        /// </summary>
        public List<KeyValuePair<string, object>> StoredValues()
        {
            lock (sync) return values.OrderBy(v => v.Key, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Puts back a value read from a settings file under its selector key.
        /// </summary>
        public void Restore(string key, string text)
        {
            var value = Normalize(Parse(text));
            lock (sync)
            {
                CheckValue(value);
                values[key] = value;
            }

            RaiseChanged();
        }

        /// <summary>
        /// Forgets every written value, so the feature reads its defaults again.
        /// </summary>
        public void Clear()
        {
            lock (sync) values.Clear();
        }

        public string ValueToText(object value)
        {
            if (value is byte[] bytes) return Convert.ToBase64String(bytes);
            if (value is double d) return d.ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private object Parse(string text)
        {
            if (Entries != null)
            {
                foreach (var entry in Entries)
                {
                    if (string.Equals(entry.Value, text, StringComparison.Ordinal)) return entry.Key;
                }

                long number;
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) return number;
                throw new DriverException(ErrorCodes.InvalidValue, $"'{text}' is no valid value of '{Name}'.");
            }

            switch (Type)
            {
                case FeatureType.Integer:
                    return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                case FeatureType.Float:
                    return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                default:
                    return text;
            }
        }

        private object Normalize(object value)
        {
            switch (Type)
            {
                case FeatureType.Integer:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case FeatureType.Float:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case FeatureType.String:
                    return value is byte[] ? value : Convert.ToString(value, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        private object Zero()
        {
            switch (Type)
            {
                case FeatureType.Integer: return 0L;
                case FeatureType.Float: return 0.0;
                case FeatureType.Pointer: return IntPtr.Zero;
                default: return string.Empty;
            }
        }

        private void CheckValue(object value)
        {
            if (Entries != null)
            {
                long v = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                if (!Entries.Any(e => e.Key == v))
                {
                    throw new DriverException(ErrorCodes.InvalidValue, $"{v} is no valid value of '{Name}'.");
                }

                return;
            }

            if (Type != FeatureType.Integer && Type != FeatureType.Float)
            {
                return;
            }

            double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double min = Min != null ? Min() : double.MinValue;
            double max = Max != null ? Max() : double.MaxValue;
            if (d < min || d > max)
            {
                throw new DriverException(ErrorCodes.ValueOutOfRange, $"{d.ToString(CultureInfo.InvariantCulture)} is outside the range {min.ToString(CultureInfo.InvariantCulture)}..{max.ToString(CultureInfo.InvariantCulture)} of '{Name}'.");
            }

            if (Type == FeatureType.Integer && Step > 1 && ((long)d - (long)min) % Step != 0)
            {
                throw new DriverException(ErrorCodes.InvalidValue, $"{(long)d} is not a multiple of the step {Step} of '{Name}'.");
            }
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= ValueCount)
            {
                throw new DriverException(ErrorCodes.InvalidParameter, $"Index {index} is outside the {ValueCount} values of '{Name}'.");
            }
        }

        private void RaiseChanged()
        {
            Action<Feature>[] handlers;
            lock (changeHandlers) handlers = changeHandlers.ToArray();
            foreach (var handler in handlers)
            {
                handler(this);
            }
        }
    }
}

/*
 * Defines a closed set of Bayer filter choices, each pairing an internal name, a display name and
 * the color conversion mode it selects, and converts them to and from strings. Every instance is
 * built during static initialization, and the private constructor enters it into two lower-cased
 * lookup tables and a display name list. The explicit string cast searches both tables, so either
 * name in any casing resolves, and the type converter routes its string conversions through the
 * two casts.
 */
using TubeHardware;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using System;

namespace CameraLogic {
  public class nqBayerFilterConverter : TypeConverter {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      return (nqBayerFilter)(string)value;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      return destinationType == typeof(string);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
      // A null value gives null, because the implicit string operator would dereference it.
      if (value != null)
        return (string)(nqBayerFilter)value;
      return null;
    }
  }
  [TypeConverter(typeof(nqBayerFilterConverter))]
  public sealed class nqBayerFilter {
    [XmlIgnore]
    public TubeHardware.nqEyeColorConverter ColorConversionMode { get; }
    private readonly string name;
    private readonly string defaultGUIName;

    /// <summary>
    /// These collections are declared before the instances because static initializers run in
    /// textual order; placed after them, they would still be null when the constructor adds to
    /// them.
    /// </summary>
    static readonly List<string> GUINamesList = new List<string>();
    static string[] GUINamesStrings = null;
    static readonly Dictionary<string, nqBayerFilter> instanceName = new Dictionary<string, nqBayerFilter>();
    static readonly Dictionary<string, nqBayerFilter> instanceGUI = new Dictionary<string, nqBayerFilter>();
    private nqBayerFilter(string name, string GUI, nqEyeColorConverter Mode) {
      this.name = name;
      ColorConversionMode = Mode;
      defaultGUIName = GUI;
      instanceName[name.ToLowerInvariant()] = this;
      instanceGUI[GUI.ToLowerInvariant()] = this;
      GUINamesList.Add(GUI);
    }
    public override string ToString() {
      return name;
    }
    public string ToGuiString() {
      return defaultGUIName;
    }
    public static string[] GUINames() {
      // The array is built once, after all instances exist, and the same array object is returned
      // on each later call.
      if (GUINamesStrings == null)
        GUINamesStrings = GUINamesList.ToArray();
      return GUINamesStrings;
    }

    public static implicit operator string(nqBayerFilter nqBayerFilter) => nqBayerFilter.name;
    public static readonly nqBayerFilter Software3x3 = new nqBayerFilter("SOFTWARE_3X3", "SW 3x3", nqEyeColorConverter.RGB8_Median);
    public static readonly nqBayerFilter Software5x5 = new nqBayerFilter("SOFTWARE_5x5", "SW 5x5", nqEyeColorConverter.RGB8);
    public static readonly nqBayerFilter Hardware3x3 = new nqBayerFilter("HARDWARE_3X3", "HW 3x3", nqEyeColorConverter.RGB8_Interpolated);

    /// <summary>
    /// Declared after Software3x3, so it does not read a field that is still null.
    /// </summary>
    public static readonly nqBayerFilter Default = Software3x3;

    /// <summary>
    /// Blank input gives Default, and "software_3x3" or "sw 3X3" both give Software3x3; any other
    /// string throws InvalidCastException, which ConvertFrom passes on.
    /// </summary>
    public static explicit operator nqBayerFilter(string str) {
      if (string.IsNullOrWhiteSpace(str))
        return Default;
      if (instanceName.TryGetValue(str.ToLowerInvariant(), out nqBayerFilter bayerFilter))
        return bayerFilter;
      if (instanceGUI.TryGetValue(str.ToLowerInvariant(), out bayerFilter))
        return bayerFilter;
      throw new InvalidCastException();
    }
  }
}

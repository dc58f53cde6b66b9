using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace AxxonIntellectSupport
{
    /// <summary>
    ///     The name an enum value is shown by, or the description of a property in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AxxonDisplayNameAttribute : DescriptionAttribute
    {
        /// <summary>
        ///     Names the value or describes the property.
        /// </summary>
        /// <param name="displayName">The text shown</param>
        public AxxonDisplayNameAttribute(string displayName) : base(displayName)
        {
        }
    }

    /// <summary>
    ///     Shows the values of an enum by their <see cref="AxxonDisplayNameAttribute" /> in an editor, and reads them back.
    /// </summary>
    public class AxxonEnumDisplayConverter : EnumConverter
    {
        /// <summary>
        ///     A converter for the enum type.
        /// </summary>
        /// <param name="type">The enum type</param>
        public AxxonEnumDisplayConverter(Type type) : base(type)
        {
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum enumValue)
                return enumValue.EnumListDisplayValue();

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <inheritdoc />
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var match = Enum.GetValues(EnumType).Cast<Enum>().FirstOrDefault(v => v.EnumListDisplayValue() == value as string);
            return match ?? base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    ///     The display text of enum values.
    /// </summary>
    public static class AxxonEnumExtensions
    {
        /// <summary>
        ///     The value's <see cref="AxxonDisplayNameAttribute" />, or its name when it has none.
        /// </summary>
        /// <param name="value">The enum value</param>
        /// <returns>The text to show</returns>
        public static string EnumListDisplayValue(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<AxxonDisplayNameAttribute>()?.Description ?? value.ToString();
        }
    }

    /// <summary>
    ///     The Intellect movement words, by their string id.
    /// </summary>
    public static class StringTable
    {
        private static readonly Dictionary<int, string> s_strings = new Dictionary<int, string>
        {
            { 4649, "up_left" },
            { 4669, "up_right" },
            { 4706, "down_left" },
            { 4734, "down_right" },
            { 4755, "zoom_in" },
            { 4770, "zoom_out" },
            { 4787, "focus_in" },
            { 4804, "focus_out" },
            { 4823, "iris_open" },
            { 4844, "iris_close" },
            { 5266, "zoom" },
            { 5285, "focus" },
            { 5306, "iris" },
        };

        /// <summary>
        ///     The string with the id.
        /// </summary>
        /// <param name="id">The string id</param>
        /// <returns>The string</returns>
        public static string ReadString(int id)
        {
            return s_strings[id];
        }
    }
}

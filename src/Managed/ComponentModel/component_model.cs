/*
 * Lets enum values round-trip through text using either their member names or an alternate name
 * from NameAttribute. BaseEnumConverter does the matching and the naming through reflection.
 * DibEnumConverter<T> binds it to one enum type and wraps it in static Parse and ToString helpers.
 * NameAttribute carries the alternate text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Obratia.Managed.ComponentModel {

// enum converter that also accepts and produces the names given by NameAttribute
public class BaseEnumConverter : EnumConverter {

    public BaseEnumConverter(Type type) : base(type) { }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        string text = value as string;
        if (text != null)
        {
            // GetNames and GetValues list members in the same order, so one index selects both the
            // name and its value.
            string[] names = Enum.GetNames(EnumType);
            Array values = Enum.GetValues(EnumType);
            for (int index = 0; index < names.Length; index++)
            {
                // Per member, the plain name is tried before the attribute name, both
                // case-insensitively; with a member Intra named "I", both "intra" and "i" return
                // Intra.
                if (string.Compare(text, names[index], StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return values.GetValue(index);
                }
                FieldInfo field = EnumType.GetField(names[index]);
                object[] attributes = field.GetCustomAttributes(typeof(NameAttribute), false);
                if (attributes.Length > 0)
                {
                    NameAttribute attribute = attributes[0] as NameAttribute;
                    if (string.Compare(text, attribute.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return values.GetValue(index);
                    }
                }
            }
        }
        // Non-string input, or text matching no member by either name, falls through to
        // EnumConverter's own parsing.
        return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Ignores culture and target type and always returns a string. A value with no defined member
    /// yields a null name, and GetField then throws.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type target)
    {
        string name = Enum.GetName(EnumType, value);
        FieldInfo field = EnumType.GetField(name);
        object[] attributes = field.GetCustomAttributes(typeof(NameAttribute), false);
        object result;
        if (attributes.Length > 0)
        {
            NameAttribute attribute = attributes[0] as NameAttribute;
            result = attribute.Name;
        }
        else
        {
            result = name;
        }
        return result;
    }
}

public class DibEnumConverter<T> : BaseEnumConverter {

    public DibEnumConverter() : base(typeof(T)) { }

    public static object Parse(string text)
    {
        DibEnumConverter<T> converter = new DibEnumConverter<T>();
        return converter.ConvertFromInvariantString(text);
    }

    public static string ToString(object value)
    {
        DibEnumConverter<T> converter = new DibEnumConverter<T>();
        return converter.ConvertToInvariantString(value);
    }
}

[AttributeUsage(AttributeTargets.All)]
public class NameAttribute : Attribute {

    private string name;

    public NameAttribute(string name)
    {
        this.name = name;
    }

    public string Name
    {
        get { return name; }
    }
}
}

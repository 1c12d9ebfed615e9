/*
 * Copies property values between objects by reflection, finds constants by value, and compares
 * objects property by property. The copy routines pair properties through a matcher delegate,
 * which by default compares names, and call a converter delegate when the paired types differ.
 * PropertiesEqual recurses through collections and nested objects.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Evtaria.Common.Reflection
{
    public class ReflectionHelper
{
    public delegate object TypeConverterHandler(object sourceObject, Type targetType);
    public delegate bool IsPropertyMatchHandler(PropertyInfo p1, PropertyInfo p2);

    /// <summary>
    /// Copies all properties from fromObject to toObject.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="fromObject"></param>
    /// <param name="toObject"></param>
    /// <returns></returns>
public static T SetProperties<T>(T fromObject, T toObject)
{
    // Properties come from the static type T, so extra properties of a more derived runtime type
    // are not copied. Reference values are copied as references, not cloned, and read-only
    // properties are skipped.
    PropertyInfo[] properties = typeof(T).GetProperties();
    foreach (PropertyInfo p in properties)
    {
        if (p.CanWrite)
            p.SetValue(toObject, p.GetValue(fromObject, null), null);
    }

    return toObject;
}

/// <summary>
/// Copies all properties from fromObject to toObject. Only properties with same name are copied.
/// </summary>
/// <typeparam name="T"></typeparam>
/// <typeparam name="U"></typeparam>
/// <param name="fromProperties"></param>
/// <param name="toProperties"></param>
/// <param name="fromObject"></param>
/// <param name="toObject"></param>
/// <returns></returns>
public static T SetProperties<T, U>(PropertyInfo[] fromProperties, PropertyInfo[] toProperties, U fromObject, T toObject, TypeConverterHandler typeConverter)
{
    return SetProperties<T, U>(fromProperties, toProperties, fromObject, toObject, new IsPropertyMatchHandler(IsPropertyInfoMatch), typeConverter);
}

/// <summary>
/// Copies all properties from fromObject to toObject. Use your own compare mehthod (delegate).
/// </summary>
/// <typeparam name="T"></typeparam>
/// <typeparam name="U"></typeparam>
/// <param name="fromProperties"></param>
/// <param name="toProperties"></param>
/// <param name="fromObject"></param>
/// <param name="toObject"></param>
/// <param name="matcher"></param>
/// <returns></returns>
public static T SetProperties<T, U>(PropertyInfo[] fromProperties, PropertyInfo[] toProperties, U fromObject, T toObject, IsPropertyMatchHandler matcher, TypeConverterHandler typeConverter)
{
    // Each source property goes to the first writable target property the matcher accepts, and
    // then the inner loop stops.
    foreach (PropertyInfo p1 in fromProperties)
    {
        foreach (PropertyInfo p2 in toProperties)
        {
            if (p2.CanWrite && matcher(p1, p2))
            {
                // When both property types have an element type, such as arrays, nothing is set
                // and the search continues with later target properties.
                object value = p1.GetValue(fromObject, null);

                // not an array:
                if (!p2.PropertyType.HasElementType || !p1.PropertyType.HasElementType)
                {                    
                    // The converter runs only when the types differ, so typeConverter must be
                    // non-null if any matched pair differs. Example: an int source with a long
                    // target calls typeConverter(value, typeof(long)).
                    if (p2.PropertyType != p1.PropertyType)
                        value = typeConverter(value, p2.PropertyType);

                    p2.SetValue(toObject, value, null);
                    break; // because match
                }
            }
        }
    }

    return toObject;
}


private static bool IsPropertyInfoMatch(PropertyInfo p1, PropertyInfo p2)
{
    // Names are compared ordinally and case-sensitively, so "Id" does not match "ID".
    if (p1.Name == p2.Name)
        return true;

    return false;
}

/// <summary>
/// Finds the first accessible constant of type type with the specified value.
/// </summary>
/// <param name="type"></param>
/// <param name="nValue"></param>
/// <returns></returns>
private static FieldInfo FindConstantByValue(Type type, int nValue)
{
    return FindConstantByValue(type, nValue, false);
}

/// <summary>
/// Finds the first accessible constant of type type with the specified value.
/// </summary>
/// <param name="type"></param>
/// <param name="nValue"></param>
/// <param name="bScanInnerClasses"></param>
/// <returns></returns>
private static FieldInfo FindConstantByValue(Type type, int nValue, bool bScanInnerClasses)
{
    // Only public static const fields qualify, inherited ones included. The raw value is compared
    // with a boxed int, so a long constant with the same number never matches, while a member of
    // an int-based enum does.
    FieldInfo fi = type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
        .Where(f => f.IsLiteral && f.GetRawConstantValue().Equals(nValue))
        .FirstOrDefault();

    if (fi != null || !bScanInnerClasses)
    {
        return fi;
    }

    // scan inner classes
    foreach (Type t in type.GetNestedTypes())
    {
        // Only public nested types are scanned, depth first, and the first hit is returned.
        fi = FindConstantByValue(t, nValue, bScanInnerClasses);
        if (fi != null)
        {
            return fi;
        }
    }

    return null;
}


/// <summary>
/// Compares the public proeprties of the two provided objects and returns if the property values are equal for all properties of both objects.
/// </summary>
/// <param name="obj1"></param>
/// <param name="obj2"></param>
/// <returns></returns>
public static bool PropertiesEqual(Object obj1, Object obj2, params string[] ignoreProps)
{
    // Two nulls are equal; a single null is not.
    if (obj1 == null || obj2 == null)
        return obj1 == obj2;
    // Collections are compared element by element in order, so [1, 2] and [2, 1] differ, and a
    // collection never equals a non-collection.
    if (obj1 is ICollection)
    {
        if (!(obj2 is ICollection))
            return false;
        var col1 = new ArrayList(obj1 as ICollection);
        var col2 = new ArrayList(obj2 as ICollection);
        if (col1.Count != col2.Count)
            return false;
        for (int i = 0; i < col1.Count; i++)
        {
            if (!PropertiesEqual(col1[i], col2[i], ignoreProps))
                return false;
        }
        return true;
    }
    if (obj2 is ICollection)
        return false;

    Type type1 = obj1.GetType();
    Type type2 = obj2.GetType();

    if (obj1 is string)
    {
        return (obj2 is string) ? obj1.Equals(obj2) : false;
    }

    // Boxed values are compared through Equals, which also checks the type, so int 1 and long 1
    // are unequal.
    if (type1.IsValueType)
    {
        if (!type2.IsValueType)
            return false;

        if (obj1 != obj2 && obj1 != null && !obj1.Equals(obj2))
            return false;

        return true;
    }

    // Properties are read from obj1's type and looked up by name on obj2's type, which must expose
    // every property that is not ignored. ignoreProps applies by name at every nesting level, and
    // two objects with no public properties compare equal.
    PropertyInfo[] pi1 = type1.GetProperties(BindingFlags.Instance | BindingFlags.Public);
    foreach (PropertyInfo p1 in pi1)
    {
        if (ignoreProps?.Contains(p1.Name) != true)
        {
            Object value1 = type1.GetProperty(p1.Name).GetValue(obj1, null);
            Object value2 = type2.GetProperty(p1.Name).GetValue(obj2, null);

            if (!PropertiesEqual(value1, value2, ignoreProps))
                return false;
        }
    }

    return true;
}
}
}

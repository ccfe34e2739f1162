/*
 * Converts an int to enum T, giving default(T) for undefined values.
 */
using System;

public static class EnumHelper
{
    public static T FromInt<T>(int intVal)
    {
        return Enum.IsDefined(typeof(T), intVal) ? (T)Enum.ToObject(typeof(T), intVal) : default(T);
    }
}

/*
 * Returns every value of an enum type as an array, or an empty array when the type is not an enum.
 */
namespace BelraVex.ObmeRix.Statistics {
    using System;

    public static class GenUtils {
        public static T[] GetEnumValues<T>() {
            return !typeof(T).IsEnum ? new T[0] : (T[])Enum.GetValues(typeof(T));
        }
    }
}

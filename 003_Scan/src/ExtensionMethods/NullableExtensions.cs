/*
 * Returns a nullable value's contents, or the given default when it has none.
 */
namespace Scan.ExtensionMethods
{
    public static class NullableExtensions
    {
        public static T Default<T>(this T? val, T def) where T : struct
        {
            return val ?? def;
        }
    }
}

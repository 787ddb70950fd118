/*
 * Reports whether the bit at a zero-based index, counted from the least significant end, is set.
 */
namespace Scan.ExtensionMethods
{
    public static class IntExtensions
    {
        public static bool GetBit(this int data, int index)
        {
            return (data & (1 << index)) == (1 << index);
        }
    }
}

/*
 * The transfer kinds; Filtered is the zero value, which TransferOptions.Default also picks.
 */
namespace TELSALIA.Logic.TaskWrapper.TaskEngine
{
    public enum TransferType
    {
        Filtered = 0,
        Raw = 1,
        RawDebug = 2,
        Oscilloscope = 3
    }
}

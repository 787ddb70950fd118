/*
 * The printer commands; each value is pinned, so reordering members keeps the numbers.
 */
namespace TELSALIA.Logic.TaskWrapper.Printer
{
    public enum PrinterCommandType
    {
        Reset = 0,
        PrintTestPage = 1
    }
}

/*
 * Picks the transfer target; a zeroed TransferTargetOptions means File, not Memory.
 */
namespace TELSALIA.Logic.TaskWrapper.TaskEngine
{
    public enum TransferTargetType
    {
        File = 0,
        Memory = 1,
        Printer = 2
    }
}

/*
 * Picks which TransferSourceOptions member a transfer reads; a zeroed field means Scanner.
 */
namespace TELSALIA.Logic.TaskWrapper.TaskEngine
{
    public enum TransferSourceType
    {
        Scanner = 0,
        File = 1,
        Memory = 2
    }
}

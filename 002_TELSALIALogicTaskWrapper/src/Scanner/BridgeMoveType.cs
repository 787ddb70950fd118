/*
 * Modes for MoveBridge; ToPosition, pinned to 0, is the only one.
 */
namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    public enum BridgeMoveType
    {
        ToPosition = 0
    }
}

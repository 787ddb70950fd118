namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    /// <summary>
    /// Commands for the scanner device. MoveTable takes a TableMoveType and a position, MoveBridge
    /// a BridgeMoveType and up to three positions.
    /// </summary>
    public enum ScannerCommandType
    {
        Reopen = 0,
        MoveTable = 1,
        MoveBridge = 2
    }
}

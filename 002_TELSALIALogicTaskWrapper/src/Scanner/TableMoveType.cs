/*
 * Table moves for MoveTable and ScannerOptions.tableMoveWhileScanning; a zeroed field reads as
 * None.
 */
namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    public enum TableMoveType
    {
        None = 0,
        ToLeft = 1,
        ToRight = 2,
        ToMiddle = 3,
        ToLeftWhileScanning = 4,
        ToRightWhileScanning = 5
    }
}

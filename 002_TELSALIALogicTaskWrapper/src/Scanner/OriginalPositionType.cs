/*
 * Which end the original is positioned at: left is 0, right is 1.
 */
namespace TELSALIA.Logic.TaskWrapper.Scanner
{
    public enum OriginalPositionType
    {
        EndLeft = 0,
        EndRight = 1
    }
}

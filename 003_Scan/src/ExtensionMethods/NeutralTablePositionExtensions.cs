/*
 * Converts the neutral table position setting into three scanner task values: a plain table move,
 * a move while scanning, and the matching original end position. Each mapping sends Left to the
 * left variant and Right to the right one. Any other value defaults to left without logging.
 */
using Scan.DataTypes.Enums;
using TELSALIA.Logic.TaskWrapper.Scanner;

namespace Scan.ExtensionMethods
{
    public static class NeutralTablePositionExtensions
    {
        public static TableMoveType ToTableMoveType(this NeutralTablePosition position)
        {
            switch (position)
            {
                case NeutralTablePosition.Left:
                    return TableMoveType.ToLeft;
                case NeutralTablePosition.Right:
                    return TableMoveType.ToRight;
                default:
                    return TableMoveType.ToLeft;
            }
        }

        /// <summary>
        /// The original is reported as resting at the end on the same side as the neutral position.
        /// </summary>
        public static OriginalPositionType ToOriginalPositionType(this NeutralTablePosition position)
        {
            switch (position)
            {
                case NeutralTablePosition.Left:
                    return OriginalPositionType.EndLeft;
                case NeutralTablePosition.Right:
                    return OriginalPositionType.EndRight;
                default:
                    return OriginalPositionType.EndLeft;
            }
        }

        /// <summary>
        /// Uses the same side choice as ToTableMoveType, but selects the move variant used during a
        /// scan.
        /// </summary>
        public static TableMoveType ToTableMoveTypeWhileScanning(this NeutralTablePosition position)
        {
            switch (position)
            {
                case NeutralTablePosition.Left:
                    return TableMoveType.ToLeftWhileScanning;
                case NeutralTablePosition.Right:
                    return TableMoveType.ToRightWhileScanning;
                default:
                    return TableMoveType.ToLeftWhileScanning;
            }
        }
    }
}

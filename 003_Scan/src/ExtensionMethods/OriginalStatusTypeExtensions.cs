/*
 * Interprets an original's status for readiness and motion checks. A loaded original is always
 * ready, a moved or at-end original is ready only when AllowMoved is set, and an unknown position
 * or paper jam counts only when AllowUnknown is set. Every other status is not ready.
 */
using Scan.DataTypes.Enums;

namespace Scan.ExtensionMethods
{
    public static class OriginalStatusTypeExtensions
    {
        public static bool IsReady(this OriginalStatusType status, IsReadyOptions options)
        {
            switch (status)
            {
                case OriginalStatusType.ReadyLoaded:
                    return true;
                case OriginalStatusType.ReadyPaperMoved:
                    // The flags combine, so passing both AllowMoved and AllowUnknown accepts all
                    // five of these statuses.
                    return options.HasFlag(IsReadyOptions.AllowMoved);
                case OriginalStatusType.ReadyAtEnd:
                    return options.HasFlag(IsReadyOptions.AllowMoved);
                case OriginalStatusType.NotReadyOriginalPositionUnknown:
                    return options.HasFlag(IsReadyOptions.AllowUnknown);
                case OriginalStatusType.NotReadyPaperJam:
                    return options.HasFlag(IsReadyOptions.AllowUnknown);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the four back-moving statuses count as moving; every other status answers false.
        /// </summary>
        public static bool IsMoving(this OriginalStatusType status)
        {
            switch (status)
            {
                case OriginalStatusType.BackMovingToEndLeft:
                case OriginalStatusType.BackMovingToEndRight:
                case OriginalStatusType.BackMovingToStartLeft:
                case OriginalStatusType.BackMovingToStartRight:
                    return true;
                default:
                    return false;
            }
        }
    }
}

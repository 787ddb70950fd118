using Ctx.Errors;

namespace TELSALIA.Logic.TaskWrapper.ExtensionMethods
{
    public static class TaskResultExtensions
    {
        /// <summary>
        /// The engine module that reports the connection to the scanner.
        /// </summary>
        public const int CommunicationModule = 20;

        /// <summary>
        /// True for every failure of the scanner connection, whatever its category.
        /// </summary>
        public static bool IsCommunicationError(this CtxResult result)
        {
            return !result.IsOK() && result.Module == CommunicationModule;
        }
    }
}

namespace Ctx.Errors
{
    /// <summary>
    /// Results raised by the managed layers themselves rather than by the engine.
    /// </summary>
    public static class CtxLogicErrors
    {
        public const int Module = 1;

        public enum CtxLogicErrorValue
        {
            ERROR_PASS_THROUGH = 1,
            SetScannerSpeedLimitError = 2,
            StoppedByUser = 3,
            AuctionMechanicalFailed = 4
        }

        public static CtxResult CreateCtxResult(CtxLogicErrorValue value)
        {
            // A stop by the user is only a warning; everything else is an error.
            var category = value == CtxLogicErrorValue.StoppedByUser ? CtxErrorCategory.Warning : CtxErrorCategory.Error;
            return CtxResult.Create(Module, (int)value, category);
        }
    }
}

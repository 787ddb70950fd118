/*
 * Event data carrying one CtxResult, set after the args are created.
 */
using Ctx.Errors;

namespace Scan.DataTypes.CustomEventArgs;

public class CtxResultEventArgs : EventArgs
{
    public CtxResult CtxResult { get; set; }
}

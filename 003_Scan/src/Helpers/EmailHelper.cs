using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ctx.Errors;
using CtxLog;
using Scan.Settings;
using TELSALIA.Logic.IO.Email;

namespace Scan.Helpers
{
    public static class EmailHelper
    {
        /// <summary>
        /// Sends the current file as an attachment with the mail settings; without a subject the
        /// file's name is the subject. A cancel gives StoppedByUser; a failure, which SMTP has
        /// logged, gives ERROR_PASS_THROUGH.
        /// </summary>
        public static async Task<CtxResult> Send(SmtpSettings smtp, TemporarySettings temporary, CancellationToken cancellationToken)
        {
            var setup = smtp.ToSetup();
            var file = temporary.CurrentFile.Path;
            setup.Attachments = new List<string> { file };
            if (string.IsNullOrEmpty(setup.Subject))
                setup.Subject = Path.GetFileName(file);

            var result = await SMTP.SendAsync(setup, cancellationToken).ConfigureAwait(true);
            if (result.Success)
                return CtxResult.OK;

            if (cancellationToken.IsCancellationRequested)
                return CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.StoppedByUser);

            Log.WriteLine(Log.Level.Error, $"E-mail to {smtp.To} not sent: {result.Message}");
            return CtxLogicErrors.CreateCtxResult(CtxLogicErrors.CtxLogicErrorValue.ERROR_PASS_THROUGH);
        }
    }
}

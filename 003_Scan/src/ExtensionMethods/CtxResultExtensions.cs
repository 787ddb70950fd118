/*
 * Reports CtxResult errors to the log and to the user. The English text of an error goes to the
 * log. The localized text, replaced for communication errors, goes to a message box. Both are
 * prefixed with the module-value code by FormatText. The overloads that take a
 * SynchronizationContext run this work on that context's thread.
 */
using CtxLog;
using System;
using System.Threading;
using System.Windows;
using Ctx.Errors;
using TELSALIA.Logic.OS;
using TELSALIA.Logic.TaskWrapper;
using TELSALIA.Logic.TaskWrapper.ExtensionMethods;

namespace Scan.ExtensionMethods;

public static class CtxResultExtensions
{
    /// <summary>
    /// Send blocks the caller until the message box is dismissed on the context's thread.
    /// HandleErrorAsync uses Post instead and returns at once.
    /// </summary>
    public static void HandleError(this CtxResult ctxResult, ManagedTask task, SynchronizationContext context)
    {
        context.Send(_ => { ctxResult.HandleError(task); }, null);
    }

    public static void HandleErrorAsync(this CtxResult ctxResult, ManagedTask task, SynchronizationContext context)
    {
        context.Post(_ => { ctxResult.HandleError(task); }, null);
    }

    private static void HandleError(this CtxResult ctxResult, ManagedTask task)
    {
        var errorTexts = task.GetErrorText(ctxResult.Code, 1024);
        ctxResult.HandleError(errorTexts.English, errorTexts.Localized);
    }

    public static void HandleInitializationError(this CtxResult ctxResult)
    {
        // The same resource is read twice: once under the neutral culture for the log, and once
        // under the UI culture for the user.
        var text = Culture.AsNeutral(() => Properties.Resources.CtxResultExtensions_InitializationError);
        ctxResult.HandleError(text, Properties.Resources.CtxResultExtensions_InitializationError);
    }

    private static void HandleError(this CtxResult ctxResult, string englishText, string localizedText)
    {
        ctxResult.WriteLog(englishText);
        var text = ctxResult.ChangeLocalizedText(localizedText);
        if (!localizedText.Equals(text, StringComparison.Ordinal))
        {
            Log.WriteLine(Log.Level.Information, "Changing from: " + localizedText + ", to: " + text);
        }

        ctxResult.ShowMessageBox(text);
    }

    /// <summary>
    /// Communication errors replace the given text with a generic scanner-not-ready message, and
    /// HandleError logs the substitution.
    /// </summary>
    private static string ChangeLocalizedText(this CtxResult ctxResult, string localizedText)
    {
        return ctxResult.IsCommunicationError()
            ? Properties.Resources.MainWindow_ScannerNotReadyCommunicationErrorText
            : localizedText;
    }

    public static void WriteLog(this CtxResult ctxResult, string text, bool cleanupCodeFromText = false)
    {
        var formattedText = ctxResult.FormatText(text, cleanupCodeFromText);
        // Critical results are logged and shown at Warning level; all other categories use Error
        // level.
        var level = ctxResult.Category == CtxErrorCategory.Critical ? Log.Level.Warning : Log.Level.Error;
        Log.WriteLine(level, formattedText);
    }

    private static void ShowMessageBox(this CtxResult ctxResult, string text)
    {
        var formattedText = ctxResult.FormatText(text);
        var image = ctxResult.Category == CtxErrorCategory.Critical ? MessageBoxImage.Warning : MessageBoxImage.Error;
        StyledMessageBox.Show(formattedText, "", MessageBoxButton.OK, image);
    }

    public static string CodeToText(this CtxResult ctxResult)
    {
        return $"{ctxResult.Module}-{ctxResult.Value}";
    }

    /// <summary>
    /// Example with code text "M-5" and cleanupCodeFromText set: "M-5: Lamp" becomes "Lamp", and
    /// the method returns "M-5: Lamp". A blank text yields just "M-5". The colon form is removed
    /// first so no stray colon remains.
    /// </summary>
    public static string FormatText(this CtxResult ctxResult, string text, bool cleanupCodeFromText = false)
    {
        if (cleanupCodeFromText)
        {
            text = text.Replace(ctxResult.CodeToText() + ":", "", StringComparison.OrdinalIgnoreCase);
            text = text.Replace(ctxResult.CodeToText(), "", StringComparison.OrdinalIgnoreCase);
            text = text.Trim();
        }

        if (string.IsNullOrWhiteSpace(text))
        {
            return ctxResult.CodeToText();
        }

        return $"{ctxResult.CodeToText()}: {text}";
    }

    public static string FormatText(this CtxResult ctxResult, ManagedTask task)
    {
        var errorTexts = task.GetErrorText(ctxResult.Code, 1024);
        ctxResult.WriteLog(errorTexts.English);
        return ctxResult.FormatText(errorTexts.Localized);
    }
}

using System.Windows;
using CtxLog;
using Scan.DataTypes.Enums;
using Scan.ExtensionMethods;
using Scan.Helpers;
using Scan.State;
using Scan.Windows;
using TELSALIA.Logic.TaskWrapper;
using TELSALIA.Logic.TaskWrapper.ExtensionMethods;
using TELSALIA.Logic.TaskWrapper.Scanner;

namespace Scan.PropertyInterface;

/// <summary>
/// The scanner as the engine reports it. The fixed facts are read by Update when the engine has
/// opened a scanner; the lever, original and ready status are read from the engine on each call.
/// </summary>
public class ScannerInterface
{
    private readonly ManagedTask task;

    public ScannerInterface(ManagedTask task)
    {
        this.task = task;
    }

    public ScannerFamilyHelper Family { get; private set; } = new ScannerFamilyHelper("", default);
    public string CurrentScannerName { get; private set; } = "";
    public IntPtr CurrentScannerHandle { get; private set; }
    public string FirmwareRelease { get; private set; } = "";
    public string FirmwareVersion { get; private set; } = "";
    /// <summary>
    /// The widest and longest original, in 1/1200 inch.
    /// </summary>
    public int MaxWidth { get; private set; }
    public int MaxLength { get; private set; }
    public bool IsManualLoadSupported { get; private set; }
    public bool IsDemoScanner { get; private set; }

    /// <summary>
    /// Reads the scanner that the engine has open; false when the engine reports none.
    /// </summary>
    public async Task<bool> Update()
    {
        var name = await task.GetPropertyValue<string>(PropertyNames.ScannerName).ConfigureAwait(true);
        if (!name.Result.IsOK())
        {
            Log.WriteLine(Log.Level.Error, $"No scanner: {name.Result}");
            return false;
        }

        CurrentScannerName = name.Value;
        Family = new ScannerFamilyHelper(name.Value, (MechanicalScannerType)await Read(PropertyNames.ScannerType, 0).ConfigureAwait(true));
        CurrentScannerHandle = new IntPtr(await Read(PropertyNames.ScannerHandle, 0L).ConfigureAwait(true));
        FirmwareRelease = await Read(PropertyNames.FirmwareRelease, "").ConfigureAwait(true);
        FirmwareVersion = await Read(PropertyNames.FirmwareVersion, "").ConfigureAwait(true);
        MaxWidth = await Read(PropertyNames.MaxWidth, 0).ConfigureAwait(true);
        MaxLength = await Read(PropertyNames.MaxLength, 0).ConfigureAwait(true);
        IsManualLoadSupported = await Read(PropertyNames.ManualLoadSupported, (byte)0).ConfigureAwait(true) == 1;
        IsDemoScanner = await Read(PropertyNames.DemoScanner, (byte)0).ConfigureAwait(true) == 1;
        Log.WriteLine(Log.Level.Information, $"Scanner: {CurrentScannerName} ({Family.ScannerType}), firmware {FirmwareRelease} {FirmwareVersion}, " +
                                      $"max {MaxWidth}x{MaxLength}, manual load: {IsManualLoadSupported}, demo: {IsDemoScanner}");
        return true;
    }

    public async Task<LampLeverPosition> GetLampLeverPosition()
    {
        return (LampLeverPosition)await Read(PropertyNames.LampLeverPosition, 0).ConfigureAwait(true);
    }

    public async Task<bool> HasLampLeverPosition(LampLeverPosition position)
    {
        return await GetLampLeverPosition().ConfigureAwait(true) == position;
    }

    /// <summary>
    /// A scanner that does not answer reports CommunicationError; log writes the status to the log.
    /// </summary>
    public async Task<OriginalStatusType> GetOriginalStatus(bool log)
    {
        var status = await task.GetPropertyValue<int>(PropertyNames.OriginalStatus).ConfigureAwait(true);
        var originalStatus = status.Result.IsOK() ? (OriginalStatusType)status.Value : OriginalStatusType.CommunicationError;
        if (log)
            Log.WriteLine(Log.Level.Verbose, $"Original status: {originalStatus} ({status.Result})");
        return originalStatus;
    }

    /// <summary>
    /// An original that the options let through is Ready. A table scanner brings a moved original
    /// back itself (ReloadNeeded), while on a feed scanner the user must load it again, as with
    /// every other status that is not ready.
    /// </summary>
    public async Task<ReadyStatusType> GetReadyStatus(IsReadyOptions options)
    {
        var status = await GetOriginalStatus(true).ConfigureAwait(true);
        if (status.IsReady(options))
            return ReadyStatusType.Ready;
        if (status.IsMoving())
            return ReadyStatusType.Moving;
        if (Family.ScannerType.IsTableScanner() &&
            (status == OriginalStatusType.ReadyPaperMoved || status == OriginalStatusType.ReadyAtEnd))
            return ReadyStatusType.ReloadNeeded;
        return ReadyStatusType.UserNeeded;
    }

    /// <summary>
    /// False when the engine refuses the limit.
    /// </summary>
    public async Task<bool> SetSpeedLimit(SpeedLimitType speedLimit)
    {
        var result = await task.SetPropertyValue(PropertyNames.SpeedLimit, (int)speedLimit).ConfigureAwait(true);
        if (!result.IsOK())
            Log.WriteLine(Log.Level.Error, $"SpeedLimit {speedLimit}: {result}");
        return result.IsOK();
    }

    /// <summary>
    /// Waits while the scanner moves the original; true when it is then ready or only needs to move
    /// the table back, false when the user is needed or the wait was cancelled.
    /// </summary>
    public async Task<bool> WaitForScannerReady(CancellationToken cancelToken)
    {
        try
        {
            while (true)
            {
                switch (await GetReadyStatus(IsReadyOptions.None).ConfigureAwait(true))
                {
                    case ReadyStatusType.Ready:
                    case ReadyStatusType.ReloadNeeded:
                        return true;
                    case ReadyStatusType.Moving:
                        await Task.Delay(TimeSpan.FromMilliseconds(100), cancelToken).ConfigureAwait(true);
                        continue;
                    default:
                        return false;
                }
            }
        }
        catch (TaskCanceledException)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns when the move is done; a cancel stops the engine's move and gives false.
    /// </summary>
    public async Task<bool> MoveTable(TableMoveType moveType, int position = 0, CancellationToken cancelToken = default)
    {
        using var registration = cancelToken.Register(() => _ = task.Cancel());
        var result = await task.SendScannerCommand(ScannerCommandType.MoveTable, (int)moveType, position).ConfigureAwait(true);
        if (!result.IsOK())
            Log.WriteLine(Log.Level.Error, $"MoveTable {moveType} to {position}: {result}");
        return result.IsOK() && !cancelToken.IsCancellationRequested;
    }

    public async Task MoveBridge(BridgeMoveType moveType, int position1, int position2, int position3)
    {
        var result = await task.SendScannerCommand(ScannerCommandType.MoveBridge, (int)moveType, position1, position2, position3).ConfigureAwait(true);
        if (!result.IsOK())
            Log.WriteLine(Log.Level.Error, $"MoveBridge {moveType} ({position1}, {position2}, {position3}): {result}");
    }

    /// <summary>
    /// Reopens the scanner after a native call may have used its handle. When it cannot be
    /// reopened the user is asked to connect it, and without a scanner the program closes.
    /// </summary>
    public async Task ReopenScanner(Window owner, SharedState state)
    {
        var result = await task.SendScannerCommand(ScannerCommandType.Reopen).ConfigureAwait(true);
        if (result.IsOK() && await Update().ConfigureAwait(true))
            return;

        Log.WriteLine(Log.Level.Error, $"Reopen: {result}, communication error: {result.IsCommunicationError()}");
        if (!ScannerSearchDialog.Show(owner, state, IsDemoScanner))
            ShutdownHelper.CloseProgramNoScanner();
    }

    private async Task<T> Read<T>(string name, T fallback)
    {
        var value = await task.GetPropertyValue<T>(name).ConfigureAwait(true);
        if (value.Result.IsOK())
            return value.Value;

        Log.WriteLine(Log.Level.Warning, $"{name}: {value.Result}");
        return fallback;
    }
}

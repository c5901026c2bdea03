namespace GalvoTor.Core.Services;

/// <summary>Ready-made repair packs; each returns false when any of its steps failed.</summary>
public interface IQuickFixService
{
    Task<bool> RunPrinterRescuePackAsync(Action<string> log, CancellationToken ct);

    Task<bool> RunNetworkRecoveryAsync(Action<string> log, CancellationToken ct);

    Task<bool> RunWindowsSafeRepairAsync(Action<string> log, CancellationToken ct);
}

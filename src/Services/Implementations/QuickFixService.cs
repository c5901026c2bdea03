/*
 * Runs fixed sequences of Windows command-line repair tools through a shared RepairSteps and
 * reports whether every step in a pack succeeded. Each step is chained with &=, which always
 * evaluates its right side, so a failed step makes the result false but the later steps still run.
 */
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class QuickFixService(IProcessRunner proc) : IQuickFixService
{
    /// <summary>
    /// Built once from the injected process runner; all three packs use this one instance.
    /// </summary>
    private readonly RepairSteps _steps = new(proc);

    public async Task<bool> RunPrinterRescuePackAsync(Action<string> log, CancellationToken ct)
    {
        var ok = await _steps.RestartSpoolerAsync(true, log, ct).ConfigureAwait(false);
        // Runs even when the spooler restart failed, and its result is folded into the same flag.
        ok &= await _steps.RunAsync("pnputil", "/scan-devices", log, ct).ConfigureAwait(false);
        return ok;
    }

    public async Task<bool> RunNetworkRecoveryAsync(Action<string> log, CancellationToken ct)
    {
        var ok = await _steps.RunAsync("ipconfig", "/flushdns", log, ct).ConfigureAwait(false);
        ok &= await _steps.RunAsync("netsh", "winsock reset", log, ct).ConfigureAwait(false);
        ok &= await _steps.RunAsync("netsh", "int ip reset", log, ct).ConfigureAwait(false);
        ok &= await _steps.RunAsync("netsh", "winhttp reset proxy", log, ct).ConfigureAwait(false);
        ok &= await _steps.RenewIpAsync(log, ct).ConfigureAwait(false);
        // The reboot hint is logged only when every network step succeeded; log may be null.
        if (ok)
            log?.Invoke("ℹ️ Khởi động lại máy để hoàn tất reset Winsock / TCP/IP.");
        return ok;
    }

    /// <summary>DISM repairs the component store first, so sfc then has good sources to copy from.</summary>
    public async Task<bool> RunWindowsSafeRepairAsync(Action<string> log, CancellationToken ct)
    {
        var ok = await _steps.RunAsync("DISM", "/Online /Cleanup-Image /RestoreHealth", log, ct).ConfigureAwait(false);
        // Runs after DISM whatever DISM returned; the pack is true only if both tools succeed.
        ok &= await _steps.RunAsync("sfc", "/scannow", log, ct).ConfigureAwait(false);
        return ok;
    }
}

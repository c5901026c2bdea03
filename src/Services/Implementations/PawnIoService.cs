using System.Text.RegularExpressions;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class PawnIoService(IProcessRunner proc) : IPawnIoService
{
    private readonly IProcessRunner _proc = proc;

    public async Task<PawnIoState> GetStateAsync()
    {
        var lines = new List<string>();
        await _proc.RunAsync("sc.exe", "query PawnIO", CancellationToken.None, l => { lock (lines) lines.Add(l); }).ConfigureAwait(false);
        return ParseScQuery(lines);
    }

    /// <summary>`sc query` output: error 1060 = no such service; "4  RUNNING" = running; else installed but stopped.</summary>
    public static PawnIoState ParseScQuery(IEnumerable<string> lines)
    {
        var text = string.Join("\n", lines);
        if (Regex.IsMatch(text, @"\b4\s+RUNNING\b")) return PawnIoState.Running;
        if (text.Contains("1060") || !text.Contains("SERVICE_NAME", StringComparison.OrdinalIgnoreCase)) return PawnIoState.NotInstalled;
        return PawnIoState.Stopped;
    }

    public async Task<bool> InstallAsync(Action<string> log, CancellationToken ct)
    {
        log?.Invoke("⏳ Đang cài PawnIO qua winget…");
        var code = await _proc.RunAsync("winget.exe", "install -e --id namazso.PawnIO --silent --accept-package-agreements --accept-source-agreements", ct, log).ConfigureAwait(false);
        return code == 0 || await GetStateAsync().ConfigureAwait(false) != PawnIoState.NotInstalled;
    }
}

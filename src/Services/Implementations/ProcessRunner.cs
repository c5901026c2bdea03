using System.ComponentModel;
using System.Diagnostics;
using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

public sealed class ProcessRunner : IProcessRunner
{
    public async Task<int> RunAsync(string file, string args, CancellationToken ct, Action<string> onLine)
    {
        try
        {
            if (UsesShell(file))
            {
                Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = true })?.Dispose();
                return 0;
            }

            using var process = new Process
            {
                StartInfo = new ProcessStartInfo(file, args)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                },
            };
            process.OutputDataReceived += (_, e) => { if (e.Data != null) onLine?.Invoke(e.Data); };
            process.ErrorDataReceived += (_, e) => { if (e.Data != null) onLine?.Invoke(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            try
            {
                await process.WaitForExitAsync(ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                try { process.Kill(true); } catch { /* already gone */ }
                throw;
            }

            return process.ExitCode;
        }
        catch (Win32Exception ex)
        {
            onLine?.Invoke($"❌ Không chạy được {file}: {ex.Message}");
            return -1;
        }
    }

    /// <summary>Consoles, control-panel items and URIs (ms-settings:, https://…) open through the shell.</summary>
    private static bool UsesShell(string file) =>
        file.EndsWith(".msc", StringComparison.OrdinalIgnoreCase) ||
        file.EndsWith(".cpl", StringComparison.OrdinalIgnoreCase) ||
        (file.IndexOf(':') > 1 && !Path.IsPathRooted(file));
}

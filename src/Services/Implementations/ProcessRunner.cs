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
                return StartThroughShell(file, args, onLine);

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
            // stdout and stderr arrive on two threads; callers get one line at a time.
            var gate = new object();
            process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (gate) onLine?.Invoke(e.Data); };
            process.ErrorDataReceived += (_, e) => { if (e.Data != null) lock (gate) onLine?.Invoke(e.Data); };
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
        catch (Win32Exception ex) when (ex.NativeErrorCode == ErrorElevationRequired)
        {
            // A program that asks for elevation (netplwiz …) starts through the shell's UAC prompt.
            return StartThroughShell(file, args, onLine);
        }
        catch (Win32Exception ex)
        {
            onLine?.Invoke($"❌ Không chạy được {file}: {ex.Message}");
            return -1;
        }
    }

    private const int ErrorElevationRequired = 740;

    private static int StartThroughShell(string file, string args, Action<string> onLine)
    {
        try
        {
            Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = true })?.Dispose();
            return 0;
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

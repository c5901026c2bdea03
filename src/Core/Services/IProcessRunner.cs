namespace GalvoTor.Core.Services;

public interface IProcessRunner
{
    /// <summary>
    /// Runs a program and waits for it; each output line (stdout and stderr) goes to onLine, one at a time.
    /// .msc / .cpl files and URIs are handed to the shell and not waited for. Returns the exit
    /// code, or -1 when the program could not be started.
    /// </summary>
    Task<int> RunAsync(string file, string args, CancellationToken ct, Action<string> onLine);
}

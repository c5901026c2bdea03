namespace GalvoTor.Core.Services;

/// <summary>The PawnIO driver that lets sensor libraries read chips (temperatures, fans, SPD).</summary>
public interface IPawnIoService
{
    Task<PawnIoState> GetStateAsync();

    /// <summary>winget install namazso.PawnIO; false when winget fails.</summary>
    Task<bool> InstallAsync(Action<string> log, CancellationToken ct);
}

public enum PawnIoState { NotInstalled, Stopped, Running }

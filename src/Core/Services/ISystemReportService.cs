namespace GalvoTor.Core.Services;

public interface ISystemReportService
{
    /// <summary>Writes the lines as a text report on the Desktop; returns the file's path.</summary>
    Task<string> ExportAsync(IReadOnlyList<SpecItem> lines);
}

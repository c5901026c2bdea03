namespace GalvoTor.Core.Services;

public partial interface ISystemConfigService
{
    /// <summary>MemoryCompression from Get-MMAgent; null when it can't be read.</summary>
    Task<bool?> GetMemoryCompressionAsync();
}

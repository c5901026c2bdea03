using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

/// <summary>Windows implementation of ISystemConfigService; each area lives in a partial file.</summary>
public sealed partial class SystemConfigService(IProcessRunner proc) : ISystemConfigService
{
    private readonly IProcessRunner _proc = proc;
}

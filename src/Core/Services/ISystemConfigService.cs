namespace GalvoTor.Core.Services;

/// <summary>
/// System configuration work (BitLocker, cleanup, apps, drivers, network …); each area adds its
/// members in a partial file beside this one.
/// </summary>
public partial interface ISystemConfigService;

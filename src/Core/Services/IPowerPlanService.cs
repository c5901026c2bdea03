namespace GalvoTor.Core.Services;

public interface IPowerPlanService
{
    /// <summary>Name of the active power plan (powercfg /getactivescheme), "" when unknown.</summary>
    Task<string> GetActivePlanNameAsync();
}

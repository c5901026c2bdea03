using GalvoTor.Core.Models;

namespace GalvoTor.Core.Services;

public interface IWindowsRepairService
{
    /// <summary>Every repair offered, Internet and Hardware; new objects on each call.</summary>
    List<RepairOption> GetRepairOptions();

    /// <summary>Runs the options in order, logging each step; false when any step failed.</summary>
    Task<bool> RunRepairsAsync(List<RepairOption> options, Action<string> log);
}

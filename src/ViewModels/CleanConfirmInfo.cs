/*
 * Immutable summary of a pending clean: counts, total bytes, risk warnings and apps to kill.
 */
namespace GalvoTor.App.ViewModels;

public sealed record CleanConfirmInfo(
    int ItemCount,
    long TotalBytes,
    int RiskyCount,
    int ModerateCount,
    IReadOnlyList<string> RiskWarnings,
    IReadOnlyList<string> AppsToKill);

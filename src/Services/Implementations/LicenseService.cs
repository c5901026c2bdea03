using GalvoTor.Core.Services;

namespace GalvoTor.App.Services.Implementations;

/// <summary>Reads SoftwareLicensingProduct once (the query takes seconds) for Windows and Office.</summary>
public sealed class LicenseService : ILicenseService
{
    private const string WindowsAppId = "55c92734-d682-4d71-983e-d6ec3f16059f";
    private const string OfficeAppId = "0ff1ce15-a989-479d-af46-f275c6370663";
    private Task<List<(string AppId, string Name, int Status, long GraceMinutes)>> _products;

    private Task<List<(string AppId, string Name, int Status, long GraceMinutes)>> Products() =>
        _products ??= Task.Run(() => Wmi.Query("SELECT ApplicationID, Name, LicenseStatus, GracePeriodRemaining FROM SoftwareLicensingProduct WHERE PartialProductKey IS NOT NULL")
            .Select(p => (p.Str("ApplicationID").ToLowerInvariant(), p.Str("Name"), (int)p.Long("LicenseStatus"), p.Long("GracePeriodRemaining"))).ToList());

    public async Task<string> GetWindowsLicenseAsync()
    {
        _products = null;
        var win = (await Products().ConfigureAwait(false)).Where(p => p.AppId == WindowsAppId).ToList();
        return win.Count == 0 ? "❌ Windows chưa có khóa sản phẩm" : string.Join("\n", win.Select(Line));
    }

    public async Task<string> GetOfficeLicenseAsync()
    {
        var office = (await Products().ConfigureAwait(false)).Where(p => p.AppId == OfficeAppId).ToList();
        return string.Join("\n", office.Select(Line));
    }

    private static string Line((string AppId, string Name, int Status, long GraceMinutes) p) =>
        $"{(p.Status == 1 ? "✅" : "⚠️")} {p.Name}: {LicenseStatusText(p.Status)}" + (p.Status == 1 && p.GraceMinutes > 0 ? $" (còn {p.GraceMinutes / 1440} ngày)" : "");

    /// <summary>SoftwareLicensingProduct.LicenseStatus in words.</summary>
    public static string LicenseStatusText(int status) => status switch
    {
        0 => "chưa kích hoạt",
        1 => "đã kích hoạt",
        2 => "đang trong thời gian dùng thử",
        3 => "hết hạn gia hạn, cần kích hoạt lại",
        4 => "bản không chính hãng",
        5 => "cần kích hoạt (chế độ thông báo)",
        6 => "gia hạn mở rộng",
        _ => $"trạng thái {status}",
    };
}

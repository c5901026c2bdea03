namespace GalvoTor.Core.Models;

/// <summary>A saved Wi-Fi profile with its key read by <c>netsh wlan show profile key=clear</c>.</summary>
public sealed class WifiSavedProfile
{
    public string Name { get; init; } = "";
    /// <summary>Empty when the profile has no key (open network) or it could not be read.</summary>
    public string Key { get; init; } = "";
    public string Authentication { get; init; } = "";
    /// <summary>Key or a note saying there is none, for display.</summary>
    public string KeyText => string.IsNullOrEmpty(Key) ? "(không có mật khẩu)" : Key;
}

namespace GalvoTor.Core.Models;

/// <summary>A network in range from <c>netsh wlan show networks mode=bssid</c> (strongest BSSID).</summary>
public sealed class WifiAvailableNetwork
{
    public string Ssid { get; init; } = "";
    /// <summary>Signal in percent (0–100) of the strongest access point.</summary>
    public int SignalPercent { get; init; }
    public string Authentication { get; init; } = "";
    public string Band { get; init; } = "";
    public string Channel { get; init; } = "";

    public string SignalText => $"{SignalPercent}%";
    public string DisplayName => string.IsNullOrEmpty(Ssid) ? "(mạng ẩn)" : Ssid;
}

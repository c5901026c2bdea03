namespace GalvoTor.Core.Models;

/// <summary>The Wi-Fi adapter and its current link from <c>netsh wlan show interfaces</c>.</summary>
public sealed class WifiInterfaceInfo
{
    public string Name { get; init; } = "";
    public string Description { get; init; } = "";
    public string PhysicalAddress { get; init; } = "";
    public string State { get; init; } = "";
    public string Ssid { get; init; } = "";
    public string Band { get; init; } = "";
    public string Channel { get; init; } = "";
    public string RadioType { get; init; } = "";
    public string Authentication { get; init; } = "";
    public string ReceiveRateMbps { get; init; } = "";
    public string TransmitRateMbps { get; init; } = "";
    public string Signal { get; init; } = "";
    /// <summary>From System.Net.NetworkInformation for the adapter of the same name.</summary>
    public string IPv4 { get; set; } = "";
    public string Gateway { get; set; } = "";
    public string Dns { get; set; } = "";

    public bool IsConnected => State.Equals("connected", StringComparison.OrdinalIgnoreCase) && Ssid.Length > 0;
}

/*
 * Keeps one proxy URL in a text file under the roaming application data folder and builds HTTP
 * handlers that route through it when it is set.
 */
using System.Net;

namespace GalvoTor.App.Helpers;

/// <summary>
/// Persists a proxy URL locally so the app can reach the network without OS-wide system proxy.
/// File: %AppData%\GalvoTor_Proxy.txt
/// </summary>
public static class NetworkProxyStore
{
    private static string FilePath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalvoTor_Proxy.txt");

    public static string? Load()
    {
        try
        {
            if (!File.Exists(FilePath))
                return null;
            var text = File.ReadAllText(FilePath).Trim();
            // Whitespace-only content, a missing file and any read error all count as no proxy.
            return string.IsNullOrEmpty(text) ? null : text;
        }
        catch
        {
            return null;
        }
    }

    public static void Save(string? proxyUrl)
    {
        try
        {
            // Saving null or blank deletes the file, so Load then returns null. Write and delete
            // errors are silently dropped.
            if (string.IsNullOrWhiteSpace(proxyUrl))
            {
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                return;
            }

            File.WriteAllText(FilePath, proxyUrl.Trim());
        }
        catch
        {
            /* ignore */
        }
    }

    public static HttpMessageHandler CreateHandler()
    {
        var handler = new SocketsHttpHandler();
        var url = Load();
        if (!string.IsNullOrWhiteSpace(url))
        {
            handler.Proxy = new WebProxy(url);
            handler.UseProxy = true;
        }

        return handler;
    }
}

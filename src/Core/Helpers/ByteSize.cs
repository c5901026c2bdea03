/*
 * Divides by 1024 until under 1024 or at TB: 1536 gives 1.5 at KB, so "1.5 KB"; 5000 TB stays
 * "5000 TB".
 */
namespace GalvoTor.Core.Helpers;

public static class ByteSize
{
    /// <summary>1536 → "1.5 KB"; GB / TB keep one decimal.</summary>
    public static string Format(double bytes)
    {
        string[] units = ["B", "KB", "MB", "GB", "TB"];
        var i = 0;
        while (Math.Abs(bytes) >= 1024 && i < units.Length - 1) { bytes /= 1024; i++; }
        return i == 0 ? $"{bytes:0} B" : $"{bytes:0.#} {units[i]}";
    }
}

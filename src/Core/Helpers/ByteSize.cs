namespace GalvoTor.Core.Helpers;

public static class ByteSize
{
    /// <summary>"0 B", "512 KB", "12.3 MB", "1.50 GB".</summary>
    public static string Text(long bytes)
    {
        if (bytes <= 0) return "0 B";
        if (bytes >= 1L << 30) return $"{bytes / (double)(1L << 30):0.00} GB";
        if (bytes >= 1L << 20) return $"{bytes / (double)(1L << 20):0.0} MB";
        if (bytes >= 1L << 10) return $"{bytes / (double)(1L << 10):0} KB";
        return $"{bytes} B";
    }
}

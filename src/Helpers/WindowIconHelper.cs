/*
 * Sets a WinUI window's icon from the first icon.ico found on disk, and does nothing if none
 * exists.
 */
using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using WinRT.Interop;

namespace GalvoTor.App.Helpers;

public static class WindowIconHelper
{
    public static void Apply(Window window)
    {
        var iconPath = ResolveIconPath();
        if (iconPath == null)
            return;

        // The Window is turned into an HWND and then a WindowId to reach its AppWindow, which
        // provides SetIcon.
        var hwnd = WindowNative.GetWindowHandle(window);
        var windowId = Win32Interop.GetWindowIdFromWindow(hwnd);
        AppWindow.GetFromWindowId(windowId)?.SetIcon(iconPath);
    }

    private static string? ResolveIconPath()
    {
        // Paths are tried in order: an Assets folder beside the executable, the executable's own
        // folder, then five directory levels above it.
        var candidates = new[]
        {
            Path.Combine(AppContext.BaseDirectory, "Assets", "icon.ico"),
            Path.Combine(AppContext.BaseDirectory, "icon.ico"),
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "icon.ico")),
        };

        foreach (var path in candidates)
        {
            if (File.Exists(path))
                return path;
        }

        return null;
    }
}

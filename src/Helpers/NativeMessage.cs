/*
 * Shows a blocking Win32 warning message box with no owner window, since the handle passed is
 * zero. The button result is discarded.
 */
using System.Runtime.InteropServices;

namespace GalvoTor.App.Helpers;

internal static class NativeMessage
{
    private const uint MbOk = 0x00000000;
    private const uint MbIconWarning = 0x00000030;

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern int MessageBoxW(nint hWnd, string text, string caption, uint type);

    public static void Warning(string caption, string text) =>
        MessageBoxW(nint.Zero, text, caption, MbIconWarning);
}

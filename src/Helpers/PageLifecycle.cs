/*
 * Runs an async action the first time a page raises Loaded, and writes any failure to a log
 * instead of letting it escape the event handler. RunOnLoaded simply delegates to RunOnLoadedOnce.
 */
using Microsoft.UI.Xaml;

namespace GalvoTor.App.Helpers;

public static class PageLifecycle
{
    public static void RunOnLoaded(FrameworkElement page, Func<CancellationToken, Task> action) =>
        RunOnLoadedOnce(page, action);

    public static void RunOnLoadedOnce(FrameworkElement page, Func<CancellationToken, Task> action)
    {
        // These locals are captured per registration, so each call's action runs at most once even
        // if the page is loaded again.
        var started = false;
        CancellationTokenSource? cts = null;

        page.Loaded += async (_, _) =>
        {
            if (started)
                return;
            started = true;

            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            var token = cts.Token;

            try
            {
                // ConfigureAwait(true) keeps the continuation on the UI thread.
                await action(token).ConfigureAwait(true);
            }
            catch (OperationCanceledException)
            {
                // Page left before work finished.
            }
            catch (Exception ex)
            {
                try
                {
                    // Unhandled exceptions are appended with a timestamp to crash.log in a
                    // GalvoTor folder under local application data. A failure to write the log is
                    // ignored.
                    var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GalvoTor");
                    Directory.CreateDirectory(dir);
                    var path = Path.Combine(dir, "crash.log");
                    File.AppendAllText(path, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] PageLifecycle: {ex}\n");
                }
                catch
                {
                    /* ignore */
                }
            }
        };
    }
}

/*
 * Tells whether another instance already holds a named system-wide mutex. Keep the object alive
 * for the app's lifetime and dispose it to release ownership.
 */
namespace GalvoTor.App.Helpers;

public sealed class SingleInstanceGuard : IDisposable
{
    private readonly Mutex? _mutex;

    public bool IsFirstInstance { get; }

    public SingleInstanceGuard(string name = @"Global\GalvoTor.WinUI3.v3")
    {
        try
        {
            _mutex = new Mutex(true, name, out var created);
            IsFirstInstance = created;
        }
        catch
        {
            IsFirstInstance = false;
        }
    }

    public void Dispose()
    {
        // ReleaseMutex throws when this process does not own the mutex, as in a second instance,
        // hence the catch.
        try { _mutex?.ReleaseMutex(); } catch { /* ignore */ }
        _mutex?.Dispose();
    }
}

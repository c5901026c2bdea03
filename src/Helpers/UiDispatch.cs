/*
 * Runs an action on a DispatcherQueue's thread, inline when already there and otherwise queued. A
 * false TryEnqueue result is ignored, so the action is then dropped.
 */
using Microsoft.UI.Dispatching;

namespace GalvoTor.App.Helpers;

public static class UiDispatch
{
    public static void Run(DispatcherQueue dq, Action action)
    {
        if (dq.HasThreadAccess)
        {
            action();
            return;
        }

        dq.TryEnqueue(() => action());
    }

    public static void SetBusy(DispatcherQueue dq, Action<bool> setter, bool value) =>
        Run(dq, () => setter(value));
}

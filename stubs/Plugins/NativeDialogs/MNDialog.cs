// Stand-in of the native dialogs plug-in: a yes/no dialog that stays open until the host answers it.
using System;

public static class MNDialog
{
    static Action<MNDialogResult> open;

    public static void ShowYesNo(string title, string message, Action<MNDialogResult> onComplete) { open = onComplete; }

    // Host: the user answers the open dialog; false when none is open.
    public static bool Answer(MNDialogResult result)
    {
        Action<MNDialogResult> cb = open;
        open = null;
        if (cb == null) return false;
        cb(result);
        return true;
    }
}

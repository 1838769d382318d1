// Stand-in of the native dialogs plug-in: the result of a dialog.
public enum MNDialogResult { YES, NO }

/// <summary>
/// Kinds of dialog an InfoNotice is given through SetDialogType.
/// </summary>
public enum DialogType {
    NoTime, ReadyQuestion, Pause, Exit
}

/// <summary>
/// Callback signature that receives a single DialogLine, used for dialog-finish notifications.
/// </summary>
public delegate void DialogLineChosenEvent(DialogLine line);

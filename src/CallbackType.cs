/// <summary>
/// Callback lifetime categories, with UNKNOWN as the default zero value.
/// </summary>
public enum CallbackType { UNKNOWN, DISPOSABLE, PERMANENT }

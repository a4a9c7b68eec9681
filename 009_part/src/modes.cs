/// <summary>
/// Modes; for the connection, SHARE reuses the given connection and any other value opens a new
/// one.
/// </summary>
public enum modes{SHARE,PRIVATE,RECREATE}

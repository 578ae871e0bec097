/// <summary>
/// Raised by an ad service when a video closes; skippable tells which kind it was.
/// </summary>
public delegate void OnAdClosedCallback(bool skippable);

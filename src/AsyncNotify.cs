/// <summary>
/// Called with a sub-state of an AsyncState when it finishes or makes progress.
/// </summary>
public delegate void AsyncNotify(AsyncState state);

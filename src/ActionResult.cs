/// <summary>
/// Outcome of an asynchronous cloud or database call.
/// </summary>
public enum ActionResult
{
    Success,
    Failure
}

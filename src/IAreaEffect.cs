/// <summary>
/// Effect notified when a character enters or leaves its area.
/// </summary>
public interface IAreaEffect
{
    void OnAreaEnter(Character c);
    void OnAreaExit(Character c);
}

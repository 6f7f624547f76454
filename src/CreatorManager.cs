/// <summary>
/// Editor manager that holds the currently selected ISelectable item.
/// </summary>
public interface CreatorManager
{
    ISelectable Selection { set; get; }
}

/// <summary>
/// Editor item that can be selected and is told its placement coordinates.
/// </summary>
public interface ISelectable
{
    void PrefabPlaced(Coordinates coor);
    bool Selected { set; }
}

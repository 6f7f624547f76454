/// <summary>
/// The side from which something comes to a cell: Above means it is on top of the cell.
/// </summary>
public enum ApproachDirection
{
    Above,
    Below,
    Left,
    Right
}

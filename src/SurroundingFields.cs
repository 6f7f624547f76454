/// <summary>
/// Ground neighbours of one cell: four sides and four diagonals.
/// </summary>
public struct SurroundingFields
{
    public Ground above;
    public Ground left;
    public Ground right;
    public Ground below;
    public Ground belowLeft;
    public Ground belowRight;
    public Ground aboveLeft;
    public Ground aboveRight;
}

/// <summary>
/// A pair of whole numbers, such as a board's columns and rows.
/// </summary>
public struct Point
{
    public int x, y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

/// <summary>
/// Tile colours, explicitly numbered from Blue 0 to Red 4.
/// </summary>
public enum TileControlColors
{
    Blue = 0,
    Gray = 1,
    Orange = 2,
    Green = 3,
    Red = 4
}

/// <summary>
/// Names four ways to lay out a list, with fixed values.
/// </summary>
public enum ListLayoutDirection {
    Horizontal = 0,
    Vertical = 1,
    Tiled = 2,
    None = 3
}

/// <summary>
/// Lists the four swipe directions, declared in the global namespace.
/// </summary>
public enum SwipeDirection
{
    Up,
    Down,
    Left,
    Right
}

/*
 * Direction names which arrow key moves to the next day tile; WithMode offers Normal or Maximized.
 */
namespace Kalender1.Constants
{
    /// <summary>
    /// Indicates the arrow direction key for moving the LEFT or RIGHT or UP or DOWN to next day tile
    /// </summary>
    public enum Direction
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public enum WithMode
    {
        Normal,
        Maximized
    }
}

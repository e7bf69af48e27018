/*
 * Sort direction, Up or Down; Up is the default value 0.
 */
namespace Kalender1.Entities
{
    public enum SortDir
    {
        Up,
        Down
    }
}

/*
 * Kinds of colour box: ForeGround, Background or Textmarker, with ForeGround as value 0.
 */
namespace Kalender1.Windows
{
    public enum ColorBoxKind
    {
        ForeGround,
        Background,
        Textmarker
    }
}

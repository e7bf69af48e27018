/*
 * Builds one horizontal list row: a sample of the brush's color, then a fixed-width tick column.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Kalender1.Windows
{
    /// <summary>
    /// Listeneintrag im GroupColorSelectDlg: ein Farbkästchen (Hintergrund, Schrift oder Textmarker),
    /// das aktuell gewählte mit einem Haken
    /// </summary>
    public class GroupColorBox : StackPanel
    {
        public GroupColorBox(SolidColorBrush pColor, bool pIsSelected, ColorBoxKind pKind)
        {
            Orientation = Orientation.Horizontal;
            Margin = new Thickness(2.0);
            // The ForeGround kind shows bold text in the color, and every other kind draws a
            // GroupColorBoxKernel with the brush.
            if (pKind == ColorBoxKind.ForeGround)
                Children.Add(new TextBlock { Text = "Abc", Foreground = pColor, FontWeight = FontWeights.Bold, Width = 30.0, TextAlignment = TextAlignment.Center });
            else
                Children.Add(new GroupColorBoxKernel(pColor));
            // Unselected rows get blanks in the same 16-wide column, which keeps the samples
            // aligned.
            Children.Add(new TextBlock { Text = pIsSelected ? " ✔" : "  ", Width = 16.0 });
        }
    }
}

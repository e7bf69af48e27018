using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

// So  eine Klasse mus ich haben, damit der Compiler nicht alle  Klassen,  die er angelegt hat
// x86 und x64, in eine gemeinsame Datei packt!

namespace Kalender1.Utilities
{
  class Dummy : Window
  {
    public void print()
    {
      PrintDialog printDlg = new PrintDialog();

      if (printDlg.ShowDialog() == true)
      {
        PrintCapabilities capabil = printDlg.PrintQueue.GetPrintCapabilities(printDlg.PrintTicket);

        // Starte Skalierung.
        double pageScale = Math.Min(
          capabil.PageImageableArea.OriginWidth,
          capabil.PageImageableArea.OriginHeight);
        double reducedMinMargin = Math.Max(0, MIN_MARGIN - pageScale);

        // Schliesse Rand an.
        Size visibleArea = new Size(
          capabil.PageImageableArea.ExtentWidth - reducedMinMargin * 2,
          capabil.PageImageableArea.ExtentHeight - reducedMinMargin * 2);

        // Uberschusse bei groesseren Seitenverhaeltnissen.
        double scaleFactor = Math.Min(
          visibleArea.Width / this.ActualWidth,
          visibleArea.Height / this.ActualHeight);

        Size printSize = new Size(
          this.ActualWidth * scaleFactor,
          this.ActualHeight * scaleFactor);

        Point position = new Point(
          capabil.PageImageableArea.OriginWidth + reducedMinMargin,
          capabil.PageImageableArea.OriginHeight + reducedMinMargin);

        // Setze Formen
        LayoutTransform = new ScaleTransform(scaleFactor, scaleFactor);

        // Update Ansicht reumliche UI Struktur.
        Measure(printSize);

        Arrange(new Rect(position, printSize));

        printDlg.PrintVisual(this, "JobDescription");
      }
    }

    int MIN_MARGIN = 10;
  }
}

/*
 * Prints the calendar window on a single page. A print dialog picks the printer, and the printer's
 * imageable area gives the origin and size. A PrintViewUC sized to that area minus the user's
 * margins is then placed on a FixedPage and sent as a one-page FixedDocument.
 * PrintCalendarViaFixedDoc stores the window and the settings in static fields that CreateFixDoc
 * reads, so CreateFixDoc only works after those are set. A second, private routine instead scales
 * the window's month grid with a layout transform and prints that visual directly.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Kalender1.Entities;
using Kalender1.UserControls;
using Kalender1.Windows;

namespace Kalender1.Handler {
    /// <summary>
    ///   Diese Klasse enthält die verschiedenen Druckfunktionen für den Kalender und das Logbuch
    /// </summary>
    internal static class Printing {
        /// <summary>
        /// Converts millimetres to WPF units of 1/96 inch: 96 / 25.4 ≈ 3.78, so 5 mm is about 18.9
        /// units.
        /// </summary>
        public const double DOTS_PER_MM = 3.78;

        //Zur Sicherheit werden die Ränder definiert, da einige Drucker den unteren Rand nicht bedrucken.
        public const int MRG_MM_DEFAULT = 5;    //Default-Wert für die Einstellung der Randdicke bei Kalender-Druck
        public const int MRG_MM_MIN = 0;        //Minimum desgl.
        public const int MRG_MM_MAX = 40;       //Maximum desgl.
        public const double OFFS_X_MM = 4.5;
        public const double OFFS_Y_MM = 6;

        /// <summary>
        /// Set on each PrintCalendarViaFixedDoc call and read by CreateFixDoc and
        /// PrintCalendarViaPrintVisual; they keep referring to the last printed window afterwards.
        /// </summary>
        private static CalendarWdw _calWdw;
        private static PrintUserSettings _printCalInfo;

        /// <summary>
        ///   Funktion für das Drucken der Windows-Kalender (DIN A4 quer,2, oder komplett)
        /// </summary>
        /// <param name = "pCalWdw">Der aktuelle Kalender</param>
        public static bool PrintCalendarViaFixedDoc(CalendarWdw pCalWdw, PrintUserSettings pPrintCalendarInfo) {
            _calWdw = pCalWdw;
            _printCalInfo = pPrintCalendarInfo;
            // Stays false when the dialog is cancelled or portrait printing is declined.
            bool isOk = false;
            PrintDialog printDialog = new PrintDialog();
            if(printDialog.ShowDialog() == true) {
                // Queries the selected printer with the ticket chosen in the dialog, so paper size
                // and orientation from the dialog are reflected in the area below.
                PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                //Bis WPF Rev 3 wurde als OriginPoint immer (capabilities.OrientedPageImageableArea.OriginWidth,
                //capabilities.OrientedPageImageableArea.OriginHeight) genommen. Jetzt wird an den genaueren Werten geruckelt

                PageImageableArea area = capabilities.PageImageableArea;
                // A taller than wide imageable area counts as portrait; a square one is printed
                // without asking.
                if(area.ExtentHeight > area.ExtentWidth) {
                    MessageBoxResult res = PrivoVan.MsgBoxes.Question("Wirklich im Hochformat drucken ?");
                    if(res == MessageBoxResult.No)
                        return isOk;
                }
                // The origin is the offset of the printable region from the paper corner; the
                // control is placed relative to it below.
                Point origin = new Point(area.OriginWidth, area.OriginHeight);
                Size printSize = new Size(area.ExtentWidth, area.ExtentHeight);

                FixedDocument doc = CreateFixDoc(origin, printSize);
                // The page size is the imageable extent rather than the full paper, matching the
                // FixedPage size set in CreateFixDoc.
                doc.DocumentPaginator.PageSize = printSize;
                printDialog.PrintDocument(doc.DocumentPaginator, "Kalender1-Druck");
                // True means the document was handed to the print queue; it does not wait for the
                // printer.
                isOk = true;
            }
            return isOk;
        }

        private static FixedDocument CreateFixDoc(Point pOrigin, Size pPrintSize) {
            FixedDocument fixedDoc = new FixedDocument();
            PageContent pageContent = new PageContent();
            FixedPage fixedPage = new FixedPage();

            fixedPage.Width = pPrintSize.Width;
            fixedPage.Height = pPrintSize.Height;

            // The margins are subtracted from the extent in the same WPF units, so the settings
            // must hold device-independent units, not millimetres.
            double offsLeft = _printCalInfo.Margin.Left;
            double offsRight = _printCalInfo.Margin.Right;
            double offsTop = _printCalInfo.Margin.Top;
            double offsBottom = _printCalInfo.Margin.Bottom;

            // With a width of 1083 and left and right margins of 19, the view gets 1083 - 19 - 19
            // = 1045. If the margins add up to more than the extent, the value turns negative, and
            // the Size constructor rejects it with an exception.
            double printWidth = pPrintSize.Width - offsLeft - offsRight;
            double printHeight = pPrintSize.Height - offsTop - offsBottom;
            Size size = new Size(printWidth, printHeight);

            PrintViewUC printViewUC = new PrintViewUC(_calWdw, _printCalInfo, size);
            fixedPage.Children.Add(printViewUC);
            // The left edge lies at origin plus left margin, so the right edge ends at origin plus
            // extent minus right margin.
            FixedPage.SetLeft(printViewUC, pOrigin.X + offsLeft);
            FixedPage.SetTop(printViewUC, pOrigin.Y + offsTop);
            // The page is never shown on screen, so it gets an explicit measure, arrange and
            // layout pass; without this pass the view would have no size and would print empty.
            fixedPage.Measure(pPrintSize);
            fixedPage.Arrange(new Rect(new Point(0, 0), pPrintSize));
            fixedPage.UpdateLayout();
            pageContent.Child = fixedPage;
            fixedDoc.Pages.Add(pageContent);
            return fixedDoc;
        }



        /// <summary>
        ///   Alternativer Ansatz: Skalierung via grdMonthCals.LayoutTransform
        ///   Dieser Ansatz funktioniert gut, aber im High Dots Per Inch(DPI),
        ///   kleinere Schriften werden weg-gerundet.
        ///   Besser als alternativ-Ansatz geeignet, das leere Randstreifen
        ///   wg. unbedruckbarar Ränder auftauchen.
        ///   Mit diesem Ansatz wird Kalender1 über das gesamte Blatt gestreckt -
        ///   also auch im Hochformat, was mir nicht schmeckt.
        ///   
        ///   Dem Ansatz fehlt immer noch der ohere rechte Ecke
        /// </summary>
        private static void PrintCalendarViaPrintVisual() {
            // The extra offsets are in WPF units: 40 on the left and 10 at the top, taken out of
            // the usable width and height below.
            Thickness offset = new Thickness(40, 10, 0, 0);
            PrintDialog printDialog = new PrintDialog();
            if(printDialog.ShowDialog() == true) {
                PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                //Bis WPF (noch) Rev 3 wurde als OriginPoint immer (capabilities.OrientedPageImageableArea.OriginWidth,
                //capabilities.OrientedPageImageableArea.OriginHeight) genommen. Jetzt wird an den genaueren Werten geruckelt
                //(capabilities.PageImageableArea.OriginWidth,capabilities.PageImageableArea.OriginHeight);
                Point origin = new Point(capabilities.PageImageableArea.OriginWidth + offset.Left, capabilities.PageImageableArea.OriginHeight + offset.Top);
                double wPageSize = capabilities.PageImageableArea.ExtentWidth - offset.Left - offset.Right;
                double hPageSize = capabilities.PageImageableArea.ExtentHeight - offset.Top - offset.Bottom;

                // Enlarging the grid size by 10% in width and 3% in height lowers the scale
                // factors. A page width of 1000 and a grid width of 800 give 880 and a factor of
                // about 1.136.
                double wCalSize = _calWdw.grdMonthCals.ActualWidth * 1.1;
                double hCalSize = _calWdw.grdMonthCals.ActualHeight * 1.03;

                // The two factors are computed independently, so the grid is stretched to fill
                // both directions and its aspect ratio is not kept.
                double wFactor = wPageSize / wCalSize;
                double hFactor = hPageSize / hCalSize;

                // The transform acts on the live grid in the window, so the screen shows the
                // scaled grid until the transform is reset below.
                _calWdw.grdMonthCals.LayoutTransform = new ScaleTransform(wFactor, hFactor);

                //size that your want to print
                Size size = new Size(wPageSize, hPageSize);
                // Measures within the reduced size, then arranges at the shifted origin with the
                // full extent.
                _calWdw.grdMonthCals.Measure(size);

                Size sz = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);
                _calWdw.grdMonthCals.Arrange(new Rect(origin, sz));
                printDialog.PrintVisual(_calWdw.grdMonthCals, "First Fit to Page WPF Print");
                // Resetting the transform returns the window's grid to its normal on-screen size.
                _calWdw.grdMonthCals.LayoutTransform = null;

            }
        }

    }
}

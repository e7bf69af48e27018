/*
 * Previews a print view in a bordered window. The margins become padding, and the view is scaled
 * to fit 70 % of the primary screen. DoPrint tells the caller whether the user chose Print rather
 * than Close.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Kalender1.Data;
using Kalender1.UserControls;


namespace Kalender1.Windows
  { //====================
  public partial class PrintPreviewDlg : Window
    { //==================
    public bool DoPrint { get; set; }

    //==================
    public PrintPreviewDlg(PrintViewUC pPrintView, Thickness pMargin)
      { //-------------
      InitializeComponent();

      brdPrintView.Child = pPrintView;
      brdPrintView.Padding = pMargin;
      // The smaller fit factor wins. E.g. on a 1920×1080 screen, a 794×1123 view with 20 margins
      // gives 1344/834 ≈ 1.61 and 756/1163 ≈ 0.65, so the zoom is 0.65.
      double lZoomWidth = (SystemParameters.PrimaryScreenWidth * 0.7) / (pPrintView.Width + pMargin.Left + pMargin.Right);
      double lZoomHeight = (SystemParameters.PrimaryScreenHeight * 0.7) / (pPrintView.Height + pMargin.Top + pMargin.Bottom);

      double lZoom = (lZoomWidth < lZoomHeight) ? lZoomWidth : lZoomHeight;
      brdPrintView.LayoutTransform = new ScaleTransform(lZoom, lZoom);

      DoPrint = false;
      } //--------------

    //================
    private void btnClose_Click(object sender, RoutedEventArgs e)
      { //-------------
      // Detaching frees the view from the border so it can be placed in another container
      // afterwards.
      brdPrintView.Child = null;

      Close();
      } //-------------

    //================
    private void btnPrint_Click(object sender, RoutedEventArgs e)
      { //------------
      brdPrintView.Child = null;

      // This is the only place DoPrint becomes true.
      DoPrint = true;
      Close();
      } //-------------
    } //=================
  } //=============

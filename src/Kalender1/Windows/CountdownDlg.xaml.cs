/*
 * Shows the remaining days with a buy option; the window is its own DataContext so the XAML can
 * bind DaysLeftText, and a body TextBlock from resources is inserted as the second child of
 * stpMain.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kalender1.Windows
{
  /// <summary>
  /// Interaktionslogik für CountdownDlg.xaml
  /// </summary>
  public partial class CountdownDlg : Window
  {
    public string DaysLeftText
    {
      get
      {
        int l = Handler.ExpirationChecker.DaysLeft;
        // Values of 1 or less, including 0, use the singular "Tag".
        return l > 1 ? $"{l} Tage" : $"{l} Tag";
      }
    }

    public CountdownDlg()
    {
      InitializeComponent();

      TextBlock tblBody = FindResource("CsuDlg_tbl_Body") as TextBlock;
      stpMain.Children.Insert(1, tblBody);

      this.DataContext = this;
    }

    private void btnBuy_Click(object sender, RoutedEventArgs e)
    {
      BuyMailDlg buyRequestDlg = new BuyMailDlg();
      buyRequestDlg.ShowDialog();
      if (buyRequestDlg.Bought)
        this.Close();
    }

    private void btnDecideLater_Click(object sender, RoutedEventArgs e)
    {
    }
  }
}

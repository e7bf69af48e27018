/*
 * Shows German help as a FlowDocument in a reader, with Ctrl+F bound to the reader's search. The
 * help dictionary is merged into the window's resources before InitializeComponent, so that
 * FindResource can find the document. Closing only hides the window, so the same instance can be
 * shown again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Kalender1.Utilities;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;
using Kalender1.Windows;

namespace Kalender1.Windows
{
  public partial class HelpUpgradeWdw : Window
  {
    const double WIDTH_PROZ = 50;
    string _errorText;
    public HelpUpgradeWdw()
    {
      // If the merge fails, a warning is shown and InitializeComponent is skipped, leaving the
      // window without content.
      bool bOk  = MergeHelpResDict();
      if (!bOk)
      {
        PrivoVan.MsgBoxes.Warning(_errorText);
      }
      else
      {
        CommandBindings.Add(new CommandBinding(ApplicationCommands.Find, HandleFindExecuted));
        ApplicationCommands.Find.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));
        InitializeComponent();
        flowDocReader.Document = FindResource("HelpK1_FlowDoc") as FlowDocument;

        // Width is WIDTH_PROZ percent of the primary screen width, so half of it.
        Width = SystemParameters.PrimaryScreenWidth * WIDTH_PROZ / 100;
      }
    }

    public bool MergeHelpResDict()
    {
      bool bOk = true;
      _errorText = null;
      ResourceDictionary dict = new ResourceDictionary();
      string sPath = @"..\ResourcesLanguages\HelpK1_de.xaml";
      try
      {
        dict.Source = new Uri(sPath, UriKind.Relative);
        Resources.MergedDictionaries.Add(dict);
      }
      catch (Exception ex)
      {
       _errorText = ex.Message;
       bOk = false;
      }
    
      return bOk;
    }
 
 
 
    /// <summary>
    /// Cancelling the close and hiding keeps the instance reusable.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
      Hide();
      e.Cancel = true;
     }

    private void HandleFindExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      flowDocReader.Find();
    }

    private void hplCalender1_Click(object sender, RoutedEventArgs e)
    {
      Hyperlink hpl = sender as Hyperlink;
      try
      {
        // The link URL comes from the TG text table; any error from Process.Start is shown in a
        // message box.
        if (hpl != null) Process.Start(TG.get("Gen_K1ApplUrl"));
      }
      catch (Exception ex)
      {
        MessageBox.Show("Ups <" + ex.Message +">");
      }
    }
  }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using Kalender1.Utilities;

namespace Kalender1.Windows
{
  /// <summary>
  /// Hilfedialog für Kalender1, FlowDocument, in resources ausgelagert
  /// </summary>
  public partial class HelpWdw : Window
  {

    #region Constants and Fields
    //------------------
    private const double HEIGHT_PROZ = 85d;
    //in Prozent
    private const double RATIO = 0.9222972972972973;
    //Ratio beim Resizen, Breite zu Höhe
    //

    //for msgBox in constructer, method MergeHelpResDict
    private String _errorText;
    //------------------
    #endregion

    #region Construction
    //------------------
    public HelpWdw()
    {
      //Hier wird die Resource included.
      bool includeOk = MergeHelpResDict();
      if (!includeOk)
      {
        PrivoVan.MsgBoxes.Warning(_errorText);
      }
      else
      {
        this.CommandBindings.Add(new CommandBinding(
          ApplicationCommands.Find,
          new ExecutedRoutedEventHandler(HandleFindExecuted)));
        ApplicationCommands.Find.InputGestures.Add(
          new KeyGesture(Key.F, ModifierKeys.Control));
        //
        InitializeComponent();
        //Hilfe-Dokument aus der eingebundenen Resource anzeigen
        flowDocReader.Document = this.FindResource("HelpK1_FlowDoc") as FlowDocument;

        this.Height = SystemParameters.PrimaryScreenHeight * HEIGHT_PROZ / 100;
        this.Width = this.Height * RATIO;

        //Hide download link
        btnK1DownloadLink.Visibility = Visibility.Hidden;
      }
    }

    /// <summary>
    /// Hilfe-Dokument per Resource einlesen
    /// </summary>
    public bool MergeHelpResDict()
    {
      bool retValue = true;
      _errorText = null;
      ResourceDictionary helpResDict = new ResourceDictionary();
      String resDictName = "..\\ResourcesLanguages\\HelpK1_de.xaml";
      try
      {
        helpResDict.Source = new Uri(resDictName, UriKind.Relative);
        Resources.MergedDictionaries.Add(helpResDict);
      }
      catch (Exception ex)
      {
        _errorText = ex.Message;
        return false;
      }
      return retValue;
    }
    //------------------
    #endregion

    #region Event-Handling
    //------------------
    /// <summary>
    /// Hide the help dialog instead of closing it
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      this.Hide();
      e.Cancel = true;
    }

    //------------------
    #endregion

    #region Find
    //"Find-Dialog", solange die Bibliothek von MS noch nicht gefixt ist.
    private void HandleFindExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      flowDocReader.Find();
    }
    //------------------
    #endregion

    #region Hyperlink
    //------------------
    //Hyperlink-Event
    private void hplCalender1_Click(object sender, RoutedEventArgs e)
    {
      Hyperlink hl = sender as Hyperlink;
      try
      {
        if (hl != null) Process.Start(TG.get("Gen_K1ApplUrl"));
      }
      catch (Exception ex)
      {
        MessageBox.Show("Ups <" + ex.Message + ">");
      }
    }
    //------------------
    #endregion
  }// class HelpWdw
}

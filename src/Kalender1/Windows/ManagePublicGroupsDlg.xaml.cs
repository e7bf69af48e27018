/*
 * A dialog to reorder, activate, filter and remove the entries of Global.PublicGroupFileInfos,
 * editing that shared collection directly. Its actions are routed commands bound in the
 * constructor, plus click handlers that move entries up and down. The selection handler keeps
 * _pgfi pointing at the selected entry, which the toggle and filter handlers act on. Each change
 * sets _dataChanged and raises PropertyChanged, so bindings on this window, which is its own
 * DataContext, refresh the accept button and the toggle text. Confirmed tells the caller whether
 * the dialog was closed by saving or by deleting a file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Kalender1.Utilities;
using Kalender1.Entities;
using Kalender1.Data;

namespace Kalender1.Windows
{
  /// <summary>
  /// Interaktionslogik für ManagePublicGroupsDlg.xaml
  /// </summary>
  public partial class ManagePublicGroupsDlg : Window, INotifyPropertyChanged
  {
    /// <summary>
    /// Default view over the shared collection, refreshed after list changes so the list view shows
    /// the new order and removed entries.
    /// </summary>
    System.Windows.Data.CollectionView _cvw;
    /// <summary>
    /// Set by every edit and never reset after construction; read through BtnAcceptEnabled and
    /// DataChanged.
    /// </summary>
    bool _dataChanged;

    public ManagePublicGroupsDlg( PublicGroupFileInfo pPgfi )
    {
      // Open is reused for activate/deactivate, Cut for deleting the file from disk and Find for
      // the filter.
      this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Open, ActivateDeactivateCmdH, ActivateDeactivateCanExec ) );

      // Binds the Delete key as a gesture of the shared Delete command.
      ApplicationCommands.Delete.InputGestures.Add( new KeyGesture( Key.Delete ) );
      this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Delete, DeleteFromListCmdH, DeleteFromListCanExec ) );
      this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Cut, DeletePhysCmdH, DeletePhysCanExec ) );

      this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Find, FilterCmdH, FilterCanExec ) );
      this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Save, SaveCmdH ) );
      this.CommandBindings.Add( new CommandBinding( ApplicationCommands.Close, CloseCmdH ) );

      InitializeComponent();
      // Limits the window to 90 percent of the primary screen height, for example 972 on a height
      // of 1080.
      this.MaxHeight = SystemParameters.PrimaryScreenHeight * 90.0 / 100.0;

      lvwPublicGroupFileInfos.ItemsSource = Global.PublicGroupFileInfos.FileInfos;
      _cvw = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView( Global.PublicGroupFileInfos.FileInfos );
      lvwPublicGroupFileInfos.SelectionMode = SelectionMode.Single;
      // Selects the given entry, or the first one when none is given; an empty list leaves nothing
      // selected.
      if( lvwPublicGroupFileInfos.Items.Count > 0 )
      {
        if( pPgfi != null )
        {
          lvwPublicGroupFileInfos.SelectedItem = pPgfi;
        }
        else
        {
          lvwPublicGroupFileInfos.SelectedIndex = 0;
        }
      }
      _dataChanged = false;
      this.Confirmed = false;
      this.DataContext = this;
      // 3,600,000 milliseconds keeps the filter button tooltip open for up to one hour.
      ToolTipService.SetShowDuration( btnFilter, 3600000 );
    }

    /// <summary>
    /// The selected entry, set by the selection handler; it keeps its last value when the selection
    /// becomes empty.
    /// </summary>
    private PublicGroupFileInfo _pgfi = null;

    #region Kommandos

    #region Activate/Deactivate
    /// <summary>
    /// Switches Aktiv to Deaktiviert; every other status becomes Aktiv. The notifications update
    /// the accept button and the toggle button's text and tooltip.
    /// </summary>
    private void ActivateDeactivateCmdH( object sender, ExecutedRoutedEventArgs e )
    {
      if( _pgfi.Status == PublicGroupFileInfo.StatusE.Aktiv )
      {
        _pgfi.Status = PublicGroupFileInfo.StatusE.Deaktiviert;
      }
      else
      {
        _pgfi.Status = PublicGroupFileInfo.StatusE.Aktiv;
      }
      _dataChanged = true;
      PropChanged( "BtnAcceptEnabled" );
      PropChanged( "BtnAcDeacText" );
      PropChanged( "BtnAcDeacTooltip" );
    }

    private void ActivateDeactivateCanExec( object sender, CanExecuteRoutedEventArgs e )
    {
      e.CanExecute = ( lvwPublicGroupFileInfos != null && lvwPublicGroupFileInfos.SelectedIndex >= 0 );
    }
    #endregion


    #region Delete From List
    /// <summary>
    /// Removes the entry at the selected index after asking; the list view index is used as the
    /// position in Global.PublicGroupFileInfos. Only a No answer cancels.
    /// </summary>
    private void DeleteFromListCmdH( object sender, ExecutedRoutedEventArgs e )
    {
      int pos = lvwPublicGroupFileInfos.SelectedIndex;
      if( pos < 0 )
        return;

      MessageBoxResult mbr = ApplUtil.QuestionBox( TG.get( "OEGR_QstReallyRemoveFromList", Global.PublicGroupFileInfos[pos].GroupNameDisplayed ), TG.get( "Gen_BetterAsked" ) );
      if( mbr == MessageBoxResult.No )
        return;

      Global.PublicGroupFileInfos.DeleteFileInfo( pos );
      _dataChanged = true;
      _cvw.Refresh();

      PropChanged( "BtnAcceptEnabled" );
      PropChanged( "BtnAcDeacText" );
      PropChanged( "BtnAcDeacTooltip" );
    }

    private void DeleteFromListCanExec( object sender, CanExecuteRoutedEventArgs e )
    {
      e.CanExecute = ( lvwPublicGroupFileInfos != null && lvwPublicGroupFileInfos.SelectedIndex >= 0 );
    }
    #endregion


    #region Delete From Disk
    /// <summary>
    /// Deletes only own local files, after asking. It then removes the entry from the list too,
    /// sets Confirmed and closes the dialog.
    /// </summary>
    private void DeletePhysCmdH( object sender, ExecutedRoutedEventArgs e )
    {
      if( lvwPublicGroupFileInfos == null )
        return;

      PublicGroupFileInfo pgfi = lvwPublicGroupFileInfos.SelectedItem as PublicGroupFileInfo;
      if( pgfi == null )
        return;
      if( pgfi.IsOwn && !pgfi.IsInternetFile )
      {
        MessageBoxResult mbr = ApplUtil.QuestionBox( TG.get( "OEGR_QstReallyDeletePhys", pgfi.Path ), TG.get( "Gen_BetterAsked" ) );
        if( mbr == MessageBoxResult.Yes )
        {
          try
          {
            // The file is deleted first; if this throws, the catch shows the message and the list
            // and dialog stay unchanged.
            System.IO.File.Delete( pgfi.Path );
            _dataChanged = true;
            _cvw.Refresh();
            PropChanged( "BtnAcceptEnabled" );

            int pos = lvwPublicGroupFileInfos.SelectedIndex;
            if( pos < 0 )
              return;

            Global.PublicGroupFileInfos.DeleteFileInfo( pos );
            _dataChanged = true;
            _cvw.Refresh();

            PropChanged( "BtnAcceptEnabled" );
            PropChanged( "BtnAcDeacText" );
            PropChanged( "BtnAcDeacTooltip" );

            this.Confirmed = true;

            this.Close();
          }
          catch( Exception ex )
          {
            ApplUtil.ErrorMsgBox( ex.Message, "Fehler beim Löschen" );
          }
        }
      }
    }

    /// <summary>
    /// Besides enabling the command, shows the disk delete button only for own local files. Without
    /// a selection it returns early and CanExecute stays false.
    /// </summary>
    private void DeletePhysCanExec( object sender, CanExecuteRoutedEventArgs e )
    {
      if( lvwPublicGroupFileInfos == null )
        return;

      PublicGroupFileInfo pgfi = lvwPublicGroupFileInfos.SelectedItem as PublicGroupFileInfo;
      if( pgfi == null )
        return;

      if( !pgfi.IsInternetFile && pgfi.IsOwn )
      {
        btnDeleteFromDisk.Visibility = Visibility.Visible;
      }
      else
      {
        btnDeleteFromDisk.Visibility = Visibility.Hidden;
      }
      e.CanExecute = pgfi.IsOwn;
    }
    #endregion


    #region Filter
    private void FilterCmdH( object sender, ExecutedRoutedEventArgs e )
    {
      // Offers the current filter for editing; only an OK result passes the new text to SetFilter.
      StringInputDlg sid = new StringInputDlg( TG.get( "OEGR_ChangeFilter" ), TG.get( "OEGR_FilterGroupFor", _pgfi.GroupNameDisplayed ), _pgfi.Filter, null, TG.get( "OEGR_TT_Filter" ) );
      sid.ShowDialog();
      if( sid.DialogResult == true )
      {
        _pgfi.SetFilter( sid.InputText );
        _dataChanged = true;
        PropChanged( "BtnAcceptEnabled" );
      }
    }

    private void FilterCanExec( object sender, CanExecuteRoutedEventArgs e )
    {
      e.CanExecute = ( lvwPublicGroupFileInfos != null && lvwPublicGroupFileInfos.SelectedIndex >= 0 );
    }
    #endregion


    #region SaveCmd
    private void SaveCmdH( object sender, ExecutedRoutedEventArgs e )
    {
      // Save and Close only set Confirmed and close; the edits are already in the shared
      // collection.
      Confirmed = true;
      Close();
    }
    #endregion


    #region CloseCmd
    private void CloseCmdH( object sender, ExecutedRoutedEventArgs e )
    {
      Confirmed = false;
      Close();
    }
    #endregion


    #endregion



    private void btnUp_Click( object sender, RoutedEventArgs e )
    {
      int pos = lvwPublicGroupFileInfos.SelectedIndex;
      if( pos > 0 )
      {
        // Reversing two elements swaps the entry with its predecessor: at pos 3, entries 2 and 3
        // swap and the selection moves to 2.
        Global.PublicGroupFileInfos.FileInfos.Reverse( pos - 1, 2 );
        lvwPublicGroupFileInfos.SelectedIndex = pos - 1;
        // Called directly so _pgfi and the up/down buttons match the new index.
        lvwPublicGroupFileInfos_SelectionChanged( null, null );
        _dataChanged = true;
        PropChanged( "BtnAcceptEnabled" );
        _cvw.Refresh();
      }
    }

    private void btnDown_Click( object sender, RoutedEventArgs e )
    {
      int pos = lvwPublicGroupFileInfos.SelectedIndex;
      // The upper bound ensures that pos + 1 exists before swapping.
      if( pos >= 0 && pos < Global.PublicGroupFileInfos.FileInfos.Count - 1 )
      {
        Global.PublicGroupFileInfos.FileInfos.Reverse( pos, 2 );
        lvwPublicGroupFileInfos.SelectedIndex = pos + 1;
        lvwPublicGroupFileInfos_SelectionChanged( null, null );
        _dataChanged = true;
        PropChanged( "BtnAcceptEnabled" );
        _cvw.Refresh();
      }
    }

    private void lvwPublicGroupFileInfos_MouseDoubleClick( object sender, MouseButtonEventArgs e )
    {
      // A double click toggles the status like the Open command.
      if( lvwPublicGroupFileInfos.SelectedIndex >= 0 )
        ActivateDeactivateCmdH( null, null );
    }

    private void lvwPublicGroupFileInfos_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      int pos = lvwPublicGroupFileInfos.SelectedIndex;
      if( pos >= 0 )
      {
        _pgfi = Global.PublicGroupFileInfos[lvwPublicGroupFileInfos.SelectedIndex];

        // Both buttons start enabled, then the first entry disables up and the last disables down;
        // a single entry disables both.
        btnUp.IsEnabled = btnDown.IsEnabled = true;
        if( pos == 0 )
          btnUp.IsEnabled = false;
        if( pos == lvwPublicGroupFileInfos.Items.Count - 1 )
          btnDown.IsEnabled = false;

        PropChanged( "BtnAcDeacText" );
        PropChanged( "BtnAcDeacTooltip" );
      }
    }

    /// <summary>
    /// Sets the button content straight from _pgfi's status, so _pgfi must already be set.
    /// </summary>
    private void SetBtnAcDeactivateContent()
    {
      if( _pgfi.Status == PublicGroupFileInfo.StatusE.Aktiv )
        btnActivateDeactivate.Content = TG.get( "OEGR_DeactivateGroup" );
      else
        btnActivateDeactivate.Content = TG.get( "OEGR_ActivateGroup" );
    }

    #region PropertyChanged

    void PropChanged( string propertyName )
    {
      if( PropertyChanged != null )
      {
        PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Properties
    public bool BtnAcceptEnabled
    {
      get { return _dataChanged; }
    }

    public string BtnAcDeacText
    {
      get
      {
        // With no entry selected, the deactivate text is shown.
        if( _pgfi == null || ( _pgfi != null && _pgfi.Status == PublicGroupFileInfo.StatusE.Aktiv ) )
        {
          return TG.get( "OEGR_DeactivateGroup" );
        }
        else
        {
          return TG.get( "OEGR_ActivateGroup" );
        }
      }
    }

    public string BtnAcDeacTooltip
    {
      get
      {
        if( _pgfi == null || ( _pgfi != null && _pgfi.Status == PublicGroupFileInfo.StatusE.Aktiv ) )
        {
          return TG.get( "OEGR_TT_DeactivateGroup" );
        }
        else
        {
          return TG.get( "OEGR_TT_ActivateGroup" );
        }
      }
    }

    /// <summary>
    /// True after Save or after deleting a file from disk; false after Close.
    /// </summary>
    public bool Confirmed { get; private set; }
    public bool DataChanged { get { return _dataChanged; } }
    #endregion

  }
}

/*
 * Handles the calendar window's menu and context-menu commands. Most handlers open a dialog, read
 * its result flags, then change the shared window state (_calEntryData, _allGroups, _selGroups,
 * _selEntries, _lastSelectedGroup, _calTimParams). After a change they redraw with the lightest
 * step that fits. DoRefreshCalendarLight follows navigation, DoUpdateCalendar with
 * CreateGroupSelectorsUCs or DoUpdateGroupSelectors follows selection changes, and
 * DoRefreshCalendar or CreateCalendarWdw follows data reloads. Changes to public group file infos
 * are written with SaveToXMLFile before the redraw. Handlers fed by a group selector's context
 * menu take the group from e.Source, either as a GroupSelectorUC's Group or through its Tag used
 * as an index into _calEntryData.
 */
using PrivoVan;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Dialogs;
using Kalender1.Entities;
using Kalender1.Handler;
using Kalender1.UserControls;
using Kalender1.Utilities;
using Kalender1.Windows.ViewModel;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Xml.Serialization;

namespace Kalender1.Windows
{
  public partial class CalendarWdw : Window, INotifyPropertyChanged
  {
    /// <summary>
    /// Shows NewGroupDlg for the given group and kind. A null Group afterwards means nothing was
    /// created, so the method returns without touching state. Otherwise the group is selected
    /// (once, never duplicated in _selGroups) and becomes the last selected group, then the
    /// calendar and the group selectors are rebuilt.
    /// </summary>
    private void NewGroupExecuted(Group pGroup, Group.Kinds pGroupKind)
    {
      NewGroupDlg newGroupDlg = new NewGroupDlg(this._calEntryData, pGroup, pGroupKind);
      newGroupDlg.ShowDialog();
      if (newGroupDlg.Group == null)
        return;
      // The Contains check keeps _selGroups free of duplicates when the dialog returns a group
      // that is already selected.
      if (!this._selGroups.Contains(newGroupDlg.Group))
      {
        newGroupDlg.Group.IsSelected = true;
        this._selGroups.Add(newGroupDlg.Group);
      }
      CalUserSetup setup = this.CreateCurrentUserSetup();
      this._lastSelectedGroup = newGroupDlg.Group;
      this.DoUpdateCalendar();
      this.CreateGroupSelectorsUCs();
    }

    /// <summary>
    /// Picks a group by falling through four sources in order. First the right-clicked
    /// GroupSelectorUC if its group is not public. Then the single selected group if exactly one is
    /// selected and it is not public. Then _lastSelectedGroup, then the first group in
    /// _calEntryData. The last two fallbacks do not check IsPublic. The result is null only when
    /// all four sources are empty.
    /// </summary>
    private Group GetPrivateGroupToTreat(ExecutedRoutedEventArgs pEvArgs)
    {
      Group group = null;
      GroupSelectorUC groupSelectorUc = pEvArgs == null ? null : pEvArgs.Source as GroupSelectorUC;
      if (groupSelectorUc != null && !groupSelectorUc.Group.IsPublic)
        group = groupSelectorUc.Group;
      else if (this._selGroups != null && this._selGroups.Count == 1 && !this._selGroups[0].IsPublic)
        group = this._selGroups[0];
      else if (this._lastSelectedGroup != null)
        group = this._lastSelectedGroup;
      else if (this._calEntryData.Groups.Count > 0)
        group = this._calEntryData.Groups[0];
      return group;
    }

    private void HandleLanguageSetupCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
    }

    private void HandleCalendarSettingsCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      new CalendarOptionsDlg(Global.CalendarOptions).ShowDialog();
    }

    /// <summary>
    /// The dialog ends in one of three ways. UseAndSaveSetupDone stores and saves the work setup.
    /// UseSetupDone applies it for this session only. Neither flag set leaves the current colors
    /// untouched.
    /// </summary>
    private void HandleColorSetupCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      ColorSetupDlg colorSetupDlg = new ColorSetupDlg(Global.ColorSetup);
      colorSetupDlg.ShowDialog();
      if (colorSetupDlg.UseAndSaveSetupDone)
      {
        Global.ColorSetup = colorSetupDlg.WorkSetup;
        // Consts.Setup runs after the new ColorSetup is assigned and before the window is rebuilt
        // with CreateCalendarWdw(null, null).
        Global.ColorSetup.SaveToXML();
        Consts.Setup();
        CreateCalendarWdw(null, null);
      }
      else
      {
        if (!colorSetupDlg.UseSetupDone)
          return;
        Global.ColorSetup = colorSetupDlg.WorkSetup;
        Consts.Setup();
        CreateCalendarWdw(null, null);
      }
    }

    private void HandleRefreshCalendarCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this.DoRefreshCalendar();
    }

    /// <summary>
    /// GetVersions(true) failing reports NewVersionChecker.Error. If the running version is
    /// current, the version show file is deleted and an info box appears. Otherwise
    /// CheckNewVersionDlg offers the newer version.
    /// </summary>
    private void HandleCheckVersionCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (!NewVersionChecker.GetVersions(true))
      {
        MsgBoxes.Error(TG.get("Msg_ErrorGettingCurVersion") + "\n" + NewVersionChecker.Error);
      }
      else
      {
        if (NewVersionChecker.RunningIsCurrent())
        {
          NewVersionChecker.DeleteVersionShowFile();
          MsgBoxes.Info(TG.get("Msg_ThisIsCurVersion"));
        }
        else
        {
          CheckNewVersionDlg checkNewVersionDlg = new CheckNewVersionDlg(NewVersionChecker.RunningVersion, NewVersionChecker.CurrentVersion);
          checkNewVersionDlg.ShowDialog();
          NewVersionChecker.DeleteVersionShowFile();
          // When the dialog reports that a download started, this window closes; otherwise nothing
          // else happens.
          if (!checkNewVersionDlg.DownloadStarted)
            return;
          this.Close();
        }
      }
    }

    private void HandlePrintCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      new PrintCalendarDlg(this).ShowDialog();
    }

    /// <summary>
    /// The SearchStartDlg is created once and kept in _dlgSearchStart, so later searches show the
    /// same instance. DoSearch false means the user cancelled.
    /// </summary>
    private void HandleSearchCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this._dlgSearchStart == null)
        this._dlgSearchStart = new SearchStartDlg(Searcher.SearchRange.All);
      this._dlgSearchStart.ShowDialog();
      if (!this._dlgSearchStart.DoSearch)
        return;
      if (!this._dlgSearchStart.SearchForGroup)
      {
        // LateLoadAllGroups is called before the Searcher is built, so the search runs after all
        // groups have been loaded.
        this._calEntryData.LateLoadAllGroups();
        List<Entry> entries = new Searcher(this._dlgSearchStart.SearchText, this._dlgSearchStart.OptionCaseSensitive, this._dlgSearchStart.OptionCommentsToo, null).Search();
        if (entries != null && entries.Count > 0)
        {
          // One hit opens the entry editor directly. Two or more hits open SearchResultDlg, and no
          // hits give an info message.
          if (entries.Count == 1)
          {
            this.HandleEditEntry(entries[0]);
            return;
          }
          new SearchResultDlg(entries, this).ShowDialog();
        }
        else
          MsgBoxes.Info(TG.get("Msg_NoEntriesFound"));
      }
      else
      {
        // Group search matches substrings of group names. Without case sensitivity both sides are
        // lowercased, so the search text "ferien" matches a group named "Sommerferien".
        bool optionCaseSensitive = this._dlgSearchStart.OptionCaseSensitive;
        string searchText = optionCaseSensitive ? this._dlgSearchStart.SearchText : this._dlgSearchStart.SearchText.ToLower();
        List<Group> foundGroups = new List<Group>();
        foreach (Group group in this._allGroups)
        {
          if (optionCaseSensitive)
          {
            if (group.Name.Contains(searchText))
              foundGroups.Add(group);
          }
          else if (group.Name.ToLower().Contains(searchText))
            foundGroups.Add(group);
        }
        // A match replaces the whole selection. Every group is deselected, the found groups are
        // selected, entry and row selections are cleared, and the first match becomes
        // _lastSelectedGroup before the selectors and calendar are redrawn.
        if (foundGroups.Count > 0)
        {
          foreach (Group group in this._allGroups)
            group.IsSelected = false;
          foreach (Group group in foundGroups)
            group.IsSelected = true;
          this._selGroups.Clear();
          this._selGroups.AddRange(foundGroups);
          this._selEntries.Clear();
          this._selectedCalRows.Clear();
          this._lastSelectedGroup = foundGroups.First();
          this.ResetPreSelection();
          this.DoUpdateGroupSelectors();
          this.DoUpdateCalendar();
        }
        else
          MsgBoxes.Info(TG.get("Msg_NoGroupFound"));
      }
    }

    private void HandleHelpCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The help window is created on first use and reused afterwards.
      if (this._helpWdw == null)
        this._helpWdw = new HelpWdw();
      this._helpWdw.ShowDialog();
    }

    private void HandleUpgradeCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (this._helpUpgradeWdw == null)
        this._helpUpgradeWdw = new HelpUpgradeWdw();
      this._helpUpgradeWdw.ShowDialog();
    }

    private void HandleBuyRequestCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      BuyMailDlg buyMailDlg = new BuyMailDlg();
      buyMailDlg.ShowDialog();
    }

    private void HandleImportKeyFileCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      ExpirationChecker.ImportKeyFile();
    }

    /// <summary>
    /// LoadNewDiskFileInfo returning false means no file was taken, so nothing changes. The user
    /// setup is captured before LoadEntries so the rebuilt window keeps the current view settings.
    /// </summary>
    private void HandleLoadFromDiskCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (!Global.PublicGroupFileInfos.LoadNewDiskFileInfo())
        return;
      CalUserSetup calUserSetup = this.CreateCurrentUserSetup();
      this._calEntryData.LoadEntries();
      this.CreateCalendarWdw(this._calEntryData.Groups, calUserSetup);
      // File errors do not stop the rebuild; they are only shown afterwards as a warning if
      // ErrorText is non-empty.
      if (Global.PublicGroupFileInfos.ErrorText.Length <= 0)
        return;
      MsgBoxes.Warning(Global.PublicGroupFileInfos.ErrorText, TG.get("Gen_FileError"));
    }

    /// <summary>
    /// The dialog is prefilled with LastUrl, and the entered URL is stored back as LastUrl even
    /// when loading fails. Success is judged by HasError, not by the return value of
    /// LoadNewNetFileInfo.
    /// </summary>
    private void HandleLoadFromNetCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      LoadFromNetDlg loadFromNetDlg = new LoadFromNetDlg(Global.PublicGroupFileInfos.LastUrl);
      loadFromNetDlg.ShowDialog();
      if (loadFromNetDlg.DialogResult != true)
        return;
      Global.PublicGroupFileInfos.LoadNewNetFileInfo(loadFromNetDlg.Url, loadFromNetDlg.Filter);
      Global.PublicGroupFileInfos.LastUrl = loadFromNetDlg.Url;
      if (!Global.PublicGroupFileInfos.HasError)
      {
        CalUserSetup calUserSetup = this.CreateCurrentUserSetup();
        this._calEntryData.LoadEntries();
        this.CreateCalendarWdw(this._calEntryData.Groups, calUserSetup);
      }
      else
        MsgBoxes.Error(Global.PublicGroupFileInfos.ErrorText);
    }

    private void CanExecuteLoadFromNetCmd(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = Global.WorkingInternetConnection;
    }

    /// <summary>
    /// LoadFromK1deDlg reports problems through Error right after construction, before it is shown.
    /// In that case only an error message appears. Otherwise a confirmed dialog's Url and Filter
    /// are passed to LoadNewNetFileInfo, and a true result reloads entries and rebuilds the window
    /// with the captured user setup.
    /// </summary>
    private void HandleLoadFromK1AllExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      LoadFromK1deDlg loadFromK1deDlg = new LoadFromK1deDlg(string.Empty);
      if (!loadFromK1deDlg.Error)
      {
        loadFromK1deDlg.ShowDialog();
        if (loadFromK1deDlg.DialogResult != true)
          return;
        if (Global.PublicGroupFileInfos.LoadNewNetFileInfo(loadFromK1deDlg.Url, loadFromK1deDlg.Filter))
        {
          CalUserSetup calUserSetup = this.CreateCurrentUserSetup();
          this._calEntryData.LoadEntries();
          this.CreateCalendarWdw(this._calEntryData.Groups, calUserSetup);
        }
        else
          MsgBoxes.Error(Global.PublicGroupFileInfos.ErrorText);
      }
      else
        MsgBoxes.Error(TG.get("Msg_ErorrLoadingCal1ContentPage") + "\n\n" + loadFromK1deDlg.ErrorText);
    }

    private void CanExecuteLoadFromK1AllCmd(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = Global.WorkingInternetConnection;
    }

    /// <summary>
    /// Same flow as HandleLoadFromK1AllExecuted, with TG.get("Gen_Ferien") passed to the dialog
    /// instead of an empty string.
    /// </summary>
    private void HandleLoadFromK1FerienExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      LoadFromK1deDlg loadFromK1deDlg = new LoadFromK1deDlg(TG.get("Gen_Ferien"));
      if (!loadFromK1deDlg.Error)
      {
        loadFromK1deDlg.ShowDialog();
        if (loadFromK1deDlg.DialogResult != true)
          return;
        if (Global.PublicGroupFileInfos.LoadNewNetFileInfo(loadFromK1deDlg.Url, loadFromK1deDlg.Filter))
        {
          CalUserSetup calUserSetup = this.CreateCurrentUserSetup();
          this._calEntryData.LoadEntries();
          this.CreateCalendarWdw(this._calEntryData.Groups, calUserSetup);
        }
        else
          MsgBoxes.Error(Global.PublicGroupFileInfos.ErrorText);
      }
      else
        MsgBoxes.Error(TG.get("Msg_ErorrLoadingCal1ContentPage") + "\n\n" + loadFromK1deDlg.ErrorText);
    }

    private void CanExecuteLoadFromK1Ferien(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = Global.WorkingInternetConnection;
    }

    /// <summary>
    /// Same flow as HandleLoadFromK1AllExecuted, with TG.get("Gen_Sport") passed to the dialog.
    /// </summary>
    private void HandleLoadFromK1SportExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      LoadFromK1deDlg loadFromK1deDlg = new LoadFromK1deDlg(TG.get("Gen_Sport"));
      if (!loadFromK1deDlg.Error)
      {
        loadFromK1deDlg.ShowDialog();
        if (loadFromK1deDlg.DialogResult != true)
          return;
        if (Global.PublicGroupFileInfos.LoadNewNetFileInfo(loadFromK1deDlg.Url, loadFromK1deDlg.Filter))
        {
          CalUserSetup calUserSetup = this.CreateCurrentUserSetup();
          this._calEntryData.LoadEntries();
          this.CreateCalendarWdw(this._calEntryData.Groups, calUserSetup);
        }
        else
          MsgBoxes.Error(Global.PublicGroupFileInfos.ErrorText);
      }
      else
        MsgBoxes.Error(TG.get("Msg_ErorrLoadingCal1ContentPage") + "\n\n" + loadFromK1deDlg.ErrorText);
    }

    private void CanExecuteLoadFromK1Sport(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = Global.WorkingInternetConnection;
    }

    /// <summary>
    /// _menuControlPanelClick decides where the target group comes from. When it is set it is
    /// cleared and no group is preselected. Otherwise a GroupSelectorUC source supplies the group
    /// through its Tag index.
    /// </summary>
    private void HandleLoadFromOutlookCalendarExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Group selGroup = null;
      if (!this._menuControlPanelClick)
      {
        GroupSelectorUC groupSelectorUc = null;
        if (e != null)
          groupSelectorUc = e.Source as GroupSelectorUC;
        if (groupSelectorUc != null)
          selGroup = this._calEntryData[(int) groupSelectorUc.Tag];
      }
      else
        this._menuControlPanelClick = false;
      LoadFromOutlookCalendarDlg fromOutlookCalendarDlg = new LoadFromOutlookCalendarDlg(Global.BasicSetup, selGroup);
      fromOutlookCalendarDlg.ShowDialog();
      // The dialog's setup is saved whenever DataChanged is set, even if the user then declines to
      // load.
      if (fromOutlookCalendarDlg.DataChanged)
      {
        Global.BasicSetup = fromOutlookCalendarDlg.Setup;
        Global.BasicSetup.SaveToXML();
      }
      if (!fromOutlookCalendarDlg.DoLoadFromOutlookCalendar)
        return;
      Group group = CalendarStarter.CalEntryData.LoadOutlookEntries();
      if (group == null)
      {
        MsgBoxes.Error(CalendarStarter.CalEntryData.ErrorText);
      }
      else
      {
        // An empty result only triggers an info message; the empty group is still added and
        // selected.
        if (group.Entries.Length == 0)
          MsgBoxes.Info(TG.get("Msg_NoEntriesInTimeSpan"));
        // The Contains checks let a repeated load reuse the same group object without adding it
        // twice to _allGroups or _selGroups.
        if (!this._allGroups.Contains(group))
          this._allGroups.Add(group);
        if (!this._selGroups.Contains(group))
          this._selGroups.Add(group);
        this._calEntryData.SetOutlookGroup(group);
        this._calEntryData.DataChanged = true;
        group.IsSelected = true;
        this._lastSelectedGroup = group;
        this.DoUpdateCalendar();
        this.CreateGroupSelectorsUCs();
      }
    }

    private void CanExecuteLoadFromOutlookCalendar(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// Resolves the target group the same way as the load handler. When the command comes from the
    /// menu flag, _lastSelectedGroup is used, and without one a warning is shown and nothing is
    /// exported. Empty groups are refused, and export only happens after a Yes to the confirmation.
    /// </summary>
    private void HandleWriteToOutlookCalendarExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Group group = null;
      if (!this._menuControlPanelClick)
      {
        GroupSelectorUC groupSelectorUc = null;
        if (e != null)
          groupSelectorUc = e.Source as GroupSelectorUC;
        if (groupSelectorUc != null)
          group = this._calEntryData[(int) groupSelectorUc.Tag];
      }
      else
      {
        this._menuControlPanelClick = false;
        if (this._lastSelectedGroup != null)
        {
          group = this._lastSelectedGroup;
        }
        else
        {
          MsgBoxes.Warning("Bitte die zu exportierende Gruppe auswählen !");
          return;
        }
      }
      if (group.Entries.Length == 0)
      {
        MsgBoxes.Warning(TG.get("Msg_EmptyGroup"));
      }
      else
      {
        if (MsgBoxes.Question(TG.get("Msg_GroupXReallyExportToOL", group.Name)) != MessageBoxResult.Yes)
          return;
        if (this._calEntryData.ExportGroupToOutLook(group))
          MsgBoxes.Info(TG.get("Msg_GroupXExportedToOutlook", group.Name));
        else
          MsgBoxes.Error(this._calEntryData.ErrorText);
      }
    }

    private void CanExecuteWriteToOutlookCalendar(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// The || short-circuit means MakePublicGroupToPrivate is called only after a Yes answer. The
    /// calendar is refreshed only when that conversion returns true.
    /// </summary>
    private void HandleMakePublGroupPrivCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      if (groupSelectorUc == null)
        return;
      PublicGroupFileInfo publGrFiInfo = groupSelectorUc.Group.PublGrFiInfo;
      if (MsgBoxes.Question(TG.get("Msg_QstGroupToMadePrivate", groupSelectorUc.Group.Name), TG.get("Gen_Yes"), TG.get("Gen_No")) != MessageBoxResult.Yes || !this._calEntryData.MakePublicGroupToPrivate(groupSelectorUc.Group))
        return;
      this.DoRefreshCalendar();
    }

    /// <summary>
    /// The clicked selector's file info, or null, is handed to the dialog. Without DataChanged
    /// nothing happens. A confirmed dialog saves the file infos. A cancelled one replaces
    /// Global.PublicGroupFileInfos with the copy reloaded from the XML file, and both paths end
    /// with a refresh.
    /// </summary>
    private void HandleManagePublicGroupsCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      PublicGroupFileInfo fileInfo = groupSelectorUc == null ? null : groupSelectorUc.Group.PublGrFiInfo;
      ManagePublicGroupsDlg managePublicGroupsDlg = new ManagePublicGroupsDlg(fileInfo);
      managePublicGroupsDlg.ShowDialog();
      if (!managePublicGroupsDlg.DataChanged)
        return;
      if (managePublicGroupsDlg.Confirmed)
        Global.PublicGroupFileInfos.SaveToXMLFile();
      else
        Global.PublicGroupFileInfos = PublicGroupFileInfos.LoadFromXMLFile();
      this.DoRefreshCalendar();
    }

    private void HandleMovePublicGroupToLeftCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      if (groupSelectorUc == null)
        return;
      Group group = this._calEntryData[(int) groupSelectorUc.Tag];
      if (group == null)
        return;
      PublicGroupFileInfo publGrFiInfo = group.PublGrFiInfo;
      if (publGrFiInfo == null)
        return;
      // Index 0 is already leftmost, and -1 means the info is not in the list; both stop here.
      int index = Global.PublicGroupFileInfos.FileInfos.IndexOf(publGrFiInfo);
      if (index <= 0)
        return;
      // Reverse over two elements swaps neighbours. With index 2, Reverse(1, 2) swaps positions 1
      // and 2. The same swap is applied to _allGroups so the selector order follows the file
      // order.
      Global.PublicGroupFileInfos.FileInfos.Reverse(index - 1, 2);
      Global.PublicGroupFileInfos.SaveToXMLFile();
      int groupIndex = this._allGroups.IndexOf(group);
      if (groupIndex > 0)
        this._allGroups.Reverse(groupIndex - 1, 2);
      this.CreateGroupSelectorsUCs();
    }

    /// <summary>
    /// Enabled only for a selector whose group has a file info at list position 1 or later.
    /// </summary>
    private void CanExecuteMovePublicGroupToLeftCmd(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      PublicGroupFileInfo publGrFiInfo = groupSelectorUc == null ? null : groupSelectorUc.Group.PublGrFiInfo;
      if (publGrFiInfo == null)
        return;
      e.CanExecute = Global.PublicGroupFileInfos.FileInfos.IndexOf(publGrFiInfo) > 0;
    }

    private void HandleMovePublicGroupToRightCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      if (groupSelectorUc == null)
        return;
      Group group = this._calEntryData[(int) groupSelectorUc.Tag];
      if (group == null)
        return;
      PublicGroupFileInfo publGrFiInfo = group.PublGrFiInfo;
      if (publGrFiInfo == null)
        return;
      // The last position cannot move right. With Count 5, index 4 returns here, while index 2
      // calls Reverse(2, 2) and swaps positions 2 and 3.
      int index = Global.PublicGroupFileInfos.FileInfos.IndexOf(publGrFiInfo);
      if (index <= -1 || index >= Global.PublicGroupFileInfos.Count - 1)
        return;
      Global.PublicGroupFileInfos.FileInfos.Reverse(index, 2);
      Global.PublicGroupFileInfos.SaveToXMLFile();
      int groupIndex = this._allGroups.IndexOf(group);
      if (groupIndex > -1)
        this._allGroups.Reverse(groupIndex, 2);
      this.CreateGroupSelectorsUCs();
    }

    /// <summary>
    /// Enabled while the file info's position is below Count - 1.
    /// </summary>
    private void CanExecuteMovePublicGroupToRightCmd(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      PublicGroupFileInfo publGrFiInfo = groupSelectorUc == null ? null : groupSelectorUc.Group.PublGrFiInfo;
      if (publGrFiInfo == null)
        return;
      e.CanExecute = Global.PublicGroupFileInfos.FileInfos.IndexOf(publGrFiInfo) < Global.PublicGroupFileInfos.Count - 1;
    }

    private void HandleGroupFilterCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      PublicGroupFileInfo publGrFiInfo = groupSelectorUc == null ? null : groupSelectorUc.Group.PublGrFiInfo;
      if (publGrFiInfo == null)
        return;
      // The input dialog is prefilled with the current filter. Only a confirmed dialog applies the
      // new text, saves the file infos and refreshes.
      StringInputDlg stringInputDlg = new StringInputDlg(TG.get("CngFil_Titel"), TG.get("CngFil_FilterLabel", publGrFiInfo.DsplPathUrl), publGrFiInfo.Filter, null, TG.get("OEGR_TT_Filter"));
      stringInputDlg.ShowDialog();
      if (stringInputDlg.DialogResult != true)
        return;
      publGrFiInfo.SetFilter(stringInputDlg.InputText);
      Global.PublicGroupFileInfos.SaveToXMLFile();
      this.DoRefreshCalendar();
    }

    private void GroupFilterCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void DeaktivatePubGroupsCmdEH(object sender, ExecutedRoutedEventArgs e)
    {
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      PublicGroupFileInfo publGrFiInfo = groupSelectorUc == null ? null : groupSelectorUc.Group.PublGrFiInfo;
      if (publGrFiInfo == null)
        return;
      // Toggles the status. Aktiv becomes Deaktiviert, and any other status becomes Aktiv.
      if (publGrFiInfo.Status == PublicGroupFileInfo.StatusE.Aktiv)
        publGrFiInfo.Status = PublicGroupFileInfo.StatusE.Deaktiviert;
      else
        publGrFiInfo.Status = PublicGroupFileInfo.StatusE.Aktiv;
      Global.PublicGroupFileInfos.SaveToXMLFile();
      this.DoRefreshCalendar();
    }

    private void DelFromListPubGroupsCmdEH(object sender, ExecutedRoutedEventArgs e)
    {
      GroupSelectorUC groupSelectorUc = e.Source as GroupSelectorUC;
      PublicGroupFileInfo publGrFiInfo = groupSelectorUc == null ? null : groupSelectorUc.Group.PublGrFiInfo;
      // Only an explicit No answer stops the removal.
      if (publGrFiInfo == null || MsgBoxes.Question(TG.get("Msg_QstGroupReallyRemoveFromStartlist", publGrFiInfo.GroupNameDisplayed), TG.get("Gen_BetterAsked")) == MessageBoxResult.No)
        return;
      Global.PublicGroupFileInfos.DeleteFileInfo(publGrFiInfo);
      Global.PublicGroupFileInfos.SaveToXMLFile();
      this.DoRefreshCalendar();
    }

    private void DelRealPubGroupCmdEH(object sender, ExecutedRoutedEventArgs e)
    {
    }

    private void DelRealPubGroupCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
    }

    private void HandleAboutCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      new AboutWindow().ShowDialog();
    }

    private void HandleGoFwd1CmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this._calTimParams.IncrCal(1);
      this.DoRefreshCalendarLight();
    }

    /// <summary>
    /// Jumps by half the displayed month count, but at least 2. CntMonth 6 moves 3 months. CntMonth
    /// 3 or 1 gives a half of 1 or 0, so it moves 2.
    /// </summary>
    private void HandleGoFwd2CmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      int halfCntMonth = this._calTimParams.CntMonth / 2;
      this._calTimParams.IncrCal(halfCntMonth > 1 ? halfCntMonth : 2);
      this.DoRefreshCalendarLight();
    }

    /// <summary>
    /// Moves a full page: a 6-month view shifts by 6.
    /// </summary>
    private void HandleGoFwd3CmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this._calTimParams.IncrCal(this._calTimParams.CntMonth);
      this.DoRefreshCalendarLight();
    }

    private void HandleGoBwd1CmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this._calTimParams.DecrCal(1);
      this.DoRefreshCalendarLight();
    }

    /// <summary>
    /// Mirror of HandleGoFwd2CmdExecuted: half the month count backwards, at least 2.
    /// </summary>
    private void HandleGoBwd2CmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      int halfCntMonth = this._calTimParams.CntMonth / 2;
      this._calTimParams.DecrCal(halfCntMonth > 1 ? halfCntMonth : 2);
      this.DoRefreshCalendarLight();
    }

    private void HandleGoBwd3CmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this._calTimParams.DecrCal(this._calTimParams.CntMonth);
      this.DoRefreshCalendarLight();
    }

    /// <summary>
    /// Resets only the start year and month to the _HomeCal values. The number of displayed months
    /// stays as it is.
    /// </summary>
    private void HandleGoHomeCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      this._calTimParams.StartYear = this._HomeCal.StartYear;
      this._calTimParams.StartMonth = this._HomeCal.StartMonth;
      this.DoRefreshCalendarLight();
    }

    /// <summary>
    /// Gives every month column the same pixel width computed from the window's ActualWidth. It
    /// also clears the stored column widths in the user setup and leaves different-width mode.
    /// </summary>
    private void HandleNormalizeColWidthsCmd(object sender, ExecutedRoutedEventArgs e)
    {
      this._equalMonthUCWidth = this.GetEqualMonthWidth(this.ActualWidth);
      foreach (ColumnDefinition columnDefinition in this.grdMonthCals.ColumnDefinitions)
        columnDefinition.Width = new GridLength(this._equalMonthUCWidth, GridUnitType.Pixel);
      this._calUserSetup.ResetColumnWidths();
      this._differentColWidthMode = false;
    }

    /// <summary>
    /// Enabled only when columns differ: widths 200, 200 and 250 enable it, while all-equal widths
    /// disable it. Before grdMonthCals exists the default CanExecute is left unchanged.
    /// </summary>
    private void HandleNormalizeColumnWidthCanExec(object sender, CanExecuteRoutedEventArgs e)
    {
      if (this.grdMonthCals == null)
        return;
      double minWidth = this.grdMonthCals.ColumnDefinitions.Min(c => c.ActualWidth);
      double maxWidth = this.grdMonthCals.ColumnDefinitions.Max(c => c.ActualWidth);
      e.CanExecute = maxWidth > minWidth;
    }

    private void HandleCopyCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The date of the first selected calendar row is passed along with the selected entries.
      K1ClipBoard.Copy(this._selEntries, this._selectedCalRows.First().Date);
    }

    /// <summary>
    /// Counts the selected entries whose group is writable. One writable entry among three is
    /// enough to enable copy.
    /// </summary>
    private void HandleCopyCmdCanExec(object sender, CanExecuteRoutedEventArgs args)
    {
      int writableCnt = 0;
      if (this._selEntries != null && this._selEntries.Count > 0)
        writableCnt = this._selEntries.Select(e => e.Group).Where(g => g.IsWritable).Count();
      args.CanExecute = writableCnt > 0;
    }

    private void HandleCutCmdExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      int writableCnt = this._selEntries.Where(en => en.Group.IsWritable).Count();
      // All selected entries are copied, but afterwards only those in writable groups are removed
      // from their group and from _selEntries. Entries of read-only groups stay in place and stay
      // selected.
      K1ClipBoard.Copy(this._selEntries, this._selectedCalRows.First().Date);
      foreach (CalRowVM selectedCalRow in this._selectedCalRows)
      {
        foreach (Entry entry in selectedCalRow.Entries)
        {
          if (entry.Group.IsWritable)
          {
            entry.Group.RemoveEntry(entry);
            this._selEntries.Remove(entry);
          }
        }
      }
      // Marks the data as changed before the calendar is redrawn without the removed entries.
      this._calEntryData.DataChanged = true;
      this.DoUpdateCalendar();
    }
  }
}

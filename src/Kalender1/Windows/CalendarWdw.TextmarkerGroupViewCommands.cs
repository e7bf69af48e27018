using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PrivoVan;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Handler;
using Kalender1.UserControls;
using Kalender1.Utilities;
using Kalender1.Entities;
using Kalender1.Windows.ViewModel;

namespace Kalender1.Windows
{
  /// <summary>
  /// Interaction logic for CalendarWdw.xaml
  /// </summary>
  public partial class CalendarWdw : Window, INotifyPropertyChanged
  {
    #region Event Handlers

    private void HandleUseTextmarkerExecuted(object sender, ExecutedRoutedEventArgs e)
    {   // Apply current highlight color to selected day(s)
      var numSaved = 0;
      var numSavedPublic = 0;
      foreach (var calRow in _selectedCalRows)
        foreach (var entry in calRow.Entries)
        {
          if (entry.Group.IsWritable)
          {
            if (entry.TextmarkerValue != Global.ColorSetup.CurTextmarkerColorIdx)
            { entry.TextmarkerValue = Global.ColorSetup.CurTextmarkerColorIdx;
              if (entry.PartnerEntry != null)
                entry.PartnerEntry.TextmarkerValue = Global.ColorSetup.CurTextmarkerColorIdx;
            }
            if (entry.Group.IsDiskGroup)
              entry.Group.WriteToFile();
            else // full group
              numSaved++;
          }
          else  // group is public and readonly, so write it to publicGroupFiles
          {
            entry.Group.PublGrFiInfo.AddMarkedEntry(entry, Global.ColorSetup.CurTextmarkerColorIdx);
            entry.TextmarkerValue = Global.ColorSetup.CurTextmarkerColorIdx;
            if (entry.PartnerEntry != null)
            { entry.Group.PublGrFiInfo.AddMarkedEntry(entry.PartnerEntry, Global.ColorSetup.CurTextmarkerColorIdx);
              entry.PartnerEntry.TextmarkerValue = entry.TextmarkerValue;
            }
            numSavedPublic++;
          }  // public and readonly

        }  // entries

      if (numSaved > 0)
        _calEntryData.DataChanged = true;
      if (numSavedPublic > 0)
        Global.PublicGroupFileInfos.SaveToXMLFile();

      DoUpdateCalendar();
    }

    private void HandleUseTextmarkerCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = _selEntries != null && _selEntries.Count > 0;  // need some entries for highlighting
    }

    #region HandleSetTextmarkerColors: set color for editing, NOT apply to day (needs "use")
    private void HandleSetTextmarkerColor1Executed(object sender, ExecutedRoutedEventArgs e)
    {
      SetTextmarkerColor(Consts.TM.Yellow);
    }

    private void HandleSetTextmarkerColor2Executed(object sender, ExecutedRoutedEventArgs e)
    {
      SetTextmarkerColor(Consts.TM.Green);
    }

    private void HandleSetTextmarkerColor3Executed(object sender, ExecutedRoutedEventArgs e)
    {
      SetTextmarkerColor(Consts.TM.Orange);
    }

    private void HandleSetTextmarkerColor4Executed(object sender, ExecutedRoutedEventArgs e)
    {
      SetTextmarkerColor(Consts.TM.Blue);
    }

    private void HandleSetTextmarkerColor5Executed(object sender, ExecutedRoutedEventArgs e)
    {
      SetTextmarkerColor(Consts.TM.Gray);
    }

    private void HandleSetTextmarkerColor1CanExecute(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = _selEntries != null && _selEntries.Count > 0;
    }

    /// <summary>
    /// Utility function
    /// </summary>
    /// <param name="pTextmarkerValue"></param>
    private void SetTextmarkerColor(Consts.TM pTextmarkerValue)
    {
      Global.ColorSetup.CurTextmarkerColorIdx = pTextmarkerValue;
      Global.ColorSetup.SaveToXML();
      PropChanged("CurTextmarkerColor");
      PropChanged("TextmarkerColor1Visib");
      PropChanged("TextmarkerColor2Visib");
      PropChanged("TextmarkerColor3Visib");
      PropChanged("TextmarkerColor4Visib");
      PropChanged("TextmarkerColor5Visib");
      HandleUseTextmarkerExecuted(null, null);
    }
    #endregion HandleSetTextmarkerColors: set color for editing, NOT apply to day (needs "use")

    private void HandleDeleteTextmarksExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var numSaved = 0;
      var numSavedPublic = 0;
      Consts.TM searchMark;
      foreach (var calRow in _selectedCalRows)
        foreach (var entry in calRow.Entries)
        {
          if (entry.Group.IsWritable)
          {
            searchMark = entry.Group.TextmarkerValue == Consts.TM.NotSet ? Consts.TM.Normal : Consts.TM.ExplDeleted;
            entry.TextmarkerValue = searchMark;
            if (entry.PartnerEntry != null)
              entry.PartnerEntry.TextmarkerValue = searchMark;
            numSaved++;

            if (entry.Group.IsDiskGroup)
              entry.Group.WriteToFile();
          }
          else  // group is public and readonly, so write it to publicGroupFiles
          {
            entry.Group.PublGrFiInfo.AddMarkedEntry(entry, Consts.TM.ExplDeleted);
            entry.TextmarkerValue = Consts.TM.ExplDeleted;
            if (entry.PartnerEntry != null)
            {
              entry.Group.PublGrFiInfo.AddMarkedEntry(entry.PartnerEntry, Consts.TM.ExplDeleted);
              entry.PartnerEntry.TextmarkerValue = Consts.TM.ExplDeleted;
            }
            numSavedPublic++;
          }  // public and readonly

        }  // entries

      if (numSaved > 0)
        _calEntryData.DataChanged = true;
      if (numSavedPublic > 0)
        Global.PublicGroupFileInfos.SaveToXMLFile();

      DoUpdateCalendar();
    }

    private void HandleDeleteTextmarksCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      var numSaved = 0;
      var numSavedPublic = 0;
      if (_selectedCalRows != null)
      {
        Consts.TM searchMark;
        foreach (var calRow in _selectedCalRows)
          foreach (var entry in calRow.Entries)
          {
            if (entry.Group.IsWritable)
            {
              if (entry.TextmarkerResult != Consts.TM.NotSet)
              { numSaved++;
              }
            }
            else  // group is public and readonly
            {
              if (entry.Group.PublGrFiInfo.TextmarkerValue != Consts.TM.NotSet  // whole group marked
                || (searchMark = entry.Group.PublGrFiInfo.GetTextmarkerValue(entry)) != Consts.TM.NotSet 
                // special entry marked
                )
              {
                numSavedPublic++;
              }
            }  // public and readonly

          }  // entries
      }

      e.CanExecute = (numSaved + numSavedPublic) > 0;  
    }

    private void HandleDeleteGroupExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var treatGroup = GetPrivateGroupToTreat(e);
      var index = _allGroups.IndexOf(treatGroup);
      if (index < 0)
      { MsgBoxes.Warning("Bitte die zu löschende Gruppe am Gruppenschalter auswählen", "Hinweis");
        return;
      }
      if (treatGroup.IsPublic)
      { MsgBoxes.Warning("Öffentliche Gruppen bitte über das Kontextmenü (rechte Maustaste) am Gruppenschalter löschen", "Hinweis");
        return;
      }
      if (MsgBoxes.Question(TG.get("Msg_QstReallyDeleteGroup", treatGroup.Name, 
        (treatGroup != null && treatGroup.Entries.Length > 0) ? TG.get("Msg_inclusiveAllEntries") : ""),
        TG.get("Gen_BetterAsked")) != MessageBoxResult.Yes)
        return;

      _lastSelectedGroup = treatGroup;
      _calEntryData.DeleteGroup(index);
      _allGroups.Remove(treatGroup);
      var calUserSetup = CreateCurrentUserSetup();
      CreateCalendarWdw(_allGroups, calUserSetup);
    }

    private void HandlePublishGroupExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Group treatGroup = null;
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc != null)
        treatGroup = _calEntryData[(int)gsUc.Tag];
      else if (_lastSelectedGroup != null)
        // fallback in case the right mouse button was clicked to late and no selection was set befor the context menue was opened.
        treatGroup = _lastSelectedGroup;  
      var index = _allGroups.IndexOf(treatGroup);
      if (index < 0)
        return;

      var publGrDlg = new PublishGroupDlg(treatGroup.Name);
      publGrDlg.ShowDialog();

      if (publGrDlg.Confirmed)
      { // user wants to save the group
        var entryFile = new EntryFile(publGrDlg.SelectedPath, true, publGrDlg.WriteAccessForAll);
        var result = entryFile.Write(treatGroup);  // save
        if (!result)
        { MsgBoxes.Error(entryFile.ErrorText);
          return;
        }

        Global.PublicGroupFileInfos.Add(new PublicGroupFileInfo(publGrDlg.SelectedPath));
        Global.PublicGroupFileInfos.SaveToXMLFile();

        if (publGrDlg.DeletePrivateGroup)
        { _calEntryData.DeleteGroup(index);   
          _calEntryData.WriteToEntryFile();
        }

        if (result)
        {
          MsgBoxes.Info(TG.get("Msg_GroupPublished", treatGroup.Name), TG.get("Gen_Info"));
        }

        var calUserSetup = CreateCurrentUserSetup();
        _calEntryData.LoadEntries();           // reload all stuff entries/groups from source including the new public group
        CreateCalendarWdw(_calEntryData.Groups, calUserSetup);
      }
    }

    private void HandleDeleteGroupCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (_calEntryData != null)
        e.CanExecute = _calEntryData.Groups.Count > 0;
    }

    private void HandleMovePrivGroupToLeftExecuted(object sender, ExecutedRoutedEventArgs e)
    { // called by right button context menu of groupswitchers, both private groups and public groups
      // move the selected group to the left (is visible after )
      Group treatGroup = null;
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc == null) return;  
      treatGroup = _calEntryData[(int)gsUc.Tag];
      var index = _allGroups.IndexOf(treatGroup);     // note in _calEntryData.Groups are first the private 
      if (index < 1)  // cannot move further
        return;  
      _calEntryData.Groups.Reverse(index - 1, 2);

      _calEntryData.DataChanged = true;  // cause the order of the group may be changed in the entry_dat.xml
      CreateGroupSelectorsUCs();
    }

    private void HandleMovePrivGroupToLeftCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      // called by right button context menu of groupswitchers, both private groups and public groups
      // move the selected group to the left (is visible after )
      Group treatGroup = null;
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc == null) return;
      treatGroup = _calEntryData[(int)gsUc.Tag];
      var index = _allGroups.IndexOf(treatGroup);     // note in _calEntryData.Groups are first the private 
      e.CanExecute = index > 0;
    }

    private void HandleMovePrivGroupToRightExecuted(object sender, ExecutedRoutedEventArgs e)
    { // called by right button context menu of groupswitchers, both private groups and public groups
      // move the selected group to the right (is visible after )
      Group treatGroup = null;
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc == null) return;
      treatGroup = gsUc.Group;
      
      // for private groups
      var index = _calEntryData.Groups.IndexOf(treatGroup);
      var numPrivGroups = _calEntryData.Groups.Where(g => !g.IsPublic).Count() - 1;
      if (numPrivGroups < 0)  // cannot move further
        return;
      if (index < numPrivGroups)
      {
        _calEntryData.Groups.Reverse(index, 2);
        _calEntryData.DataChanged = true;  // cause the order of the group may be changed in the entry_dat.xml
        CreateGroupSelectorsUCs();
      }  // private group
    }

    private void HandleMarkAllEntriesOfGroupTM1Executed(object sender, ExecutedRoutedEventArgs e)
    {
      MarkAllEntriesOfEvtSrc(e, Consts.TM.Yellow);
    }

    private void HandleMarkAllEntriesOfGroupTM2Executed(object sender, ExecutedRoutedEventArgs e)
    {
      MarkAllEntriesOfEvtSrc(e, Consts.TM.Green);
    }

    private void HandleMarkAllEntriesOfGroupTM3Executed(object sender, ExecutedRoutedEventArgs e)
    {
      MarkAllEntriesOfEvtSrc(e, Consts.TM.Orange);
    }

    private void HandleMarkAllEntriesOfGroupTM4Executed(object sender, ExecutedRoutedEventArgs e)
    {
      MarkAllEntriesOfEvtSrc(e, Consts.TM.Blue);
    }

    private void HandleMarkAllEntriesOfGroupTM0Executed(object sender, ExecutedRoutedEventArgs e)
    {
      MarkAllEntriesOfEvtSrc(e, Consts.TM.NotSet);
    }

    private void HandleMarkAllEntriesOfGroupTMXCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void MarkAllEntriesOfEvtSrc(ExecutedRoutedEventArgs pEv, Consts.TM pTextMarkerValue)
    {
      GroupSelectorUC gsUc = null;
      if (pEv != null)  gsUc = pEv.Source as GroupSelectorUC;
      if (gsUc != null)
      { MarkAllEntriesOfGroupSelUC(gsUc, pTextMarkerValue);
      }
    }

    /// <summary>
    /// Mark the whole group = all entries
    /// </summary>
    public void MarkAllEntriesOfGroupSelUC(GroupSelectorUC pGroupSelUC, Consts.TM pTextMarkerValue)
    {
      var grp = pGroupSelUC.Group;
      grp.TextmarkerValue = pTextMarkerValue;

      var changed = false;
      foreach (var entry in grp.Entries)
      {
        if (entry.TextmarkerValue != Consts.TM.NotSet)
        {
          entry.TextmarkerValue = Consts.TM.NotSet;
          changed = true;
        }
      }

      if (grp.IsWritable)
      {
        if (changed)
        {
          if (! grp.IsDiskGroup)  // full group
            _calEntryData.DataChanged = true;
          else
            // write completely back
            grp.WriteToFile();
        }
      }
      else // public
      { grp.PublGrFiInfo.ClearMarkedEntries();
        grp.PublGrFiInfo.TextmarkerValue = pTextMarkerValue;
        Global.PublicGroupFileInfos.SaveToXMLFile();
      }

      pGroupSelUC.PropChanged("GroupTextmarkerColor");
      pGroupSelUC.PropChanged("GroupPresentationColor");
      if (!_selGroups.Contains(grp))
      {
        _selGroups.Add(grp);
        grp.IsSelected = true;
        ResetPreSelection();
        DoUpdateGroupSelectors();
      }
      DoUpdateCalendar();
    }

    private void HandleShowThisGroupOnlyExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Group treatGroup = null;
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc == null) return;
      treatGroup = _calEntryData[(int)gsUc.Tag];
      if (treatGroup == null)
        return;
      foreach (var group in _allGroups)
        group.IsSelected = false;
      treatGroup.IsSelected = true;
      _selGroups.Clear();
      _selGroups.Add(treatGroup);
      _lastSelectedGroup = treatGroup;   // remember last selection for entries
      ResetPreSelection();
      DoUpdateCalendar();
      DoUpdateGroupSelectors();
    }

    private void HandleShowThisGroupOnlyCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void HandleMovePrivGroupToRightCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;
      Group treatGroup = null;
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc == null) return;
      treatGroup = _calEntryData[(int)gsUc.Tag];
      var index = _allGroups.IndexOf(treatGroup);
      var numPrivGroups = _calEntryData.Groups.Where(g => !g.IsPublic).Count() - 1;
      if (numPrivGroups < 0)  // cannot move further
        return;
      e.CanExecute = index < numPrivGroups;
    }

    private void HandleRemoveStdViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  
      if (clickedRBtn == null) return;
      var radioIndex = stpViews.Children.IndexOf(clickedRBtn);
      Global.ViewSetups.SwitchOffStdViewRbn(radioIndex);
      CreateCalendarWdw(null, null);
    }

    private void HandleShowAllStdViewsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Global.ViewSetups.SwitchOnAllStdViewRbns();
      CreateCalendarWdw(null, null);
    }

    private void HandleNewViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;
      string newViewName;
      var tagName = clickedRBtn.Tag as string;
      var sid = new StringInputDlg(TG.get("View_TxtSaveView"), TG.get("View_TxtNameOfTheView"), Global.ViewSetups.LastUsedName);
      sid.ShowDialog();
      if (sid.Confirmed)
      {
        newViewName = sid.InputText;
        if (Global.ViewSetups.Names.Contains(newViewName))
          MsgBoxes.Warning(TG.get("Msg_View_NameAlreadyExisting", newViewName));
        else
        {
          var calUserSetup = CreateCurrentUserSetup();
          // add next to the current view
          var views = Global.ViewSetups;
          var index = Math.Max(0, views.Names.IndexOf(tagName));  // Standard-Ansicht (Tag null): vor die gespeicherten
          Global.ViewSetups.AddAtPos(index, newViewName, calUserSetup, PrintCalendarDlg.PrintUserSettings != null ? 
            PrintCalendarDlg.PrintUserSettings : PrintUserSettings.LoadFromXML());
          CreateCalendarWdw(null, null); // re-read all from the start
          RadioButton rbnTemp = stpViews.Children[ViewSetups.CntOfStandardViews + index] as RadioButton;
          if (rbnTemp != null)
            rbnTemp.IsChecked = true;
        }
      }  // user confirmed input
    }

    private void HandleRenameViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;
      var currentName = clickedRBtn.Tag as string;
      var sid = new StringInputDlg(TG.get("View_TxtRenameView"), TG.get("View_TxtNewName"), currentName);
      sid.ShowDialog();
      if (sid.Confirmed && sid.InputText != string.Empty)
      {
        var newName = sid.InputText;
        var wasRenamed = Global.ViewSetups.Rename(currentName, newName);
        if (wasRenamed)
          CreateCalendarWdw(null, null); // re-read all from the start
        else
          MsgBoxes.Error(Global.ViewSetups.ErrorText);
      }  // user confirmed input
    }

    private void HandleUpdateViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;  // no custom view but one of the standard views speciifed
      var currentName = clickedRBtn.Tag as string;
      if (MsgBoxes.Question(TG.get("View_TxtUpdateviewWithCurrentSettings", currentName), 
        TG.get("Gen_BetterAsked"), null, null, "QuestionDoUpdateView") ==
        System.Windows.MessageBoxResult.No)
        return;
      var calUserSetup = CreateCurrentUserSetup();
      Global.ViewSetups.AddOrUpdate(currentName,  // replaces the view or adds a new view to the end of the list
        calUserSetup, PrintCalendarDlg.PrintUserSettings != null ? PrintCalendarDlg.PrintUserSettings : PrintUserSettings.LoadFromXML());
    }

    private void HandleDeleteViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;
      var name = clickedRBtn.Tag as string;
      if (name != null)
      {
        if (MsgBoxes.Question(TG.get("View_TxtReallyDeleteView", name),
          TG.get("Gen_BetterAsked"), null, null, "QestionReallyDeleteView") == System.Windows.MessageBoxResult.Yes)
        {
          Global.ViewSetups.Remove(name);
          CreateCalendarWdw(null, null); // re-read all from the start
        }
      }
      else
        MsgBoxes.Info("Missing Tagg of RBN");
    }

    private void HandleMoveToLeftViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;
      var name = clickedRBtn.Tag as string;
      if (name != null)
      {
        Global.ViewSetups.MoveTo(name, 1);
        CreateCalendarWdw(null, null); // re-read all from the start
      }
    }
    private void HandleMoveToRightViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;
      var name = clickedRBtn.Tag as string;
      if (name != null)
      {
        Global.ViewSetups.MoveTo(name, 2);
        CreateCalendarWdw(null, null); // re-read all from the start
      }
    }

    private void HandleRemoveStdViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  
      e.CanExecute = clickedRBtn != null && clickedRBtn.Name != rbnStartSetup.Name;
      // don't allow to remove the startview
    }
    
    private void HandleShowAllStdViewsCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      var num = Global.ViewSetups.StandardViewRbnsIsVisible.Where(g => g == true).Count();
      e.CanExecute = num < (Global.ViewSetups.StandardViewRbnsIsVisible.Count());
    }

    private void HandleNewViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }
    private void HandleRenameViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }
    private void HandleUpdateViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }
    private void HandleDeleteViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) System.Diagnostics.Debug.WriteLine("Event source is no RadioButton-");  // no modal box while the commands are re-queried
      if (clickedRBtn == null) return;  // no custom view but one of the standard views speciifed
      var name = clickedRBtn.Tag as string; // used to identify allowed tag (only for custom views). for standard views tag = null
      e.CanExecute = !string.IsNullOrEmpty(name); // don't allow to delete a standard view
    }

    private void HandleMoveToLeftViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = false;
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;
      var name = clickedRBtn.Tag as string; // used to identify allowed tag (only for custom views). for standard views tag = null
      var i = Global.ViewSetups.Names.IndexOf(name);
      if (i > 0)  // first user-setting can't be moved left, because StdViews are always the first
          e.CanExecute = true;
    }

    private void HandleMoveToRightViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    { e.CanExecute = false;
      var clickedRBtn = e.Source as RadioButton;  // the radiobutton for the custom view
      if (clickedRBtn == null) return;
      var name = clickedRBtn.Tag as string; // used to identify allowed tag (only for custom views). for standard views tag = null
      var i = Global.ViewSetups.Names.IndexOf(name);
      if (i != -1 && i < Global.ViewSetups.Names.Count - 1)
        e.CanExecute = true;
    }

    /// <summary>
    /// Shows a window with the events of the seleceted day and enables the user to edit them
    /// </summary>
    private void HandleDayViewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (_lastSelectedCalRow == null)
        MsgBoxes.Warning(TG.get("Msg_PlsSelectACalLine"), TG.get("Gen_Hint"));
      else
      { _selEntries.Clear();  // if one day is edited, all entries should be highlighted
        var dayView = new DayViewDlg(_lastSelectedCalRow, _calEntryData, _selGroups);
        dayView.ShowDialog();
        // add back all Entries of the selected days after the entryedit (which resets sources list with only the 1 edited day)
        foreach (var entry in _lastSelectedCalRow.Entries)
          if (entry.Group != null)  _selEntries.Add(entry); 
        if (dayView.DataChanged)
        {
          if (dayView.InputConfirmed)
          {
            var calUserSetup = CreateCurrentUserSetup(); 
            PropChanged("CurTextmarkerColor");
            DoUpdateCalendar();
            CreateGroupSelectorsUCs();
          }
          else
          { // user cancel => reset all unsaved changes
            _calEntryData.DataChanged = false;  // after the load, this field should be false
            DoRefreshCalendar();    // calendar gets reloaded and rerendered
          }
        }
      }
    }

    private void HandleDayViewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (_selectedCalRows != null)
        e.CanExecute = _selectedCalRows.Count == 1;
    }

    private void HandleRenameGroupExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      _renameGroup = null;
      // check source
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc != null)
        _renameGroup = _calEntryData[(int)gsUc.Tag];
      else if (_lastSelectedGroup != null)
        _renameGroup = _lastSelectedGroup;  // fallback: user was to late when opening ther rightmouse button menu
      var index = _allGroups.IndexOf(_renameGroup);
      if (index < 0) return;

      var sid = new StringInputDlg(TG.get("RENGR_Titel"), TG.get("RENGR_lbl1_NewNameForGroup"), _renameGroup.NameWithPrefix, 
        CheckDuplikateGroup, TG.get("NGR_ttt_GroupName"));
      sid.ShowDialog();

      if (sid.Confirmed)
      { var oldName = _renameGroup.Name;
        var inputName = CutStar(sid.InputText);
        if (! _renameGroup.IsPublic)
          _calEntryData.RenameGroup(index, inputName);
        else
        { if (_renameGroup.PublGrFiInfo != null)
          { _renameGroup.PublGrFiInfo.GroupNameByUser = inputName;
            _renameGroup.PublGrFiInfo.GroupNameDisplayed = _renameGroup.Name;
            Global.PublicGroupFileInfos.SaveToXMLFile();
          }
        }
        Global.CalUserStartSetup = CreateCurrentUserSetup();
        Global.CalUserStartSetup.SaveToXML();

        _lastSelectedGroup = _renameGroup;
        DoUpdateCalendar();
        CreateGroupSelectorsUCs();
      }  // user confirmed input
    }

    /// <summary>
    /// Removes the "*" characters at the end a string => Public group name cleared => not double publish possible
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    private string CutStar(string s)
    {
      var resultString = s;
      while(resultString.EndsWith("*")) 
      { resultString = resultString.Substring(0, resultString.Length - 1); }  // cut last char "*"
      return resultString;
    }

    private bool CheckDuplikateGroup(string pCheckName)
    {
      var result = true;
      var checkName = Group.GetNameWithPrefix(pCheckName);
      if (_renameGroup.IsPublic)
      {
        checkName = CutStar(checkName);
        checkName += "*";
      }
      if (_calEntryData.Groups.Select(p => p.NameWithPrefix).ToList().Contains(checkName))
      {
        MsgBoxes.Warning(TG.get("Msg_WrnGroupAlreadyExists", checkName), TG.get("Gen_Hint"));
        result = false;
      }
      return result;
    }

    private void HandleGroupAlarmingExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      Group treatGroup = null;
      GroupSelectorUC gsUc = null;
      if (e != null) gsUc = e.Source as GroupSelectorUC;
      if (gsUc != null)
        treatGroup = _calEntryData[(int)gsUc.Tag];
      else if (_lastSelectedGroup != null)
        // fallback in case the right mouse button was clicked to late and no selection was set befor the context menue was opened.
        treatGroup = _lastSelectedGroup;  
      var index = _allGroups.IndexOf(treatGroup);
      if (index < 0) return;

      var grRemDlg = new GroupRemindingDlg(treatGroup);
      grRemDlg.ShowDialog();
      if (grRemDlg.Saved)
      { if (! treatGroup.IsPublic)
        { if (grRemDlg.UpdateAllEntries)
          { foreach (var entry in treatGroup.Entries)
              entry.AlarmLevel = -1;
          }
          _calEntryData.DataChanged = true;           
        }
        else
        { treatGroup.PublGrFiInfo.AlarmLevel = treatGroup.AlarmLevel;
          Global.PublicGroupFileInfos.SaveToXMLFile();
        }
      }  // user confirmed input
    }

    #region NewGroup-Buttons

    private void HandleNewGroupExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var callingGroup = GetPrivateGroupToTreat(e);
      var newKind = callingGroup != null ? callingGroup.Kind : Group.Kinds.Termin;
      NewGroupExecuted(callingGroup, newKind);
    }

    private void HandleNewTerminGroupExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var callingGroup = GetPrivateGroupToTreat(null);
      NewGroupExecuted(callingGroup, Group.Kinds.Termin);
    }

    private void HandleNewBDGroupExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var callingGroup = GetPrivateGroupToTreat(null);
      NewGroupExecuted(callingGroup, Group.Kinds.Birthday);
    }

    #endregion NewGroup-Buttons

    #endregion Event Handlers
  }
}

/*
 * Dialog that edits the Outlook import settings of a BasicSetup on a clone, with the original kept
 * for comparison. The constructor fills the controls from the clone. Load and Save Settings both
 * copy the controls back through GetMaskData, which validates the day ranges and the target group
 * and can abort. They then compare clone and original to set DataChanged and hand the clone out
 * through Setup. Checkbox handlers keep opposing filter options from being set together.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


using PrivoVan;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Utilities;


namespace Kalender1.Windows
	{
	/// <summary>
	/// Interaktionslogik für LoadFromOutlookCalendarDlg.xaml
	/// </summary>
	public partial class LoadFromOutlookCalendarDlg : Window
		{
			private BasicSetup _setupWork;
			/// <summary>
			/// Besides the Equals comparison, the original's group name decides whether a change of
			/// target group needs confirmation.
			/// </summary>
			private BasicSetup _setupOrig;
			/// <summary>
			/// When not null, this group's name replaces the stored target group name in the text
			/// box.
			/// </summary>
			private Group _groupCalledFrom;

			public bool DoLoadFromOutlookCalendar { get; private set; }
			public bool DataChanged { get; private set; }
			public bool groupExisting { get; private set; }
			/// <summary>
			/// Remains null unless Load, or Save Settings with a change, closes the dialog, so
			/// callers can treat null as cancelled.
			/// </summary>
			public BasicSetup Setup;

		public LoadFromOutlookCalendarDlg(BasicSetup pBasicSetup, Group pGroup)
			{
			InitializeComponent();
			tbxAimGroupName.ToolTip = HelpTexts.OutlookDestGroupNameTTT;
			tbxCategories.ToolTip = HelpTexts.OutlookCategoriesTTT;
			cbxPrivatesOnly.ToolTip = HelpTexts.OutlookPrivatesOnlyTTT;
			cbxNoPrivates.ToolTip = HelpTexts.OutlookNoPrivatesTTT;
			cbxBirthdaysOnly.ToolTip = HelpTexts.OutlookBirthdaysOnlyTTT;
			cbxNoBirthdays.ToolTip = HelpTexts.OutlookNoBirthdaysTTT;
			_setupOrig = pBasicSetup;
			_groupCalledFrom = pGroup;
			_setupWork = _setupOrig.Clone();
			SetMaskData();
			DoLoadFromOutlookCalendar= false;
			DataChanged = false;
			}

		private void btnLoad_Click(object sender, RoutedEventArgs e)
			{
			if (GetMaskData()) 
				{
				DoLoadFromOutlookCalendar = true;
				// Load proceeds even when nothing changed; DataChanged only tells the caller
				// whether the settings should be stored.
				DataChanged = !_setupWork.Equals(_setupOrig);
				Setup = _setupWork;
				this.Close();
				}
			}

		private void btnSaveSettings_Click(object sender, RoutedEventArgs e)
			{
			if (GetMaskData())
				{
				DataChanged = !_setupWork.Equals(_setupOrig);
				// Save Settings closes only on a real change; otherwise an info message is shown
				// and the dialog stays open.
				if (DataChanged)
					{
					Setup = _setupWork;
					this.Close();
					}
				else
					{
					MsgBoxes.Info(TG.get("Msg_NoDataChanged"));
					}
				}
			}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
			{this.Close();}

		// Nur Geburtstage
		private void cbxBirthdaysOnly_Click(object sender, RoutedEventArgs e)
			{
			if (cbxBirthdaysOnly.IsChecked.Value)
				{
				// Choosing birthdays only also clears loading at program start.
				cbxLoadAtProgramStart.IsChecked = false;
				cbxNoBirthdays.IsChecked = false;
				}
			}

		// und keine
		private void cbxNoBirthdays_Click(object sender, RoutedEventArgs e)
			{
			if (cbxNoBirthdays.IsChecked.Value)
				{
				cbxBirthdaysOnly.IsChecked = false;
				}
			}

		// Nur private
		private void cbxPrivatesOnly_Click(object sender, RoutedEventArgs e)
			{
				// Checking one of the pair clears the other; unchecking leaves the other as it is.
				if (cbxPrivatesOnly.IsChecked.Value && cbxNoPrivates.IsChecked.Value) cbxNoPrivates.IsChecked = false;
			}

		// und  keine
		private void cbxNoPrivates_Click(object sender, RoutedEventArgs e)
			{
				if (cbxNoPrivates.IsChecked.Value && cbxPrivatesOnly.IsChecked.Value) cbxPrivatesOnly.IsChecked = false;
			}

		private void Window_Loaded(object sender, RoutedEventArgs e)
			{
			// After the first layout the height is fixed and the width may grow to 1.5 times, e.g.
			// 400 px allows up to 600 px.
			MaxHeight = ActualHeight;
			MaxWidth = ActualWidth * 1.5;
			gbxZeitraum.MaxWidth = gbxZeitraum.ActualWidth;
			}

		private void cbxLoadCal_Click(object sender, RoutedEventArgs e)
			{
			// The filter box is usable only with sub-calendars. With neither main nor
			// sub-calendars checked, both submit buttons are disabled.
			if (cbxLoadSubCals.IsChecked.Value) tbxLoadSubCalsFilter.IsEnabled = true; else tbxLoadSubCalsFilter.IsEnabled = false;
			if (!cbxLoadMainCal.IsChecked.Value && !cbxLoadSubCals.IsChecked.Value)
				btnSaveSettings.IsEnabled = btnLoad.IsEnabled = false;
			else
				btnSaveSettings.IsEnabled = btnLoad.IsEnabled = true;

			}


		/// <summary>
		/// Setzt Maskeinhalte
		/// </summary>
		private void SetMaskData()
			{
			cbxLoadMainCal.IsChecked = _setupWork.OL_LoadMainCal;
			cbxLoadSubCals.IsChecked = _setupWork.OL_LoadSubCals;
			tbxLoadSubCalsFilter.Text = _setupWork.OL_SubCalsFilter;
			tbxLoadSubCalsFilter.IsEnabled = cbxLoadSubCals.IsChecked.Value;

			cbxLoadAtProgramStart.IsChecked = _setupWork.OL_LoadAtProgramStart;
			tbxDaysBack.Text = _setupWork.OL_DaysBack.ToString();
			tbxDaysForw.Text = _setupWork.OL_DaysForw.ToString();
			// A calling group takes precedence over the saved target name.
			tbxAimGroupName.Text = _groupCalledFrom == null ? _setupWork.OL_GroupName : _groupCalledFrom.Name;
				
			cbxBirthdaysOnly.IsChecked = _setupWork.OL_BirthdaysOnly;
			cbxNoBirthdays.IsChecked = _setupWork.OL_NoBirthdays;
			cbxPrivatesOnly.IsChecked = _setupWork.OL_PrivateOnly;
			cbxNoPrivates.IsChecked = _setupWork.OL_NoPivates;
			tbxCategories.Text = _setupWork.OL_Categories;
			}

		private bool GetMaskData()
			{
			_setupWork.OL_LoadMainCal = (bool)cbxLoadMainCal.IsChecked;
			_setupWork.OL_LoadSubCals = (bool)cbxLoadSubCals.IsChecked;
			_setupWork.OL_SubCalsFilter = tbxLoadSubCalsFilter.Text;

			// The helper returns int.MinValue for an invalid or out-of-range entry (0–365 back,
			// 0–3650 forward). The method then stops with false, leaving the fields copied so far
			// already changed in the clone.
			_setupWork.OL_DaysBack = PrivoVan.Util.TextBoxToInt(tbxDaysBack, 0, 365);
			if (_setupWork.OL_DaysBack == int.MinValue) return false;
			_setupWork.OL_DaysForw = PrivoVan.Util.TextBoxToInt(tbxDaysForw, 0, 3650);
			if (_setupWork.OL_DaysForw == int.MinValue) return false;
			_setupWork.OL_LoadAtProgramStart = (bool)cbxLoadAtProgramStart.IsChecked;
			// Every occurrence of the birthday group sign plus colon is removed, then the text is
			// trimmed, so a prefixed display name matches the plain group name.
			_setupWork.OL_GroupName = tbxAimGroupName.Text.Replace(Consts.BirthDayGroupSign + ":", "").Trim();
			if (string.IsNullOrEmpty(_setupWork.OL_GroupName))
				{
				MsgBoxes.Warning(TG.get("OLDlg_msg_EnterNameForAimGroup"));
				// Spaces are written and selected so the user types straight over them.
				tbxAimGroupName.Text = "          "; 
				tbxAimGroupName.SelectAll(); tbxAimGroupName.Focus(); return false;
				}
			_setupWork.OL_BirthdaysOnly = (bool)cbxBirthdaysOnly.IsChecked;
			_setupWork.OL_NoBirthdays = (bool)cbxNoBirthdays.IsChecked;
			_setupWork.OL_PrivateOnly = (bool)cbxPrivatesOnly.IsChecked;
			_setupWork.OL_NoPivates = (bool)cbxNoPrivates.IsChecked;
			_setupWork.OL_Categories = tbxCategories.Text;


			// Test auf Existenz des gesetzten Zeilgruppennamens und ob es sich um eine passende Zielgruppe handelt
			var groups = CalendarStarter.CalEntryData.Groups.Where((p) => p.Name == _setupWork.OL_GroupName).ToList();
			groupExisting = groups.Count() > 0;
			if (groupExisting)
				{
				if (_setupWork.OL_BirthdaysOnly && groups.First().Kind != Group.Kinds.Birthday)
					{
					MsgBoxes.Warning(ErrorTexts.AimMustBeBirthdayGroupET);
					tbxAimGroupName.SelectAll(); tbxAimGroupName.Focus(); return false;
					}
				else if (!_setupWork.OL_BirthdaysOnly && groups.First().Kind != Group.Kinds.Termin)
					{
					MsgBoxes.Warning(ErrorTexts.AimMustBeTerminGroupET);
					tbxAimGroupName.SelectAll(); tbxAimGroupName.Focus(); return false;
					}
				}

			// Confirmation is asked only when an existing group other than the original target is
			// chosen and it already holds entries. Answering No keeps the dialog open.
			if (groupExisting && _setupWork.OL_GroupName != _setupOrig.OL_GroupName 
				&& groups.First().Entries.Length > 0
				)
				{
				if (MsgBoxes.Question(TG.get("OLDlg_msg_AimGroupWillbeDeleeted")) == MessageBoxResult.No)
					{ return false; }
				}

			// True means every field of the clone has been taken from the controls and validated.
			return true;
			}

		}
	}

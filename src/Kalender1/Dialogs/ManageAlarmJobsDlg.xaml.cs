/*
 * Lists pending alarm jobs in a dialog and lets the user add, edit and delete them. The
 * constructor reloads Global.AlarmJobs from the XML file, binds the ListView to _itemslist and
 * calls FillList. FillList rebuilds the wrapper rows sorted by reminder time, clears the selection
 * and starts a one-second timer. Each timer tick reloads the jobs from the file and refills the
 * list, so the view follows outside changes until a selection change stops the timer. The
 * selection is mirrored in _selReminders as the underlying AlarmJob objects, which the Delete and
 * Edit commands act on before saving to the file and refilling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Kalender1.Entities;
using Kalender1.Data;
using Kalender1.Utilities;
using PrivoVan;
using System.Windows.Data;
using System.Windows.Controls;

namespace Kalender1.Dialogs
{
	/// <summary>
	/// Interaction logic for ManageAlarmJobsDlg.xaml
	/// </summary>
	public partial class ManageAlarmJobsDlg : Window
	{
		#region -------------------------- Properties, Members --------------------------
		/// <summary>
		/// Row wrappers shown in the ListView, rebuilt from scratch by FillList.
		/// </summary>
		private List<ShortTermReminderVM> _itemslist;
		private CollectionView _cvw;
		/// <summary>
		/// The AlarmJob objects behind the selected rows, kept in step by the selection handler and
		/// emptied by FillList.
		/// </summary>
		private List<AlarmJob> _selReminders;
		/// <summary>
		/// Reload timer, created in InitTimer, started by FillList and stopped on selection, Back
		/// and close.
		/// </summary>
		private DispatcherTimer _timer;
		#endregion

		#region --------------------------- Constructors --------------------------
		public ManageAlarmJobsDlg()
		{
			// Delete is enabled only while at least one row is selected, and the Delete key also
			// triggers it.
			ApplicationCommands.Delete.Text = TG.get("Gen_Delete");
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, DeleteFromListCmdH, DeleteFromListCanExec));
			ApplicationCommands.Delete.InputGestures.Add(new KeyGesture(Key.Delete));

			ApplicationCommands.Open.Text = TG.get("Gen_Edit");
			// Edit is enabled only when exactly one row is selected.
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, EditReminderCmdH, EditReminderCanExec));

			InitializeComponent();

			// Caps the dialog at 90 percent of the primary screen height, for example 972 of 1080
			// pixels.
			MaxHeight = SystemParameters.PrimaryScreenHeight * 90d / 100d;

			_selReminders = new List<AlarmJob>();
			
			_itemslist = new List<ShortTermReminderVM>();
			lvwReminders.ItemsSource = _itemslist;

			// This is the default view over a plain list. List<T> raises no change notifications,
			// so FillList must call Refresh on it.
			_cvw = (CollectionView)CollectionViewSource.GetDefaultView(_itemslist);

			Data.Global.AlarmJobs = Data.AlarmJobs.LoadFromXMLFile();
			// The timer must exist before FillList runs, because FillList reads its IsEnabled.
			InitTimer();

			FillList();
		}
		#endregion

		#region -------------------------- Eventhandling --------------------------
		private void btnBack_Click(object sender, RoutedEventArgs e)
		{
			if (_timer != null && _timer.IsEnabled)
				_timer.Stop();
			Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			if (_timer != null && _timer.IsEnabled)
				_timer.Stop();
			base.OnClosed(e);
		}

		private void lvwReminders_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ShortTermReminderVM rem;
			foreach (object item in e.AddedItems)
			{
				rem = (ShortTermReminderVM)item;
				if (!_selReminders.Contains(rem.Origin))
					_selReminders.Add(rem.Origin);
			}
			foreach (object item in e.RemovedItems)
			{
				rem = (ShortTermReminderVM)item;
				_selReminders.Remove(rem.Origin);
			}

			EnableDisableButtons();
			// Stops automatic refills so that a reload does not clear the selection the user is
			// making. The timer restarts at the next FillList.
			_timer.Stop();
		}
		private void btnNew_Click(object sender, RoutedEventArgs e)
		{
			NewAlarmJobDlg dlg;
			
			dlg = new NewAlarmJobDlg();
			dlg.ShowDialog();
			if (dlg.AlarmJob != null)
			{
				bool erg = Handler.AlarmJobHandling.CheckInReminder(dlg.AlarmJob);
				if (!erg)
				{
					MsgBoxes.Error(Handler.AlarmJobHandling.ErrorText);
				}
			}
		}

		private void lvwReminders_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Double-click edits only when exactly one row is selected.
			if (_selReminders.Count == 1)
				EditReminderCmdH(null, null);
		}		
		
		private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			FillList();
		}

		private void DeleteFromListCmdH(object sender, ExecutedRoutedEventArgs e)
		{
			int cnt = _selReminders.Count;
			// A plural suffix is inserted when more than one job is selected.
			string info = TG.get("AlarmJobAll_QstReallyDeleteReminders", cnt > 1 ? TG.get("Gen_PluralApdx") : "");
			MessageBoxResult res = MsgBoxes.Question(info);
			// Any answer other than No removes the selected jobs and saves the file.
			if (res != MessageBoxResult.No)
			{
				foreach (AlarmJob rem in _selReminders)
				{
					Global.AlarmJobs.Remove(rem);
				}
				Global.AlarmJobs.SaveToXMLFile();
			}
			FillList();
		}
		
		private void DeleteFromListCanExec(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _selReminders != null && _selReminders.Count > 0;
		}
		
		private void EditReminderCmdH(object sender, ExecutedRoutedEventArgs e)
		{
			if (_selReminders.Count < 1)
				return;

			NewAlarmJobDlg dlg;

			dlg = new NewAlarmJobDlg(_selReminders[0]);
			dlg.ShowDialog();
			if (dlg.AlarmJob != null)
			{
				// If the check-in fails, the edited job is taken out of Global.AlarmJobs and the
				// selected original stays. If it succeeds, the original is removed instead. In
				// both cases the list is refilled and the file saved.
				bool erg = Handler.AlarmJobHandling.CheckInReminder(dlg.AlarmJob);
				if (!erg)
				{
					MsgBoxes.Error(Handler.AlarmJobHandling.ErrorText);
					Global.AlarmJobs.Remove(dlg.AlarmJob);  // der bisherige Auftrag bleibt
				}
				else
					Global.AlarmJobs.Remove(_selReminders[0]);
				FillList();
				Global.AlarmJobs.SaveToXMLFile();
			}
			FillList();
		}
		
		private void EditReminderCanExec(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _selReminders != null && _selReminders.Count == 1;
		}
		#endregion

		#region ------------------------------- Methods ---------------------------
		/// <summary>
		/// versorgt die ListView
		/// </summary>
		private void FillList()
		{
			_itemslist.Clear();
			foreach (AlarmJob rem in Global.AlarmJobs.Reminders)
			{
				_itemslist.Add(new ShortTermReminderVM(rem));
			}
			// Sort uses ShortTermReminderVM.CompareTo, so rows are ordered by ascending reminder
			// time.
			_itemslist.Sort();
			_cvw.Refresh();

			// The rebuilt rows are new objects, so the ListView selection and _selReminders are
			// cleared together to keep both empty.
			lvwReminders.SelectedIndex = -1;
			_selReminders.Clear();
			EnableDisableButtons();
			if (!_timer.IsEnabled)
				_timer.Start();
		}
		
		private void EnableDisableButtons()
		{
		}

		private void InitTimer()
		{
			_timer = new DispatcherTimer();
			_timer.Interval = TimeSpan.FromMilliseconds(1000d);
			_timer.Tick += new EventHandler(timer_Tick);
		}

		void timer_Tick(object sender, EventArgs e)
		{
			// Every second the jobs are reread from the XML file and the list is rebuilt.
			Global.AlarmJobs = Data.AlarmJobs.LoadFromXMLFile();
			FillList();
		}
		
		private void GridViewColumnHeader_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// Marks mouse moves over column headers as handled, so the header does not process
			// them further.
			e.Handled = true;
		}
		#endregion

		#region ------------------------------ Nested Classes -------------------------
		private class ShortTermReminderVM : IComparable
		{
			#region -------------------------- Properties, Members --------------------------
			public string RemindDateStr { get; set; }
			public string RemindTimeStr { get; set; }
			public DateTime RemindDT;
			public string ReminderText { get; set; }
			public string ReminderRestTimeStr { get; set; }
			public AlarmJob Origin;
			#endregion

			#region ------------------------- Constructors -------------------------------
			public ShortTermReminderVM(AlarmJob pRem)
			{
				DateTime now = Util.NowSec();
				// Counts whole days between the dates and ignores the time. A job at 00:30
				// tomorrow, checked at 23:50 today, gives 1 and shows the Tomorrow text. Other
				// offsets show the short date.
				int delta = (int)((pRem.RemindDT.Date - now.Date).TotalDays);
				if (delta == -1)
				{
					RemindDateStr = TG.get("Gen_Yesterday");
				}
				else if (delta == 0)
				{
					RemindDateStr = TG.get("Gen_Today");
				}
				else if (delta == 1)
				{
					RemindDateStr = TG.get("Gen_Tomorrow");
				}
				else
				{
					RemindDateStr = pRem.RemindDT.ToShortDateString();
				}
				RemindTimeStr = pRem.RemindDT.ToString("T");
				ReminderText = pRem.Text;
				// Built from RemindDT minus now, which is negative once the reminder is past.
				ReminderRestTimeStr = Util.TimeSpanString(pRem.RemindDT-now);

				Origin = pRem;

				RemindDT = pRem.RemindDT;
			}
			#endregion
			
			#region --------------- Implementation of IComparable ---------------------
	#region IComparable Members
        public int CompareTo(object obj)
		{
			ShortTermReminderVM aw = obj as ShortTermReminderVM;
			// Objects that are not rows compare as equal.
			if (aw == null)
				return 0;
			return RemindDT.CompareTo(aw.RemindDT);
		}
	#endregion
			#endregion
		}
		#endregion
	}
}

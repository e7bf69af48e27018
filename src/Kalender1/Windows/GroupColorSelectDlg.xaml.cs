/*
 * Shows a popup above a given point where the user picks the background colour, foreground colour,
 * textmarker, bold and collision display for the group held by a GroupSelectorUC. The constructor
 * fills three list boxes with GroupColorBox items and highlights the group's current choice in
 * each. Each selection or checkbox click writes the new value straight into the GroupSelectorUC,
 * calls its matching Inform method with the group index, reactivates the group and returns focus
 * to the main window. Losing focus closes the popup, unless it is already closing.
 * GroupColorBoxKernel is the fixed-size rounded swatch drawn for a colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Controls.Control;
using Kalender1.Constants;
using Kalender1.UserControls;

namespace Kalender1.Windows
{
	/// <summary>
	/// Interaction logic for GroupColorSelectDlg.xaml
	/// </summary>
	public partial class GroupColorSelectDlg : Window
	{
		public SolidColorBrush SelectedFgColor
		{
			// List positions match Consts.GroupFgColors indexes because the constructor adds one
			// item per colour in array order.
			get { return Consts.GroupFgColors[lbxFgColors.SelectedIndex]; }
		}

		private Point _topLeft;
		private GroupSelectorUC _groupSelUC;
		private bool _deactivatedWhileClosing;

		public int SelectedTextmarkerIdx
		{
			// Index is one less than the textmarker value, since the constructor skips entry 0 of
			// Consts.TextmarkerColors.
			get { return lbxTextmarkers.SelectedIndex; }
		}

		public int SelectedFgColorIdx
		{
			get { return lbxFgColors.SelectedIndex; }
		}

		public SolidColorBrush SelectedBgColor
		{
			get { return Consts.GroupBgScbs[lbxBgColors.SelectedIndex]; }
		}

		public int SelectedBgColorIdx
		{
			get { return lbxBgColors.SelectedIndex; }
		}

		public Boolean IsBold
		{
			set { cbxIsBold.IsChecked = value; }
			get { return cbxIsBold.IsChecked.Value; }
		}

		public Boolean ShowCollisions
		{
			set { cbxShowCollisions.IsChecked = value; }
			get { return cbxShowCollisions.IsChecked.Value; }
		}

		public GroupColorSelectDlg(Point pTopLeft, Boolean pIsBold, Boolean pShowColl, GroupSelectorUC pGroupSelUC)
		{
			InitializeComponent();
			BeginInit();

			for (int i = 0; i < Consts.GroupBgColors.Length; i++)
			{
				SolidColorBrush scb = Consts.GroupBgScbs[i];
				ListBoxItem lbi =
					new ListBoxItem
						{
							Background =
								i == pGroupSelUC.Group.GroupBgColorIdx
									? Consts.IsSelectedColorLbiBackground
									: Brushes.Transparent
						};
				GroupColorBox cb = new GroupColorBox(scb, i == pGroupSelUC.Group.GroupBgColorIdx, ColorBoxKind.Background);
				lbi.Content = cb;
				lbxBgColors.Items.Add(lbi);
			}

			for (int i = 0; i < Consts.GroupFgColors.Length; i++)
			{
				SolidColorBrush scb = Consts.GroupFgColors[i];
				ListBoxItem lbi =
					new ListBoxItem
						{
							Background =
								i == pGroupSelUC.Group.GroupFgColorIdx
									? Consts.IsSelectedColorLbiBackground
									: Brushes.Transparent
						};
				GroupColorBox cb = new GroupColorBox(scb, i == pGroupSelUC.Group.GroupFgColorIdx, ColorBoxKind.ForeGround);
				lbi.Content = cb;
				lbxFgColors.Items.Add(lbi);
			}

			// Starts at 1, so entry 0 of TextmarkerColors is never offered and list item k stands
			// for textmarker value k+1.
			for (int i = 1; i < Consts.TextmarkerColors.Length; i++)
			{
				ListBoxItem lbi =
					new ListBoxItem
					{
						Background =
							i == (int) pGroupSelUC.GroupTextmarkerValue
								? Consts.IsSelectedColorLbiBackground
								: Brushes.Transparent
					};
				GroupColorBox cb = new GroupColorBox(Consts.TextmarkerColors[i], i == (int) pGroupSelUC.GroupTextmarkerValue, ColorBoxKind.Textmarker);
				lbi.Content = cb;
				lbxTextmarkers.Items.Add(lbi);
			}	
	
			_topLeft = pTopLeft;
			IsBold = pIsBold;
			ShowCollisions = pShowColl;
			_groupSelUC = pGroupSelUC;
			_deactivatedWhileClosing = false;
			EndInit();
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Anchors the window's bottom edge at the given point, 10 units to its left. Example:
			// anchor Y 500 and ActualHeight 120 give Top 380. This reruns on every size change, so
			// the window stays anchored once its content is measured.
			Left = _topLeft.X - 10.0;
			Top = _topLeft.Y - ActualHeight;
		}

		private void lbxTextmarkers_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Consts.TM textmarkerValue;
			// Turns the list index into the enum through its numeric string. Index 2 gives "3" and
			// so TM value 3, undoing the offset of the constructor loop.
			if (Enum.TryParse((SelectedTextmarkerIdx + 1).ToString(), out textmarkerValue))
			{
				_groupSelUC.GroupTextmarkerValue = textmarkerValue;
				CalendarWdw.Current.MarkAllEntriesOfGroupSelUC(_groupSelUC, textmarkerValue);
			}
			_groupSelUC.ActivateGroup();
			UserControls.MonthCalendarUC.DragNDropAllowed = false;
			// Activating the main window deactivates this dialog, so Window_Deactivated closes it
			// after every choice.
			Application.Current.MainWindow.Activate();			
		}
	
		private void lbxFgColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_groupSelUC.GroupFgColor = SelectedFgColor;
			_groupSelUC.GroupFgColorSelectInform(_groupSelUC.GroupSelIdx, SelectedFgColorIdx);
			_groupSelUC.ActivateGroup();
			UserControls.MonthCalendarUC.DragNDropAllowed = false;
			Application.Current.MainWindow.Activate();
		}

		private void lbxBgColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			_groupSelUC.GroupBgColor = SelectedBgColor;
			_groupSelUC.GroupBgColorSelectInform(_groupSelUC.GroupSelIdx, SelectedBgColorIdx);
			_groupSelUC.ActivateGroup();
			UserControls.MonthCalendarUC.DragNDropAllowed = false;
			Application.Current.MainWindow.Activate();
		}

		private void cbxIsBold_Click(object sender, RoutedEventArgs e)
		{
			// Ignores clicks that arrive before the window has finished loading.
			if (!IsLoaded) return;
			_groupSelUC.IsBold = IsBold;
			// The bold state is passed on as 1 or 0.
			_groupSelUC.GroupIsBoldChangedInform(_groupSelUC.GroupSelIdx, IsBold ? 1 : 0);
			_groupSelUC.ActivateGroup();
			Application.Current.MainWindow.Activate();
		}

		private void cbxShowCollisions_Click(object sender, RoutedEventArgs e)
		{
			if (!IsLoaded) return;
			_groupSelUC.ShowCollision = ShowCollisions;
			_groupSelUC.GroupShowCollisionChangedInform(_groupSelUC.GroupSelIdx, ShowCollisions ? 1 : 0);
			_groupSelUC.ActivateGroup();
			UserControls.MonthCalendarUC.DragNDropAllowed = false;
			Application.Current.MainWindow.Activate();
		}

		/// <summary>
		/// Closing the window also deactivates it. Without the flag set in Window_Closing, Close
		/// would be called again while the window is already closing.
		/// </summary>
		private void Window_Deactivated(object sender, EventArgs e)
		{
			if (!_deactivatedWhileClosing) Close();
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_deactivatedWhileClosing = true;
		}
		
	}

	/// <summary>
	/// A 30 by 15 swatch with a rounded black border, filled with the given brush and centred in
	/// its slot.
	/// </summary>
	public class GroupColorBoxKernel : Border
	{
		private const double colorBoxWidth = 30.0;
		private const double colorBoxHeight = 15.0;

		public GroupColorBoxKernel(SolidColorBrush pBackground)
		{
			Height = colorBoxHeight;
			Width = colorBoxWidth;
			Background = pBackground;
			BorderThickness = new Thickness(1.0);
			BorderBrush = Brushes.Black;
			CornerRadius = new CornerRadius(4.0);
			HorizontalAlignment = HorizontalAlignment.Center;
			VerticalAlignment = VerticalAlignment.Center;
		}
	}
}

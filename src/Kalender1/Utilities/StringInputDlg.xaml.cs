/*
 * Shows a modal prompt for one line of text, pre-filled and fully selected, and hands the result
 * back through InputText and Confirmed. An optional check delegate can reject the text on OK,
 * which keeps the dialog open with the text selected again. An optional key makes the window
 * restore its stored position and size when it opens and store them again when it closes.
 */
namespace Kalender1.Utilities {
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
	using Kalender1.Data;

	/// <summary>
	/// Interaktionslogik für StringInputDlg.xaml
	/// </summary>

	public partial class StringInputDlg : Window {
		private string _savePositionAs;

		private CheckActionEH _checkAction = null;

		public StringInputDlg(string pTitel, string pLabel, string pDefaultText) :
		  this(pTitel, pLabel, pDefaultText, null) {
		}

		public StringInputDlg(string pTitel, string pLabel, string pDefaultText,
		  CheckActionEH pCheckActionEH) :
		  this(pTitel, pLabel, pDefaultText, pCheckActionEH, string.Empty) {
		}

		public StringInputDlg(string pTitel, string pLabel, string pDefaultText,
		  CheckActionEH pCheckActionEH, string pToolTipText) :
		  this(pTitel, pLabel, pDefaultText, pCheckActionEH, pToolTipText, null) {
		}

		public StringInputDlg(string pTitel, string pLabel, string pDefaultText,
		   CheckActionEH pCheckActionEH, string pToolTipText, string pSavePositionAs) {
			InitializeComponent();
			_savePositionAs = pSavePositionAs;
			// A null key turns off both restoring and storing the window placement.
			if(_savePositionAs != null) {
				Global.WindowDataTable.SetWindowPosAndSize(_savePositionAs, this);
			}
			tblHeader.Text = pTitel;
			tblLabel.Text = pLabel;
			tbxInputText.Text = pDefaultText;
			Confirmed = false;
			tbxInputText.Focus();
			tbxInputText.SelectAll();
			_checkAction = pCheckActionEH;
			if(!string.IsNullOrEmpty(pToolTipText)) {
				// The duration is in milliseconds, so a set tooltip stays visible for up to one
				// hour.
				ToolTipService.SetShowDuration(tbxInputText, 3600000);
				ToolTipText = pToolTipText;
			}
			// Set last, so the binding of the text box tooltip to ToolTipText sees the value
			// assigned above.
			DataContext = this;
		}

		public string InputText {
			get; private set;
		}

		public bool Confirmed {
			get; private set;
		}

		public string ToolTipText {
			get; private set;
		}

		private void btnOk_Click(object sender, RoutedEventArgs e) {
			// Without a check delegate, any text, including an empty one, is accepted.
			if(_checkAction == null || _checkAction(tbxInputText.Text)) {
				InputText = tbxInputText.Text;
				Confirmed = true;
				DialogResult = true;
				Close();
			} else {
				tbxInputText.SelectAll();
				tbxInputText.Focus();
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e) {
			// For a window shown with ShowDialog, setting DialogResult also closes it, which
			// raises Window_Closing and stores the placement.
			DialogResult = false;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if(_savePositionAs != null) {
				Global.WindowDataTable.StoreWindowData(_savePositionAs, this);
			}
		}
	}
}

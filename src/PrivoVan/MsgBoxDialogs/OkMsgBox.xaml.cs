/*
 * Shows a titled message window with an OK button that closes it. The text styling is set in code,
 * and the asterisk system sound plays on construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Media;

namespace PrivoVan.MsgBoxDialogs
{
	/// <summary>
	/// Interaction logic for OkMsgBox.xaml
	/// </summary>
	public partial class OkMsgBox : Window
	{
		#region -------------------------- Properties --------------------------
		public string Message { get; set; }
		#endregion

		#region --------------------------- Constructors --------------------------
		public OkMsgBox(string pMessage, string pTitle)
		{
			InitializeComponent();
			Title = pTitle;
			Message = pMessage;
			tblMessage.FontSize = 20d;
			tblMessage.FontStyle = FontStyles.Italic;
			tblMessage.FontWeight = FontWeights.Normal;
			btnOk.FontSize = 16d;
			btnOk.FontStyle = FontStyles.Normal;
			// The window is its own data context, so the XAML can bind to Message.
			DataContext = this;
			SystemSounds.Asterisk.Play();
		}
		#endregion

		#region ------------------------ Event Handlers -------------------------
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		#endregion
	}
}

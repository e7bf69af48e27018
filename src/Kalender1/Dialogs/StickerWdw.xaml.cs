/*
 * StickerWdw is a topmost notes window that hides instead of closing, stays inside its owner's
 * bounds, and sets HasChanged on every edit, move, resize or visibility change.
 */
namespace Kalender1.Dialogs {
  using System.Windows;
  using Kalender1.Windows;
  using Kalender1.Data;

  /// <summary>
  /// Interaktionslogik für StickerWdw.xaml
  /// </summary>
  public partial class StickerWdw:Window {
    private const double MinWidthCM = 4;
    private const double MinHeightCM = 4;
    private Kalender1.Data.StickerSetup _stickerSetup;
    private bool _isEmpty;
    public string Notes {
      get {
        return tbxNotes.Text;
      }
      set {
        tbxNotes.Text = value;
      }
    }
    private bool _hasChanged;
    public bool HasChanged {
      get => _hasChanged;
      set => _hasChanged = value;
    }
    /// <summary>
    /// Either restores the saved layout, taking the left and top as offsets from the host window,
    /// or, when the global setup has no positive height, opens centered and sized to its content
    /// with empty notes.
    /// </summary>
    public StickerWdw(Kalender1.Data.StickerSetup pStickersetup, Window pHostWindow, bool pOpenForEdit):base() {
      Owner = pHostWindow;
      _stickerSetup = pStickersetup;
      InitializeComponent();
      // Keeps the window 40 units smaller than its owner in each direction.
      MaxWidth = Owner.ActualWidth - 40;
      MaxHeight = Owner.ActualHeight - 40;
      if (Global.StickerSetup.WdwHeigth <= 0) {
        Notes = string.Empty;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        SizeToContent = SizeToContent.WidthAndHeight;
        MinWidth = 160;
        MinHeight = 160;
      } else {
        Notes = _stickerSetup.Notes;
        WindowStartupLocation = WindowStartupLocation.Manual;
        SizeToContent = SizeToContent.Manual;
        Left = pHostWindow.Left + _stickerSetup.WdwLeft;
        Top = pHostWindow.Top + _stickerSetup.WdwTop;
        Width = _stickerSetup.WdwWidth;
        Height = _stickerSetup.WdwHeigth;
      }
      DataContext = this;
      Topmost = true;
      HasChanged = false;
      if (pOpenForEdit) {
        tbxNotes.SelectAll();
        tbxNotes.Focus();
      }
      // Records whether the text starts empty so TextChanged can detect a switch between empty and
      // non-empty.
      _isEmpty = string.IsNullOrEmpty(tbxNotes.Text);
    }
    public void UpdatePosition(double pDeltaX, double pDeltaY) {
      Left = Left + pDeltaX;
      Top = Top + pDeltaY;
    }
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
      // Closing is cancelled and the window hidden, so the same instance can be shown again.
      e.Cancel = true;
      Hide();
    }
    private void tbxNotes_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
      // The owner's sticker icon is updated only when the text switches between empty and
      // non-empty, not on every keystroke.
      if (!(string.IsNullOrEmpty(tbxNotes.Text) == _isEmpty)) {
        ((CalendarWdw) Owner).SetStickerIcon(tbxNotes.Text);
        _isEmpty = string.IsNullOrEmpty(tbxNotes.Text);
      }

      HasChanged = true;
    }
    private void tbxNotes_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e) {
      HasChanged = true;
      // Shrinks the window so its right and bottom edges do not pass the owner's edges.
      double maxWidth = Owner.Left + Owner.ActualWidth - Left;
      if (Width > maxWidth)
        Width = maxWidth;
      double maxHeight = Owner.Top + Owner.ActualHeight - Top;
      if (Height > maxHeight)
        Height = maxHeight;
    }
    private void Window_LocationChanged(object sender, System.EventArgs e) {
      HasChanged = true;
      // Clamps the position so the whole window stays inside the owner's area.
      double maxLeft = Owner.Left + Owner.ActualWidth - this.ActualWidth;
      if (Left < Owner.Left)
        Left = Owner.Left;
      else if (Left > maxLeft)
        Left = maxLeft;

      double maxTop = Owner.Top + Owner.ActualHeight - this.ActualHeight;
      if (Top < Owner.Top)
        Top = Owner.Top;
      else if (Top > maxTop)
        Top = maxTop;
    }
    private void Window_StateChanged(object sender, System.EventArgs e) {
      // Minimizing is undone at once and the window is reset to 160 by 160.
      if (WindowState == System.Windows.WindowState.Minimized) {
        WindowState = System.Windows.WindowState.Normal;
        Width = 160;
        Height = 160;
      }
    }
    private void tbxNotes_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
      DragMove();
    }
    private void Window_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
      HasChanged = true;
    }

  }
}

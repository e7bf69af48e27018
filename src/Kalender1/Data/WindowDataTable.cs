/*
 * Keeps the remembered position and size of named windows in a list that is read from an XML file
 * in the application folder when the table is created and written back on request. StoreWindowData
 * records a window's current bounds under its name, and SetWindowPosAndSize applies stored bounds
 * to a window. HasChanged tells whether anything new was recorded since the last save, so a caller
 * can skip SaveTableToXML when no window moved.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using PrivoVan;
using System.Linq;

namespace Kalender1.Data
{
  // ==========================================================
  /// <summary>
  /// Window-Daten (Position, Größe) bestimmter Fenster beim Kalender-Start restaurieren.
  /// Wird bei StartUp geladen und bei Shutdown gespeichert.
  /// </summary>
  public class WindowDataTable
  {
    /// <summary>
    /// The public fields are what the XML helpers write and read, and the window name is the key
    /// for every lookup.
    /// </summary>
    public struct WindowData
    {
      public string WindowName;
      public double Left;
      public double Top;
      public double Width;
      public double Height;

      // --------------------------------
      public WindowData(string pWdwName, Window pWindow)
      {
        WindowName = pWdwName;
        Left = pWindow.Left;
        Top = pWindow.Top;
        Width = pWindow.Width;
        Height = pWindow.Height;
      }

      // --------------------------------
      public bool Equals(string pWdwName, Window pWindow)
      {
        // This is an exact double comparison, so any shift of position or size, however small,
        // counts as a change.
        return (WindowName == pWdwName
          && Left == pWindow.Left
          && Top == pWindow.Top
          && Width == pWindow.Width
          && Height == pWindow.Height);
      }
      //---------------------------------
    }
    #region  --------- Fields---------

    public const string WindowDataTableFn = "K1_WindowDataTable.xml";

    public List<WindowData> _wdwDataList;
    StringBuilder _errorsSB;

    #endregion
    // --------------------------------

    #region  ------ Constructor -------

    public WindowDataTable()
    {
      _errorsSB = new StringBuilder();
      LoadTableFromXML();
    }

    #endregion
    // --------------------------------

    #region  ------ Properties --------

    public bool HasChanged { get; private set; }

    #endregion
    // --------------------------------

    #region  ------- Methods ---------

    // -----------------------
    public void StoreWindowData(string pWindowName, Window pWindow)
    {
      // The lookup is by name, and only the first entry with that name is compared.
      List<string> allWndwNames = _wdwDataList.Select(wd => wd.WindowName).ToList();
      int idx = allWndwNames.IndexOf(pWindowName);
      bool anyChange = false;
      if (idx > -1)
      {
        if (!_wdwDataList[idx].Equals(pWindowName, pWindow))
        {
          anyChange = true;
          // A changed entry is removed and the new one is appended at the end, so the list order
          // follows the time of the last change.
          _wdwDataList.RemoveAt(idx);
        }
      }
      else
        anyChange = true;

      if (anyChange)
      {
        _wdwDataList.Add(new WindowData(pWindowName, pWindow));
        // Unchanged bounds leave HasChanged untouched, so storing an unmoved window does not mark
        // the table for saving.
        HasChanged = true;
      }
    }

    // -----------------------
    /// <summary>
    /// Für das mit pWdwName bezeichnete Fenster wird anhand
    /// von _wdwDataList die Position und Größe bestimmt und gesetzt..
    /// </summary>
    /// <param name="pWindowName"></param>
    /// <param name="pWindow"></param>
    public bool SetWindowPosAndSize(string pWindowName, Window pWindow)
    {
      bool retv;
      var query = _wdwDataList.Where(wd => wd.WindowName == pWindowName);
      if (query != null && query.Count() > 0)
      {
        WindowData wdwPosData = query.First();
        // A manual startup location makes WPF use the Left and Top values set next instead of its
        // own placement.
        pWindow.WindowStartupLocation = WindowStartupLocation.Manual;
        pWindow.Left = wdwPosData.Left;
        pWindow.Top = wdwPosData.Top;
        pWindow.Width = wdwPosData.Width;
        pWindow.Height = wdwPosData.Height;
        retv = true;
      }
      else
        retv = false;
      // False means no entry exists for this name, and the window keeps whatever placement it
      // already has.
      return retv;
    }

    // -----------------------
    public bool SaveTableToXML()
    {
      string dataPath
        = Path.Combine(Global.ApplDir, WindowDataTableFn);
      bool retv = Util.WriteToXML(_wdwDataList, dataPath);
      if (!retv)
      {
        _errorsSB.AppendLine("Kann Windowdaten nicht auf <" + dataPath + "> speichern !\n-------------------\n" + Util.ErrorText);
      }
      // HasChanged is cleared whether or not the write succeeded; a failure shows only in the
      // return value and the error buffer.
      HasChanged = false;
      return retv;
    }

    // ----------------------
    public void LoadTableFromXML()
    {
      _wdwDataList =
        Util.ReadFromXML<List<WindowData>>(Path.Combine(Global.ApplDir, WindowDataTableFn));

      // When the helper returns null, an empty list is used, so the other methods always have a
      // list to work on.
      if (_wdwDataList == null)
        _wdwDataList = new List<WindowData>();
    }
    #endregion
    // --------------------------------
  }
}

/*
 * Holds the ordered list of named view setups together with visibility flags for the five standard
 * view buttons, and saves the whole object to an XML file in the application folder. Every editing
 * method (add, insert, rename, remove, move, button switches) sets Changed, and SaveToXML clears
 * it after a successful write. LoadFromXML is the way to obtain an instance from disk. Names is
 * rebuilt from Setups on every read, so name positions always match the current list order.
 * Insert, rename and remove report refusals through ErrorText instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using Kalender1.Entities;
using System;
using System.Windows;
using System.Windows.Controls;
using PrivoVan;
using Kalender1.Utilities;
using System.Linq;
using Kalender1.Data;

namespace Kalender1.Data
{
  // --------------------------------------------------
  // Verwaltet alle "Views" bzw. "Ansichten".
  // Eine "Ansicht" legt die Anordnung der Gruppen-Rbns, die Default-Ansicht,
  // die Begrenzung des Umfangs der Kalenderdaten, Minimale / Maximale Anzahl
  // angezeigter Tage, HighLight-Farbe für aktuellen Tag, manuelle Fensterverschiebung,
  // und allgemeine Druckoptionen fest.
  // --------------------------------------------------
  public class ViewSetups
  {
    // --------------------------
    public const string ViewSetupsXML_Fn = "K1_ViewSetups.xml";
    /// <summary>
    /// This matches the length of StandardViewRbnsIsVisible, whose five flags all start out true.
    /// </summary>
    public const int CntOfStandardViews = 5;
    [NonSerializedAttribute]
    public string ErrorText;

    // ----------
    private List<ViewSetup> _setups;
    public List<ViewSetup> Setups 
    { 
      get { return _setups; }
      set { _setups = value; }  // für Serialisierung wg. setter
    }

    // ---------------------
    public List<string> Names
    {
      get { return Setups.Select(s => s.Name).ToList(); }
    }

    // --------------------------
    // Bei welchen der Standard-Ansichten die Schalter sichtbar sein sollen ?
    private bool[] _standardViewRbnsIsVisible;
    public bool[] StandardViewRbnsIsVisible
    {
      get { return _standardViewRbnsIsVisible; }
      set { _standardViewRbnsIsVisible = value;     // für Serialisierung wg. setter
      }
    }

    // --------------------------
    private bool _changed;
    public bool Changed
    {
      get { return _changed; }
      set { _changed = value; }
    }

    // --------------------------
    // Für Weitergabe beim restoreDefaults ....
    private string _lastUsedName;
    public string LastUsedName
    {
      get { return _lastUsedName; }
      set { _lastUsedName = value; }
    }

    // ---------------------
    public ViewSetups()
    {
      Setups = new List<ViewSetup>();
      StandardViewRbnsIsVisible = new bool[] { true, true, true, true, true };
      Changed = false;
      LastUsedName = string.Empty;
    }

    // ------------------------------
    public ViewSetup Get(string pName)
    {
      var query = from su in Setups
                  where su.Name == pName
                  select su;
      var list = query.ToList();
      // Returns the first setup with exactly that case-sensitive name, or null when none exists.
      return (list != null && list.Count > 0) ? list.First() : null;
    }

    // ---------------------
    public void AddOrUpdate(string pName, CalUserSetup pCalUserSetup, PrintUserSettings pPrintUserSettings)
    {
      // Null or empty names are ignored without touching Changed or LastUsedName.
      if (string.IsNullOrEmpty(pName))
        return;

      ViewSetup vs = new ViewSetup(pName, pCalUserSetup, pPrintUserSettings);
      int oldViewAt = Names.IndexOf(pName);
      // An existing name is replaced in place, so the view keeps its position; a new name is
      // appended at the end.
      if (oldViewAt < 0)
        Setups.Add(vs);
      else
        Setups[oldViewAt] = vs;

      _lastUsedName = pName;
      Changed = true;
    }

    // ---------------------
    public void AddAtPos(int pPos, string pName, CalUserSetup pCalUserSetup, PrintUserSettings pPrintUserSettings)
    {
      ErrorText = string.Empty;
      // Duplicate names are refused here, whereas AddOrUpdate would overwrite the existing view.
      if (Names.IndexOf(pName) > -1)
      {
        ErrorText = TG.get("Msg_View_NameAlreadyExisting", pName);
        return;
      }
      ViewSetup vs = new ViewSetup(pName, pCalUserSetup, pPrintUserSettings);
      Setups.Insert(pPos, vs);
      _lastUsedName = pName;
      Changed = true;
    }

    // ------------------------
    public bool Rename(string pOldName, string pNewName)
    {
      ErrorText = string.Empty;
      int oldViewAt = Names.IndexOf(pOldName);

      if (oldViewAt < 0)
      {
        ErrorText = TG.get("Msg_View_NameNotExisting", pOldName);
        return false;
      }
      else if (Names.Contains(pNewName))
      {
        // Renaming to the same name also lands here: Rename("A", "A") finds "A" and then reports
        // it as already existing.
        ErrorText = TG.get("Msg_View_NameAlreadyExisting", pNewName);
        return false;
      }
      Setups[oldViewAt].Name = pNewName;
      _lastUsedName = pNewName;
      Changed = true;
      return true;
    }

    // ------------------------
    public bool Remove(string pName)
    {
      ViewSetup vs = null;
      try
      {
        // First throws when nothing matches; the empty catch leaves vs null, which leads to the
        // not-existing message.
        vs = (from su in Setups
              where su.Name == pName
              select su).First();
      }
      catch
      {
      }
      if (vs != null)
      {
        Setups.Remove(vs);
        ErrorText = string.Empty;
      }
      else
      {
        ErrorText = TG.get("Msg_View_NameNotExisting", pName);
      }
      // Changed is set even when no view was removed.
      Changed = true;
      return string.IsNullOrEmpty(ErrorText);
    }

    // ------------------------
    public void MoveTo(string pViewName, int pDir)
    {
      int oldIdx = Names.IndexOf(pViewName);
      if (oldIdx < 0)
        return;

      // The first view cannot move up and the last cannot move down, and any pDir other than 1 or
      // 2 is ignored.
      if (pDir == 1)  // Hoch-Pfeil gedrückt
      {
        if (oldIdx > 0)
        {
          // Reversing a range of two swaps the view with its neighbour above. Example: index 3
          // with pDir 1 swaps entries 2 and 3.
          Setups.Reverse(oldIdx - 1, 2);
          Changed = true;
        }
      }
      else if (pDir == 2)// Runter-Pfeil gedrückt
      {
        if (oldIdx < Setups.Count - 1)
        {
          Setups.Reverse(oldIdx, 2);
          Changed = true;
        }
      }
    }

    // ------------------------
    public void SwitchOffStdViewRbn(int pIdx)
    {
      // An index outside the flags array is ignored, but Changed is still set.
      if (pIdx >= 0 && pIdx < StandardViewRbnsIsVisible.Length)
      {
        StandardViewRbnsIsVisible[pIdx] = false;
      }
      Changed = true;
    }

    // ------------------------
    public void SwitchOnAllStdViewRbns()
    {
      for (int i = 0; i < StandardViewRbnsIsVisible.Length; i++)
      {
        StandardViewRbnsIsVisible[i] = true;
      }
      Changed = true;
    }


    // -------------------------
    public bool SaveToXML()
    {
      string dataPath = Path.Combine(Global.ApplDir, ViewSetupsXML_Fn);
      ErrorText = string.Empty;
      bool retv = Util.WriteToXML(this, dataPath);
      if (retv)
      {
        ErrorText = string.Empty;
        // Changed is cleared only on success, so a failed save keeps the edits marked for another
        // attempt.
        Changed = false;
      }
      else
      {
        ErrorText = "Error storing view on  <" + dataPath + "> !\n-------------------\n" + Util.ErrorText;
      }
      return retv;
    }

    // -------------------------
    public static ViewSetups LoadFromXML()
    {
      ViewSetups vss =
        Util.ReadFromXML<ViewSetups>(Path.Combine(Global.ApplDir, ViewSetupsXML_Fn));
      // When the helper returns null, a fresh instance with all button flags on and no setups is
      // used.
      if (vss == null)
        vss = new ViewSetups();

      // The error text and last used name are cleared after loading, and the freshly read setups
      // count as unchanged.
      vss.ErrorText = vss.LastUsedName = string.Empty;
      vss.Changed = false;

      // u.U. aus älterer Version: TextmarkerColorIdxs nicht vorhanden -> Init ist nun notwendig
      for (int v = 0; v < vss.Setups.Count; v++)
      {
        ViewSetup vs = vss.Setups[v];
        // Setups stored without TextmarkerColorIdxs get an array as long as AllGroupNames with
        // every entry set to 5.
        if (vs.CalUserSetup.TextmarkerColorIdxs == null)
        {
          vs.CalUserSetup.TextmarkerColorIdxs = new int[vs.CalUserSetup.AllGroupNames.Length];
          for (int i = 0; i < vs.CalUserSetup.TextmarkerColorIdxs.Length; i++)
          {
            vs.CalUserSetup.TextmarkerColorIdxs[i] = 5;
          }
        }
      }

      return vss;
    }

    // -------------------------
  }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kalender1.Constants;
using Kalender1.Entities;

namespace Kalender1.Data
{
  /// <summary>
  /// Eine abonnierte öffentliche Gruppendatei (auf der Platte oder im Internet) aus der Startliste
  /// (K1_OeffentlicheGruppen.xml). Wird mit dem XmlSerializer geschrieben, daher öffentliche get/set-Properties.
  /// </summary>
  public class PublicGroupFileInfo
  {
    public enum StatusE { Aktiv, Deaktiviert, Fehler }

    /// <summary>
    /// Textmarker auf einem einzelnen Eintrag einer schreibgeschützten Gruppe, über den Schlüssel des Eintrags gespeichert.
    /// </summary>
    public class MarkedEntry
    {
      public Entry.IDStruct ID { get; set; }
      public Consts.TM TextmarkerValue { get; set; }
    }

    #region Constructor

    public PublicGroupFileInfo()
    {
      Status = StatusE.Aktiv;
      Path = string.Empty;
      Url = string.Empty;
      Filter = string.Empty;
      GroupNameDisplayed = string.Empty;
      GroupNameByUser = string.Empty;
      AlarmLevel = -2;                     // nie erinnern, wie bei neuen Gruppen
      TextmarkerValue = Consts.TM.NotSet;
      MarkedEntries = new List<MarkedEntry>();
    }

    /// <summary>Datei auf der Platte</summary>
    public PublicGroupFileInfo(string pPath) : this(pPath, string.Empty, false)
    {
    }

    public PublicGroupFileInfo(string pPathUrl, string pFilter, bool pIsInternetFile) : this()
    {
      IsInternetFile = pIsInternetFile;
      if (pIsInternetFile)
        Url = pPathUrl;
      else
        Path = pPathUrl;
      SetFilter(pFilter);
      GroupNameDisplayed = PureName;
    }
    #endregion Constructor

    #region Public properties

    public StatusE Status { get; set; }
    public string Path { get; set; }
    public string Url { get; set; }
    public bool IsInternetFile { get; set; }
    public string Filter { get; set; }
    public string GroupNameDisplayed { get; set; }
    public string GroupNameByUser { get; set; }
    public bool IsOwn { get; set; }
    public int AlarmLevel { get; set; }
    /// <summary>Textmarker der ganzen Gruppe</summary>
    public Consts.TM TextmarkerValue { get; set; }
    public List<MarkedEntry> MarkedEntries { get; set; }

    public string DsplPathUrl
    {
      get { return IsInternetFile ? Url : Path; }
    }

    /// <summary>Dateiname ohne Verzeichnis und Endung</summary>
    public string PureName
    {
      get { return System.IO.Path.GetFileNameWithoutExtension(DsplPathUrl); }
    }
    #endregion Public properties

    #region Public methods

    public void SetFilter(string pFilter)
    {
      Filter = pFilter == null ? string.Empty : pFilter.Trim();
    }

    public void AddMarkedEntry(Entry pEntry, Consts.TM pTextmarkerValue)
    {
      Entry.IDStruct id = new Entry.IDStruct(pEntry);
      MarkedEntries.RemoveAll(me => me.ID.Equals(id));
      MarkedEntries.Add(new MarkedEntry { ID = id, TextmarkerValue = pTextmarkerValue });
    }

    /// <summary>Textmarker des Eintrags oder Consts.TM.NotSet, wenn er nicht markiert ist.</summary>
    public Consts.TM GetTextmarkerValue(Entry pEntry)
    {
      Entry.IDStruct id = new Entry.IDStruct(pEntry);
      MarkedEntry marked = MarkedEntries.FirstOrDefault(me => me.ID.Equals(id));
      return marked != null ? marked.TextmarkerValue : Consts.TM.NotSet;
    }

    public void ClearMarkedEntries()
    {
      MarkedEntries.Clear();
    }

    /// <summary>
    /// Nach dem Einlesen aus der XML-Datei: fehlende Angaben (ältere Dateien) durch Vorgaben ersetzen.
    /// </summary>
    public void CheckData()
    {
      if (Path == null) Path = string.Empty;
      if (Url == null) Url = string.Empty;
      if (GroupNameByUser == null) GroupNameByUser = string.Empty;
      if (MarkedEntries == null) MarkedEntries = new List<MarkedEntry>();
      SetFilter(Filter);
      if (string.IsNullOrEmpty(GroupNameDisplayed)) GroupNameDisplayed = PureName;
    }

    /// <summary>
    /// Entfernt die Sperrdatei (Pfad + ".lock") einer Datei auf der Platte. Die Sperre eines anderen Benutzers
    /// (Inhalt der Sperrdatei) nur mit pAuchFremde.
    /// </summary>
    public void RemoveLock(bool pAuchFremde)
    {
      if (IsInternetFile || string.IsNullOrEmpty(Path))
        return;
      string lockPath = Path + ".lock";
      try
      {
        if (File.Exists(lockPath) && (pAuchFremde || File.ReadAllText(lockPath).Trim() == Environment.UserName))
          File.Delete(lockPath);
      }
      catch (Exception) { }
    }
    #endregion Public methods
  }
}

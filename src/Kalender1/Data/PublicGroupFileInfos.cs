/*
 * Keeps the user's list of public group files, which can be local paths or URLs, and stores it as
 * XML at Global.PublicGroupFileInfosFilePath. LoadFromXMLFile restores the list, or creates and
 * writes an empty one, and then has each entry check its data. The add methods write the XML at
 * once. The delete methods only set HasChanged and leave saving to the caller. Failures are
 * reported through ErrorText.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;
using System.IO;
using Kalender1.Entities;
using System.Linq;
using PrivoVan;
using Microsoft.Win32;
using System.Text;

namespace Kalender1.Data
{
  public class PublicGroupFileInfos
  {
    #region Konstanten

    const bool OK = true,
               ERROR = false;

    #endregion Konstanten

    #region Data
    //=== members ===
    static List<PublicGroupFileInfo> _fileInfos;
    #endregion Data

    #region Constructor

    public PublicGroupFileInfos()
    {
      // _fileInfos is static, so constructing any instance replaces the list that all instances
      // share.
      _fileInfos = new List<PublicGroupFileInfo>();
      HasChanged = false;
      ErrorText = string.Empty;
      DefaultPublicFileDirectory = Global.ApplDir;
      LastUrl = string.Empty;
    }
    #endregion Constructor

    #region Public properties

    public List<PublicGroupFileInfo> FileInfos
    {
      get { return _fileInfos; }
      set { _fileInfos = value; }
    }

    public PublicGroupFileInfo this[int i]
    {
      get { return _fileInfos[i]; }
    }

    public int Count
    {
      get { return _fileInfos.Count; }
    }

    public bool HasChanged { get; set; }

    public string ErrorText { get; set; }
    /// <summary>
    /// HasError is true whenever ErrorText is non-empty, so callers should clear ErrorText once
    /// they have handled an error.
    /// </summary>
    public bool HasError { get { return ErrorText.Length > 0; } }

    public string DefaultPublicFileDirectory { get; set; }

    public string LastUrl { get; set; }

    public List<string> Paths
    {
      get
      {
        // Returns a new list, so changes made to it do not affect the stored entries.
        return _fileInfos.Select(p => p.DsplPathUrl).ToList();
      }
    }
    #endregion Public properties

    #region Public methods

    //=== public static methods ===

    public static PublicGroupFileInfos LoadFromXMLFile()
    {
      PublicGroupFileInfos list = null;

      list = Util.ReadFromXML<PublicGroupFileInfos>(Global.PublicGroupFileInfosFilePath);

      // A null result from the read means the file is missing or unreadable, so an empty list is
      // written and the file exists next time.
      if (list == null)
      {
        list = new PublicGroupFileInfos();
        list.SaveToXMLFile();
      }
      foreach (var item in list.FileInfos)
      {
        item.CheckData();
      }
      return list;
    }

    //=== public methods (non static) ===

    public bool SaveToXMLFile()
    {
      bool rc = Util.WriteToXML<PublicGroupFileInfos>(this, Global.PublicGroupFileInfosFilePath);
      if (!rc)
      {
        ErrorText = "Fehler beim Schreiben auf <" + Global.PublicGroupFileInfosFilePath + ">" + Util.ErrorText;
      }
      return rc;
    }

    public bool LoadNewDiskFileInfo()
    {
      bool rc = false;                 // true: neue Datei geladen, false: Abbruch oder Fehler
      OpenFileDialog openFileDlg = new OpenFileDialog();
      openFileDlg.InitialDirectory = DefaultPublicFileDirectory;
      openFileDlg.Multiselect = true;
      openFileDlg.Filter = "Kalender1-Gruppendateien|*.txt";

      bool first = true;
      bool atLeastOneOk = false;
      StringBuilder errSb = new StringBuilder();

      if (openFileDlg.ShowDialog() == true)
      {
        // Every selected file is added without a duplicate check, and only the first path's folder
        // becomes the new default dialog folder.
        foreach (string path in openFileDlg.FileNames)
        {
          _fileInfos.Add(new PublicGroupFileInfo(path));
          atLeastOneOk = true;
          if (first)
          {
            rc = true;
            DefaultPublicFileDirectory = System.IO.Path.GetDirectoryName(path);
            first = false;
          }
          HasChanged = true;
        }
        if (atLeastOneOk) { SaveToXMLFile(); }
      }

      ErrorText = errSb.ToString();
      return rc;
    }

    public bool LoadNewNetFileInfo(string pUrl, string pFilter)
    {
      Util.InternetResult irc;
      string xmlString;
      IEnumerable<PublicGroupFileInfo> sAlreadyInUse;

      // URLs containing "click-tt" are fetched as a string and all others through
      // DownLoadFilePlus. In both cases a failed download returns false before the list is
      // touched.
      if (!pUrl.Contains("click-tt"))
      {
        irc = Util.DownLoadFilePlus(pUrl, string.Empty);
        if (irc != Util.InternetResult.Ok)
        {
          ErrorText = "Fehler beim Downlaod von --- " + pUrl + " --- !\n\n " + Util.ErrorText;
          return false;
        }
      }
      else
      {
        xmlString = Util.DownLoadStringPlus(pUrl);
        if (xmlString == null)
        {
          ErrorText = "Fehler beim Downlaod von --- " + pUrl + " --- !\n\n " + Util.ErrorText;
          return false;
        }
      }
      // The URL is compared exactly. A known URL is not added again; its entries are set to Aktiv
      // instead, without saving or setting HasChanged.
      sAlreadyInUse = _fileInfos.Where(fi => fi.DsplPathUrl == pUrl);
      if (sAlreadyInUse.Count() == 0)
      {
        LastUrl = pUrl;
        FileInfos.Add(new PublicGroupFileInfo(pUrl, pFilter, true));
        SaveToXMLFile();
        ErrorText = string.Empty;
      }
      else
      {
        foreach (var item in sAlreadyInUse)
        {
          item.Status = PublicGroupFileInfo.StatusE.Aktiv;
        }
      }
      return true;
    }

    public void DeleteFileInfo(int pIdx)
    {
      // Indexes at or beyond Count are ignored.
      if (pIdx < _fileInfos.Count)
      {
        _fileInfos.RemoveAt(pIdx);
        HasChanged = true;
      }
    }

    public void DeleteFileInfo(PublicGroupFileInfo pPgfi)
    {
      if (pPgfi != null)
      {
        _fileInfos.Remove(pPgfi);
        HasChanged = true;
      }
    }

    /// <summary>
    /// Reverses pOffs entries starting at pIdx, so (1, 2) swaps entries 1 and 2.
    /// </summary>
    public void Reverse(int pIdx, int pOffs) { _fileInfos.Reverse(pIdx, pOffs); }

    public void Add(PublicGroupFileInfo pPgfi)
    {
      if (pPgfi == null) { return; }
      _fileInfos.Add(pPgfi);

      // Internet entries have no folder to remember. For local entries, an exception from
      // GetDirectoryName is swallowed so the entry is still saved.
      if (!pPgfi.IsInternetFile)
      {
        try
        {
          DefaultPublicFileDirectory = System.IO.Path.GetDirectoryName(pPgfi.Path);
        }
        catch (Exception) { }

      }
      SaveToXMLFile();
    }

    #endregion Public methods
  }
}

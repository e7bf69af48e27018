using System;
using System.Windows;
using System.Windows.Controls;

namespace Kalender1.Utilities
{
  #region class VersionS
  // --------------------------------------------------------------------------------------------------
  // Für Serialisierungs von Version
  // --------------------------------------------------------------------------------------------------
  public class VersionS
  {
    #region private / internal fields ===========================

    // -------------------------------------------------------------------------------------------
    public int[] Nbrs;

    #endregion
    #region Constructor ===========================

    // -------------------------------------------------------------------------------------------
    public VersionS(int nbr)
    {
      // There are always exactly four parts, and SetFromString and Equals rely on this length.
      // Example: new VersionS(-1) yields "-1.-1.-1.-1", which IsValid reports as invalid.
      Nbrs = new int[4];
      for (int i = 0; i < Nbrs.Length; i++)
        Nbrs[i] = nbr;
    }

    #endregion
    #region Properties and methods=========================

    // -------------------------------------------------------------------------------------------
    public override string ToString()
    {
      return (Nbrs[0]).ToString() + "." + (Nbrs[1]).ToString()
        + "." + (Nbrs[2]).ToString() + "." + (Nbrs[3]).ToString();
    }

    // -------------------------------------------------------------------------------------------
    public bool SetFromString(string pVersStr)
    {
      string[] aNumbers = pVersStr.Split('.');
      // Only strings with exactly four dot-separated parts are accepted; "1.2.3" returns false and
      // leaves Nbrs unchanged.
      if (aNumbers.Length != Nbrs.Length)
        return false;

      bool Ok = false;
      int c = 0;
      foreach (string s in aNumbers)
      {
        // Parsing writes straight into Nbrs, so for "1.x.3.4" the first part is already
        // overwritten when false is returned.
        Ok = Int32.TryParse(s, out Nbrs[c++]);
        if (!Ok)
          break;
      }
      return Ok;
    }

    // -------------------------------------------------------------------------------------------
    public bool Equals(VersionS pOther)
    {
      bool result = true;
      for (int i = 0; i < Nbrs.Length; i++)
      {
        if (pOther.Nbrs[i] != Nbrs[i])
        {
          result = false;
          break;
        }
      }
      return result;
    }

    // -------------------------------------------------------------------------------------------
    public bool IsValid()
    {
      // Only the first part is checked, so 0.-1.0.0 counts as valid.
      return (Nbrs[0] >= 0);
    }
    #endregion
  }
  #endregion
}

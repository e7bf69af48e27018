/*
 * Describes a country by display name, data file name and a list of state names. It derives a
 * shortcut from the data file name and sorts countries alphabetically by name.
 */
using System;
using System.Collections.Generic;

using Kalender1.Utilities;

namespace Kalender1.Entities
 { //========================
 public class Country : IComparable
   {
   #region Properties

   public string Name { get; set; }

   public string Shortcut { get { return GetCountryShortcut(); } }

   public string DataFileName { get; set; }

   public List<string> StateNames { get; set; }

   #endregion Properties

   //====================
   public Country(string pName, string pDataFileName)
     {
     Name = pName;
     DataFileName = pDataFileName;

     StateNames = new List<string>();
     }

   //-------------
   private string GetCountryShortcut()
     {
     // Takes the text between the last '_' and the last '.', e.g. "holidays_DE.xml" gives "DE". It
     // gives "???" if '_' is missing or first, or no '.' follows it. A null DataFileName throws.
     int lLastUnderline = DataFileName.LastIndexOf('_');
     int lLastPoint = DataFileName.LastIndexOf('.');
     if (lLastUnderline > 0 && lLastPoint > lLastUnderline)
       return DataFileName.Substring(lLastUnderline + 1, lLastPoint - lLastUnderline - 1);
     else
       return "???";
     }

   //==================
   public int CompareTo(Object pObj)
     {
     // Any argument that is not a Country, null included, yields Int32.MinValue.
     int lResult = Int32.MinValue;
     Country lCountry = pObj as Country;
     if (lCountry != null)
       {
       lResult = this.Name.CompareTo(lCountry.Name);
       }

     return lResult;
     }
   }  //==============
 }  //=================

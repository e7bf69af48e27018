/*
 * Describes holidays in two forms. HolidayDescr is a rule with day, month, a calculation mode, a
 * free-day flag, priority and a states string, and it can print itself as a fixed-width table row.
 * Holiday is one concrete dated occurrence with the same name, priority and free-day flag. Holiday
 * also maps detail levels to translated display text.
 */
using System;
using Kalender1.Utilities;

namespace Kalender1.Entities
{
   public class HolidayDescr
   {
      /// <summary>
      /// The calculation modes are kept as these short codes. ToString prints them by their enum
      /// names.
      /// </summary>
      public enum ModusEn
      {
         FIX,
         RES,
         R4A,
         WDM
      }

      public string Name { get; set; }
      public ModusEn Modus { get; set; }
      public int Day { get; set; }
      public int Month { get; set; }
      public bool IsFree { get; set; }
      public HolidayPriorityEn Priority { get; set; }
      public string States { get; set; }


      public HolidayDescr(string pName, ModusEn pModus,
                          int pDay, int pMonth, bool pIsFree,
                          HolidayPriorityEn pPriority, string pStates)
      {
         Name     = pName;   Modus    = pModus;
         Day      = pDay;    Month    = pMonth;
         Priority = pPriority; IsFree  = pIsFree;
         States   = pStates;
      }


      public override string ToString()
      {
         // Columns have fixed widths: name 30, mode 7, day and month right-aligned in 4 each. For
         // example, day 1, month 5, free, gives "   1   5  F   " followed by the priority and
         // states.
         string res = "  " + Name.PadRight(30) +
                      Modus.ToString().PadRight(7) +
                      Day.ToString().PadLeft(4) + Month.ToString().PadLeft(4) + "  " +
                      (IsFree ? "F" : "N").PadRight(4) +
                      Priority.ToString().PadRight(10) +
                      States;
            return res;
      }
   }




   /// <summary>
   /// A dated holiday instance; its properties can only be set inside the class.
   /// </summary>
   public class Holiday
   {
      public string Name { get; private set; }
      public DateTime Date { get; private set; }
      public HolidayPriorityEn Priority { get; private set; }
      public bool IsFree { get; private set; }
      public bool IsFix { get; private set; }


      public Holiday(string pName, DateTime pDT, bool pIsFree, HolidayPriorityEn pPriority)
      {
         Name = pName;   Date = pDT;
         IsFree = pIsFree; Priority = pPriority;
      }

      public override string ToString()
      {
         return Name + " ist am " + Date.ToShortDateString();
      }

      /// <summary>
      /// It returns the translated text for Low or Medium. Any other value, including High, gives
      /// the High text.
      /// </summary>
      public static string DetailLevelString(HolidayDetailLevelEn pDetailEn)
      {
         switch (pDetailEn)
         {
            case HolidayDetailLevelEn.Low:
               return TG.get("DetailLevel_Low");
            case HolidayDetailLevelEn.Medium:
               return TG.get("DetailLevel_Medium");
         default: // wie HolidayDetailLevelEn.High:
            return TG.get("DetailLevel_High");
         }
      }

   }
}

/*
 * Supplies fixed German error messages for an empty group, for an Outlook import whose target
 * group is of the wrong kind (birthdays versus appointments), and for an incomplete export. Each
 * property returns the same literal on every read and holds no state.
 */
namespace Kalender1.Constants
{
  // ====================================================================
  class ErrorTexts
  {
    public static string GroupIsEmptyET
    {
      get { return "Die Gruppe enthält keine Einträge."; }
    }

    public static string AimMustBeBirthdayGroupET
    {
      get
      {
        // The embedded \n breaks split the message into a statement and a tip spread over
        // following lines.
        return "Beim Import von Geburtstagen aus Outlook muss die Zielgruppe eine Geburtstagsgruppe sein.\nTipp: Im Dialog bei \"Ziel-Gruppe\" eienen neuen Gruppennamen angeben. So wird beim Import automatisch eine\nGeburtstagsgruppe angelegt."; }
    }

    public static string AimMustBeTerminGroupET
    {
      get
      {
        return "Beim Import von Terminen aus Outlook muss die Zielgruppe eine Termingruppe sein.\nTipp: Im Dialog bei \"Ziel-Gruppe\" eienen neuen Gruppennamen angeben. So wird beim Import automatisch eine\nTermingruppe angelegt."; }
    }
    public static string NotAllEntriesExportedET
    {
      get { return "Es konnten nicht alle Einträge exportiert werden."; }
    }
  }
}

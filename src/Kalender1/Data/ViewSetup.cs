using Kalender1.Entities;

namespace Kalender1.Data
{
  // --------------------------------------------------
  // Eine benannte "Ansicht": Starteinstellung des Kalenders und Druckeinstellungen.
  // Wird in ViewSetups mit dem XmlSerializer gespeichert.
  // --------------------------------------------------
  public class ViewSetup
  {
    public string Name { get; set; }
    public CalUserSetup CalUserSetup { get; set; }
    public PrintUserSettings PrintUserSettings { get; set; }

    // ---------------------
    public ViewSetup()
    {
      Name = string.Empty;
    }

    // ---------------------
    public ViewSetup(string pName, CalUserSetup pCalUserSetup, PrintUserSettings pPrintUserSettings)
    {
      Name = pName;
      CalUserSetup = pCalUserSetup;
      PrintUserSettings = pPrintUserSettings;
    }
  }
}

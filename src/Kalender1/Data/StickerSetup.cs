/*
 * Holds the sticker window's visibility, position, size and note text, and stores them as an XML
 * file in the application directory. SaveToXML can first copy the live values from a sticker
 * window through GetWindowdata, then passes this whole instance to Util.WriteToXML. LoadFromXML
 * reads the file back and falls back to a default instance whenever reading yields null. ErrorText
 * holds the message of the last failed save and is cleared by a successful one.
 */
using System.Windows;
using System.Xml.Serialization;
using Kalender1.Constants;
using Kalender1.Dialogs;
using Kalender1.Utilities;
using PrivoVan;

namespace Kalender1.Data
{
    /// <summary>Daten zu Notizzettel/Erinnerung implementieren</summary>
    public class StickerSetup
    {
        /// <summary>Fixangabe für Dateinamen, der bei Kgb-Dateiumwandlung nicht geändert wird.</summary> 
        public const string StickerXML_Fn = "K1_StickerWindow.xml";

        #region Instance atttributes

        #region WdwIsVisible
        private bool _WdwIsVisible;
        /// <summary>Window ist gerade sichtbar ?</summary>
        public bool WdwIsVisible
        {
            get { return _WdwIsVisible; }
            set { _WdwIsVisible = value; }
        } 
        #endregion

       #region WdwLeft
        /// <summary>
        /// Horizontal offset from the host window's left edge, not an absolute screen coordinate,
        /// because GetWindowdata subtracts the host's Left.
        /// </summary>
        private double _WdwLeft;
        /// <summary>Window-Position links</summary>
        public double WdwLeft
        {
            get { return _WdwLeft; }
            set { _WdwLeft = value; }
        } 
        #endregion

        #region WdwTop
        private double _WdwTop;
        /// <summary>Window-Position top</summary>
        public double WdwTop
        {
            get { return _WdwTop; }
            set { _WdwTop = value; }
        } 
        #endregion

        #region WdwHeigth
        /// <summary>
        /// Spelled as it stands; renaming it would change the element name written to the XML file.
        /// </summary>
        private double _WdwHeigth;
        /// <summary>Window-Höhe</summary>
        public double WdwHeigth
        {
            get { return _WdwHeigth; }
            set { _WdwHeigth = value; }
        } 
        #endregion

        #region WdwWidth
        private double _WdwWidth;
        /// <summary>Window-Breite</summary>
        public double WdwWidth
        {
            get { return _WdwWidth; }
            set { _WdwWidth = value; }
        } 
        #endregion

        #region Notes
        private string _Notes;
        /// <summary>Die Notes in Textform</summary>
        public string Notes
        {
            get { return _Notes; }
            set { _Notes = value; }
        } 
        #endregion

        #region ErrorText
        private string _ErrorText;
        /// <summary>Letzte Fehlermeldung</summary>
        public string ErrorText
        {
            get { return _ErrorText; }
            set { _ErrorText = value; }
        } 
        #endregion

        #endregion

        #region StickerSetup
        /// <summary>Construktor</summary>
        public StickerSetup()
        {
            WdwIsVisible = false;
            // Position and size start at -1, which marks a default instance, such as the one
            // LoadFromXML returns when nothing could be read.
            WdwWidth = WdwHeigth = WdwTop = WdwLeft = -1;
            Notes = null;
            
            ErrorText = string.Empty;
        } 
        #endregion

        #region SaveToXML
        /// <summary>Speichert Sticker-Setup in XML-Datei</summary>
        public bool SaveToXML(StickerWdw pWindow, Window pHostWindow)
        {
            // Passing null skips the window capture and saves whatever values the instance already
            // holds, for example those loaded earlier.
            if (pWindow != null)
            {
                GetWindowdata( pWindow , pHostWindow);
            }

            // Global.ApplDir must be set before saving, because the file path is built from it.
            string saveFn = System.IO.Path.Combine(Global.ApplDir, StickerXML_Fn);
            bool rc = Util.WriteToXML<StickerSetup>(this, saveFn);
            if (!rc)
            {
                // The message joins the target path and Util.ErrorText, so the cause reported by
                // the XML helper is kept.
                ErrorText = "Kann Notizen nicht auf <" + saveFn + "> speichern !\n-------------------\n" + Util.ErrorText;
            }
            else
            {
                ErrorText = string.Empty;
            }


            return rc;
        } 
        #endregion

        #region LoadFromXML
        /// <summary>Ldt die StickerSetups aus einer XML-Datei</summary>
        public static StickerSetup LoadFromXML()
        {
            // The same path as in SaveToXML is used, so a save followed by a load round-trips
            // through one file.
            StickerSetup lSetup = Util.ReadFromXML<StickerSetup>(System.IO.Path.Combine(Global.ApplDir, StickerXML_Fn));
            if (lSetup == null)
                lSetup = new StickerSetup();

            return lSetup;
        }
        #endregion

        #region GetWindowdata
        /// <summary>Window-Daten von Sticker-Window holen</summary>
        /// <param name="pStickerWdw"></param>
        public void GetWindowdata(StickerWdw pStickerWdw, Window pHostWindow)
        {
            if (pStickerWdw != null)
            {
                WdwIsVisible = pStickerWdw.IsVisible;
                // pHostWindow is used without a null check. Example: sticker Left 500 and host
                // Left 100 store WdwLeft 400.
                WdwLeft = pStickerWdw.Left - pHostWindow.Left;
                WdwTop = pStickerWdw.Top - pHostWindow.Top;
                // ActualHeight and ActualWidth are the rendered size, not the size that was
                // requested.
                WdwHeigth = pStickerWdw.ActualHeight;
                WdwWidth = pStickerWdw.ActualWidth;
                Notes = pStickerWdw.Notes;
            }
        }
        #endregion
    }
}

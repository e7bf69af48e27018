/*
 * Builds a printable calendar page of a given size from the calendar window's current data and the
 * print settings. Title, footer, font size and the four corner icons come from the settings. The
 * group switches and month columns are new controls built over the window's groups and month data,
 * so they show the same rows. None of their delegates are assigned here, so they report nothing to
 * the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Kalender1.Entities;
using Kalender1.Windows;

namespace Kalender1.UserControls
{
    /// <summary>
    /// Der druckbare Kalender in der übergebenen Größe: Titel, Gruppenwähler (falls gewünscht),
    /// die Monatsspalten der aktuellen Ansicht des Kalenderfensters, Fußzeile und die vier Eck-Icons.
    /// </summary>
    public partial class PrintViewUC : UserControl
    {
        private const double IconBaseHeight = 20;     // Icon-Höhe bei SizeFactor 1

        public PrintViewUC(CalendarWdw pCalWdw, PrintUserSettings pPrintUserSettings, Size pSize)
        {
            InitializeComponent();
            Width = pSize.Width;
            Height = pSize.Height;
            FontSize = pPrintUserSettings.IsBigFont ? 12 : 10;

            // For example, 12 × 1.8 = 21.6 with the big font and 10 × 1.8 = 18 otherwise.
            tblTitle.FontSize = FontSize * 1.8;
            tblTitle.Text = pPrintUserSettings.HasTitle ? pPrintUserSettings.UserTitle : string.Empty;
            tblFooter.Text = pPrintUserSettings.HasFooter ? pPrintUserSettings.UserFooter : string.Empty;

            SetIcon(imgTL, pPrintUserSettings.IconTL);
            SetIcon(imgTR, pPrintUserSettings.IconTR);
            SetIcon(imgBL, pPrintUserSettings.IconBL);
            SetIcon(imgBR, pPrintUserSettings.IconBR);

            // Gruppenwähler wie im Kalenderfenster
            if (pPrintUserSettings.ShowGroupSelectors)
            {
                for (int i = 0; i < pCalWdw.AllGroups.Count; i++)
                    wrpGroupSelectors.Children.Add(new GroupSelectorUC(pCalWdw.AllGroups[i], i));
            }

            // Monatsspalten, gleich breit
            AddMonthCalUCs(pCalWdw);
        }

        private void AddMonthCalUCs(CalendarWdw pCalWdw)
        {
            var monthCalDats = pCalWdw.MonthCalDats;
            for (int i = 0; i < monthCalDats.Length; i++)
            {
                // Each new column has the default star width, so all month columns share the width
                // equally.
                grdMonthCals.ColumnDefinitions.Add(new ColumnDefinition());
                var monthCalUC = new MonthCalendarUC(monthCalDats[i], i);
                Grid.SetColumn(monthCalUC, i);
                grdMonthCals.Children.Add(monthCalUC);
            }
        }

        private static void SetIcon(Image pImage, IconInfo pIconInfo)
        {
            // An icon is skipped if it is missing, disabled, has no path or its file does not
            // exist; the image then stays as it is.
            if (pIconInfo == null || !pIconInfo.IsEnabled || string.IsNullOrEmpty(pIconInfo.FilePath) || !File.Exists(pIconInfo.FilePath))
                return;
            pImage.Source = new BitmapImage(new Uri(pIconInfo.FilePath, UriKind.Absolute));
            // The height scales the base height, for example SizeFactor 1.5 gives 30; the margins
            // apply to both sides of each axis.
            pImage.Height = IconBaseHeight * pIconInfo.SizeFactor;
            pImage.Margin = new Thickness(pIconInfo.MarginHor, pIconInfo.MarginVer, pIconInfo.MarginHor, pIconInfo.MarginVer);
        }
    }
}

/*
 * Shows one group as a switch whose DataContext is the control itself. Property setters write
 * through to the Group object and raise PropertyChanged for the derived display properties, so the
 * bindings refresh. Selection changes and color choices are reported through delegate fields that
 * the owner assigns. Where none is assigned, selecting still changes the group, but a click on the
 * colors opens no dialog.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Kalender1.Constants;
using Kalender1.Entities;
using Kalender1.Windows;

namespace Kalender1.UserControls
{
    /// <summary>
    /// Gruppenschalter: Name in den Farben der Gruppe, Haken für die Auswahl in den Kalender,
    /// Kontextmenü mit den Gruppenkommandos, Klick öffnet die Farbauswahl (GroupColorSelectDlg).
    /// Tag = Index der Gruppe in CalEntryData.Groups
    /// </summary>
    public partial class GroupSelectorUC : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// These stay null unless the owner assigns them; each is checked before it is called.
        /// </summary>
        public GroupAcDeactivatedEH GroupAcDeactivatedInform;
        public GroupColorSelectEH GroupFgColorSelectInform;
        public GroupColorSelectEH GroupBgColorSelectInform;
        public GroupColorSelectEH GroupIsBoldChangedInform;
        public GroupColorSelectEH GroupShowCollisionChangedInform;

        private SolidColorBrush _groupFgColor;
        private SolidColorBrush _groupBgColor;

        public Group Group { get; private set; }
        public int GroupSelIdx { get; private set; }

        public SolidColorBrush GroupFgColor { get { return _groupFgColor; } set { _groupFgColor = value; PropChanged("GroupFgColor"); } }
        /// <summary>
        /// Setting the background also notifies GroupPresentationColor, because that property
        /// returns the same brush.
        /// </summary>
        public SolidColorBrush GroupBgColor { get { return _groupBgColor; } set { _groupBgColor = value; PropChanged("GroupBgColor"); PropChanged("GroupPresentationColor"); } }
        public Brush GroupPresentationColor { get { return _groupBgColor; } }

        public Consts.TM GroupTextmarkerValue
        {
            get { return Group.TextmarkerValue; }
            set { Group.TextmarkerValue = value; PropChanged("GroupTextmarkerColor"); }
        }
        public Brush GroupTextmarkerColor
        {
            // Value 0 and any value outside the brush table give Transparent, so no marker is
            // drawn.
            get { int tm = (int)Group.TextmarkerValue; return tm > 0 && tm < Consts.TextmarkerColors.Length ? Consts.TextmarkerColors[tm] : Brushes.Transparent; }
        }

        public bool IsBold { get { return Group.IsBold; } set { Group.IsBold = value; PropChanged("GroupFontWeight"); } }
        public bool ShowCollision { get { return Group.ShowCollision; } set { Group.ShowCollision = value; } }
        public FontWeight GroupFontWeight { get { return Group.IsBold ? FontWeights.Bold : FontWeights.Normal; } }

        public bool IsGroupSelected
        {
            get { return Group.IsSelected; }
            set
            {
                Group.IsSelected = value;
                PropChanged("IsGroupSelected");
                // The owner is told the group's index after Group.IsSelected has already changed
                // and the binding was notified.
                if (GroupAcDeactivatedInform != null) GroupAcDeactivatedInform(GroupSelIdx);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public GroupSelectorUC(Group pGroup, int pGroupIdx)
        {
            InitializeComponent();
            Group = pGroup;
            GroupSelIdx = pGroupIdx;
            // The index is stored both as GroupSelIdx and in Tag, so code holding only the element
            // can still find the group.
            Tag = pGroupIdx;
            // The group's color indices pick brushes from fixed tables in Consts, so they must be
            // valid indices there.
            _groupFgColor = Consts.GroupFgColors[pGroup.GroupFgColorIdx];
            _groupBgColor = Consts.GroupBgScbs[pGroup.GroupBgColorIdx];
            // Public and private groups get different context menus from the resources.
            ContextMenu = (ContextMenu)FindResource(pGroup.IsPublic ? "ctmPublicGroup" : "ctmPrivateGroup");
            DataContext = this;
        }

        /// <summary>
        /// Wählt die Gruppe in den Kalender, falls noch nicht geschehen
        /// </summary>
        public void ActivateGroup()
        {
            // Sets the property only when the group is not yet selected, so an already selected
            // group raises neither a notification nor an inform call.
            if (!Group.IsSelected) IsGroupSelected = true;
        }

        public void PropChanged(string pPropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
        }

        private void GroupColors_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (GroupFgColorSelectInform == null) return;   // nicht im Kalender (z.B. Druckansicht)
            // The dialog gets the control's top-left point on screen, the current bold and
            // collision flags, and this control itself.
            var dlg = new GroupColorSelectDlg(PointToScreen(new Point(0, 0)), Group.IsBold, Group.ShowCollision, this);
            // The dialog is owned by the window holding this control and shown modeless, so this
            // handler returns at once.
            dlg.Owner = Window.GetWindow(this);
            dlg.Show();
        }
    }
}

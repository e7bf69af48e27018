namespace Kalender1.Entities
{
    /// <summary>
    /// Chooses holidays either by sorting by date or by 'age'
    /// </summary>
    public enum SortBy
    {
        /// <summary>
        /// Sorts by day and month, use this option for displaying in the Windows
        /// </summary>
        Datum,
        /// <summary>
        /// Sorts by age ascending or descending, use this option for displaying in the ToolTips
        /// </summary>
        Alter,
        /// <summary>
        /// Sorts by name
        /// </summary>
        Name
    }
}

namespace Kalender1.Entities
{
    /// <summary>
    /// Contains data about the kind in which are day are selected
    /// </summary>
    public enum DaySelectionKind
    {
        /// <summary>
        /// Nothing is selected
        /// </summary>
        None,
        /// <summary>
        /// A single day is selected 
        /// </summary>
        Single,
        /// <summary>
        /// The days selected are compact between one first till one last (the holder days)
        /// </summary>
        Compact,
        /// <summary>
        /// The days are selected randomly. None of days are between one first till last.
        /// </summary>
        Divers
    }
}

/*
 * Langs lists the two languages; PeriodModus chooses a fixed period or the current quarter,
 * half-year or year.
 */
namespace Kalender1.Data
{
    /// <summary>
    /// Contains the supported languages
    /// </summary>
    public enum Langs
    {
        De, En
    }

    /// <summary>
    /// Contains the possibilities for the 'Days behind' selection
    /// </summary>
    public enum PeriodModus
    {
        Fix,
        CurQuarter,
        CurHalfYear,
        CurYear,     
    }
}

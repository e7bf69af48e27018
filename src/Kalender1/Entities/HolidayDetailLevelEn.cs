/*
 * Holiday detail levels, Low through High, with default values 0 to 2.
 */
namespace Kalender1.Entities
{
    public enum HolidayDetailLevelEn
    {
        Low,
        Medium,
        High
    }
}

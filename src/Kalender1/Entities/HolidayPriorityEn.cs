/*
 * Holiday priorities in reverse order: High has value 0 and Low has value 2.
 */
namespace Kalender1.Entities
{
    public enum HolidayPriorityEn
    {
        High,
        Medium,
        Low
    }
}

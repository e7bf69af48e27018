/*
 * Outlook recurrence kinds; the explicit values skip 4, so they must not be renumbered or
 * reordered.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlRecurrenceType")]
	public enum OlRecurrenceType
	{
		olRecursDaily = 0,
		olRecursWeekly = 1,
		olRecursMonthly = 2,
		olRecursMonthNth = 3,
		olRecursYearly = 5,
		olRecursYearNth = 6
	}
}

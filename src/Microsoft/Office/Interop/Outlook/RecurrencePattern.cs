/*
 * Declares part of Outlook's RecurrencePattern COM interface: interval, start and end dates, an
 * open-ended flag and the recurrence kind. All are read-write, and RecurrenceType takes
 * OlRecurrenceType values.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	[ComImport]
	[Guid("00063044-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface RecurrencePattern
	{
		int Interval
		{
			[DispId(4100)]
			get;
			[DispId(4100)]
			[param: In]
			set;
		}

		bool NoEndDate
		{
			[DispId(4107)]
			get;
			[DispId(4107)]
			[param: In]
			set;
		}

		DateTime PatternEndDate
		{
			[DispId(4098)]
			get;
			[DispId(4098)]
			[param: In]
			set;
		}

		DateTime PatternStartDate
		{
			[DispId(4104)]
			get;
			[DispId(4104)]
			[param: In]
			set;
		}

		OlRecurrenceType RecurrenceType
		{
			[DispId(4103)]
			get;
			[DispId(4103)]
			[param: In]
			set;
		}
	}
}

/*
 * Daily trigger from the Task Scheduler COM API. StartBoundary is a date-time string in the format
 * Task Scheduler expects, and Enabled switches the trigger on or off.
 */
using System;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
	[ComImport, TypeIdentifier, Guid("126C5CD8-B288-41D5-8DBF-E491446ADC5C")]
	public interface IDailyTrigger : ITrigger
	{
		string StartBoundary
		{
			[DispId(5)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In, MarshalAs(UnmanagedType.BStr)]
			[DispId(5)]
			set;
		}
		bool Enabled
		{
			[DispId(7)]
			get;
			[param: In]
			[DispId(7)]
			set;
		}
	}
}

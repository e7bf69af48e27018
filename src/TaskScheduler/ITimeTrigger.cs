/*
 * One-time trigger from the Task Scheduler COM API that fires at StartBoundary, a date-time
 * string, and can be enabled or disabled.
 */
using System;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
	[ComImport, TypeIdentifier, Guid("B45747E0-EBA7-4276-9F29-85C5BB300006")]
	public interface ITimeTrigger : ITrigger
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

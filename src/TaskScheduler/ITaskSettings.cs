/*
 * Task settings from the Task Scheduler COM API: whether the task may start on battery power and
 * whether it is enabled.
 */
using System;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    [ComImport, Guid("8FD4711D-2D02-4C8C-87E3-EFF699DE127E"), TypeIdentifier]
	public interface ITaskSettings
	{
		bool DisallowStartIfOnBatteries
		{
			[DispId(8)]
			get;
			[param: In]
			[DispId(8)]
			set;
		}

		bool Enabled
		{
			[DispId(14)]
			get;
			[param: In]
			[DispId(14)]
			set;
		}
    }   
}

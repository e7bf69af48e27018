/*
 * Registration info of a scheduled task from the Task Scheduler COM API, with read-write
 * Description and Author strings marshalled as BSTR.
 */
using System;
using System.Runtime.InteropServices;

namespace TaskScheduler
{
    [ComImport, Guid("416D8B73-CB41-4EA1-805C-9BE9A5AC4A74"), TypeIdentifier]
	public interface IRegistrationInfo
	{
		string Description
		{
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In, MarshalAs(UnmanagedType.BStr)]
			[DispId(1)]
			set;
		}
		string Author
		{
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In, MarshalAs(UnmanagedType.BStr)]
			[DispId(2)]
			set;
		}
	}
}

/*
 * Imports the comctl32 PropertySheet function, which shows a property sheet described by the
 * passed header.
 */
namespace TaskSchedulerInterop {
    using System.Runtime.InteropServices;

	class PropertySheetDisplay
	{
		[DllImport("comctl32.dll")]
		public static extern int PropertySheet(
			[In, MarshalAs(UnmanagedType.Struct)] ref PropSheetHeader psh);
	}
}

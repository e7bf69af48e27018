/*
 * Declares Outlook's MAPIFolder COM interface with three members: read-only subfolder and item
 * collections and a read-write Name. TypeIdentifier makes it equivalent to Outlook's type with the
 * same GUID.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	[ComImport]
	[Guid("00063006-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface MAPIFolder
	{
		Folders Folders
		{
			[DispId(8451)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Items Items
		{
			[DispId(12544)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		string Name
		{
			[DispId(12289)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(12289)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}

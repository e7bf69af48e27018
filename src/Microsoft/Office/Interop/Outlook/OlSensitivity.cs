/*
 * Outlook sensitivity levels from normal to confidential, with explicit values 0 to 3 matching
 * Outlook.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlSensitivity")]
	public enum OlSensitivity
	{
		olNormal = 0,
		olPersonal = 1,
		olPrivate = 2,
		olConfidential = 3
	}
}

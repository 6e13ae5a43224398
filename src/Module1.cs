using System;
using System.Runtime.InteropServices;

namespace ManageLiteAV
{
	internal static unsafe partial class Module1
	{
		/// <summary>
		/// Turns the native side's null-terminated UTF-8 text into a managed string; null stays null.
		/// </summary>
		internal static string bla(sbyte* str)
		{
			return Marshal.PtrToStringUTF8((IntPtr)str);
		}
	}
}

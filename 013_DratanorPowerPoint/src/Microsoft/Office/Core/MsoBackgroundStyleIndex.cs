// Office interop stand-in: built in stubs/Dratanor.Stubs.csproj, as the one copy of this Office core enum, with no TypeIdentifier
// (a referenced assembly's TypeIdentifier types are embedded interop types, which C# cannot use by name).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoBackgroundStyleIndex
		/// </summary>
		
		public enum MsoBackgroundStyleIndex
		{
			
			/// <summary>
			/// Mixed, which is -2, is reported for ranges with differing styles. NotAPreset is 0.
			/// </summary>
			msoBackgroundStyleMixed = -2, // 0xFFFFFFFE
			
			msoBackgroundStyleNotAPreset = 0,
			
			msoBackgroundStylePreset1 = 1,
			
			msoBackgroundStylePreset2 = 2,
			
			msoBackgroundStylePreset3 = 3,
			
			msoBackgroundStylePreset4 = 4,
			
			msoBackgroundStylePreset5 = 5,
			
			msoBackgroundStylePreset6 = 6,
			
			msoBackgroundStylePreset7 = 7,
			
			msoBackgroundStylePreset8 = 8,
			
			msoBackgroundStylePreset9 = 9,
			
			msoBackgroundStylePreset10 = 10, // 0x0000000A
			
			msoBackgroundStylePreset11 = 11, // 0x0000000B
			
			msoBackgroundStylePreset12 = 12, // 0x0000000C
			}
}

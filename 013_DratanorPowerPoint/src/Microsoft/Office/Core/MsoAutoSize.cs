// Office interop stand-in: built in stubs/Dratanor.Stubs.csproj, as the one copy of this Office core enum, with no TypeIdentifier
// (a referenced assembly's TypeIdentifier types are embedded interop types, which C# cannot use by name).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoAutoSize
		/// </summary>
		
		public enum MsoAutoSize
		{
			
			/// <summary>
			/// Mixed, which is -2, is returned when a range holds several different settings. Do
			/// not assign it.
			/// </summary>
			msoAutoSizeMixed = -2, // 0xFFFFFFFE
			
			msoAutoSizeNone = 0,
			
			msoAutoSizeShapeToFitText = 1,
			
			msoAutoSizeTextToFitShape = 2,
			}
}

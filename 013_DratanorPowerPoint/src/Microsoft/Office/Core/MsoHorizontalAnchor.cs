// Office interop stand-in: built in stubs/Dratanor.Stubs.csproj, as the one copy of this Office core enum, with no TypeIdentifier
// (a referenced assembly's TypeIdentifier types are embedded interop types, which C# cannot use by name).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{	
		
		
		/// <summary>
		/// MsoHorizontalAnchor
		/// </summary>
		
		public enum MsoHorizontalAnchor
		{
			
			/// <summary>
			/// Mixed, which is -2, is reported for differing anchors. None is 1, not zero.
			/// </summary>
			msoHorizontalAnchorMixed = -2, // 0xFFFFFFFE
			
			msoAnchorNone = 1,
			
			msoAnchorCenter = 2,
			}
}

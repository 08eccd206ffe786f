// Office interop stand-in: built in stubs/Dratanor.Stubs.csproj, as the one copy of this Office core enum, with no TypeIdentifier
// (a referenced assembly's TypeIdentifier types are embedded interop types, which C# cannot use by name).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoEditingType
		/// </summary>
		
		public enum MsoEditingType
		{
			
			/// <summary>
			/// Zero is Auto, which differs from the Mixed value used in the sibling enums.
			/// </summary>
			msoEditingAuto = 0,
			
			msoEditingCorner = 1,
			
			msoEditingSmooth = 2,
			
			msoEditingSymmetric = 3,
			}
}

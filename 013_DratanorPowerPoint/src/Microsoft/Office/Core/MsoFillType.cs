// Office interop stand-in: built in stubs/Dratanor.Stubs.csproj, as the one copy of this Office core enum, with no TypeIdentifier
// (a referenced assembly's TypeIdentifier types are embedded interop types, which C# cannot use by name).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoFillType
		/// </summary>
		
		public enum MsoFillType
		{
			
			/// <summary>
			/// Mixed, which is -2, is reported for ranges holding differing fill types.
			/// </summary>
			msoFillMixed = -2, // 0xFFFFFFFE
			
			msoFillSolid = 1,
			
			msoFillPatterned = 2,
			
			msoFillGradient = 3,
			
			msoFillTextured = 4,
			
			msoFillBackground = 5,
			
			msoFillPicture = 6, // 0x00000006
			}
}

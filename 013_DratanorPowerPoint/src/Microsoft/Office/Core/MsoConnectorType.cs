// Office interop stand-in: built in stubs/Dratanor.Stubs.csproj, as the one copy of this Office core enum, with no TypeIdentifier
// (a referenced assembly's TypeIdentifier types are embedded interop types, which C# cannot use by name).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoConnectorType
		/// </summary>
		
		public enum MsoConnectorType
		{
			
			/// <summary>
			/// Mixed, which is -2, is reported for ranges holding differing connector types.
			/// </summary>
			msoConnectorTypeMixed = -2, // 0xFFFFFFFE
			
			msoConnectorStraight = 1,
			
			msoConnectorElbow = 2,
			
			msoConnectorCurve = 3,
			}
}

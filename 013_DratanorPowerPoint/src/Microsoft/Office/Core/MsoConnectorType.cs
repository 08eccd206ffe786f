using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoConnectorType
		/// </summary>
		[TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoConnectorType")]
		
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

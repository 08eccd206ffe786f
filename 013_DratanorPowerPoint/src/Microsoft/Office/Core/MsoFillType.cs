using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoFillType
		/// </summary>
		[TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoFillType")]
		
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

using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{	
		
		
		/// <summary>
		/// MsoHorizontalAnchor
		/// </summary>
		[TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoHorizontalAnchor")]
		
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

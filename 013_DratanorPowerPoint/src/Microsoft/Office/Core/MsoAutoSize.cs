using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoAutoSize
		/// </summary>
		[TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoAutoSize")]
		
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

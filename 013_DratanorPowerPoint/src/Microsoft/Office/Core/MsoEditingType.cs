using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{		
		
		/// <summary>
		/// MsoEditingType
		/// </summary>
		[TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoEditingType")]
		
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

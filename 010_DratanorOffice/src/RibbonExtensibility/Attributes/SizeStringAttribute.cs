/*
 * Emits sizeString either as a run of W characters of a given count or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class SizeStringAttribute : PropertyValueRibbonAttribute
    {
        public SizeStringAttribute(int size) : base(SizeToString(size), "sizeString")
        {
        }

        public SizeStringAttribute(Callback callback) : base(callback, 
            "sizeString")
        {
        }

        /// <summary>
        /// Builds size W characters, so 3 gives "WWW". StringPropertyValue rejects 0 and anything
        /// over 1024, and a negative size throws in the string constructor.
        /// </summary>
        private static StringPropertyValue SizeToString(int size)
        {
            return new StringPropertyValue(new string('W', size));
        }
    }
}

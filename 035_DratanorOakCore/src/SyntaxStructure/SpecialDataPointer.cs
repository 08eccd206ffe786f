/*
 * Provides three distinct marker pointers. They carry no data, and GetData and Resolve both always
 * return null. Because Equals is not overridden, they are told apart by reference.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    public sealed class SpecialDataPointer : IDataPointer
    {
        public static readonly SpecialDataPointer MaximumValue = new SpecialDataPointer();
        public static readonly SpecialDataPointer MinimumValue = new SpecialDataPointer();
        public static readonly SpecialDataPointer ValueAxis = new SpecialDataPointer();
        
        private SpecialDataPointer()
        {

        }
        
        public Text GetData(ISyntaxAmbientContext ambientContext)
        {
            return null;
        }

        public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
        {
            return null;
        }
    }
}

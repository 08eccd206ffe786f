/*
 * Adds fluent setters that copy the chevron node with one setting changed and pass that node to
 * WithNode.
 */
namespace Dratanor.Elements.Controls.Shapes
{
    public static class ChevronShapeExtensions
    {
        public static T WithFlat<T>(this T self, bool flat) where T : ChevronShape
        {
            return self.WithNode(self.ChevronShapeNode.WithFlat(flat));
        }

        public static T WithSkew<T>(this T self, double skew) where T : ChevronShape
        {
            // A negative skew throws ArgumentOutOfRangeException from the node constructor.
            return self.WithNode(self.ChevronShapeNode.WithSkew(skew));
        }
    }
}

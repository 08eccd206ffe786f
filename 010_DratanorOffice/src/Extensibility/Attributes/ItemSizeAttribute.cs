namespace Dratanor.Office.Extensibility.Attributes
{
    /// <summary>
    /// The size of the items of a menu; like SizeAttribute, any value but Large is written as "normal".
    /// </summary>
    public class ItemSizeAttribute : PropertyValueRibbonAttribute
    {
        public ItemSizeAttribute(Size size) : base(new Property(size == Size.Large ? "large" : "normal"), "itemSize")
        {
        }
    }
}

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Specifies the type of placeholder a shape represents.
    /// </summary>
    public enum PlaceholderShapeType
    {
        /// <summary>
        /// Microsoft PowerPoint doesn't specify a shape type.
        /// </summary>
        PlaceholderMixed = -2,

        /// <summary>
        /// Title shape.
        /// </summary>
        PlaceholderTitle = 1,

        /// <summary>
        /// Body shape.
        /// </summary>
        PlaceholderBody,

        /// <summary>
        /// Center title shape.
        /// </summary>
        PlaceholderCenterTitle,

        /// <summary>
        /// Subtitle shape.
        /// </summary>
        PlaceholderSubtitle,

        /// <summary>
        /// Vertical title shape.
        /// </summary>
        PlaceholderVerticalTitle,

        /// <summary>
        /// Vertical body shape.
        /// </summary>
        PlaceholderVerticalBody,

        /// <summary>
        /// Object shape.
        /// </summary>
        PlaceholderObject,

        /// <summary>
        /// Chart shape.
        /// </summary>
        PlaceholderChart,

        /// <summary>
        /// Bitmap shape.
        /// </summary>
        PlaceholderBitmap,

        /// <summary>
        /// Media clip shape.
        /// </summary>
        PlaceholderMediaClip,

        /// <summary>
        /// Org chart shape.
        /// </summary>
        PlaceholderOrgChart,

        /// <summary>
        /// Table/datasheet shape.
        /// </summary>
        PlaceholderTable,

        /// <summary>
        /// Slide number.
        /// </summary>
        PlaceholderSlideNumber,

        /// <summary>
        /// Text header.
        /// </summary>
        PlaceholderHeader,

        /// <summary>
        /// Text footer.
        /// </summary>
        PlaceholderFooter,

        /// <summary>
        /// Date.
        /// </summary>
        PlaceholderDate,

        /// <summary>
        /// Vertical object.
        /// </summary>
        PlaceholderVerticalObject,

        /// <summary>
        /// Picture shape.
        /// </summary>
        PlaceholderPicture,
    }
}

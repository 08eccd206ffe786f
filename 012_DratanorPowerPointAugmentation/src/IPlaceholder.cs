/*
 * Placeholder object that adds its contained object, an emptiness flag and its placeholder kind to
 * the base object features.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IPlaceholder : IObject, IFeatureBounds, IFeatureFlip, IFeatureZOrder
    {
        // Replacement of Microsoft.Office.Interop.PowerPoint.PlaceholderFormat.ContainedType
        IObject ContainedObject { get; }

        bool IsEmpty { get; }

        PlaceholderShapeType PlaceholderShapeType { get; }
    }

    /// <summary>
    /// Each value is a fixed integer rather than a count from zero. PlaceholderMixed is -2 and the
    /// named kinds run from 1 to 18 without gaps, so casting any other integer yields an unnamed
    /// value that no case over these members will match.
    /// </summary>
    public enum PlaceholderShapeType
    {
        // All values are from https://msdn.microsoft.com/en-us/library/office/ff746825(v=office.14).aspx (Mar 2016)
        PlaceholderMixed = -2,
        PlaceholderTitle = 1,
        PlaceholderBody = 2,
        PlaceholderCenterTitle = 3,
        PlaceholderSubtitle = 4,
        PlaceholderVerticalTitle = 5,
        PlaceholderVerticalBody = 6,
        PlaceholderObject = 7,
        PlaceholderChart = 8,
        PlaceholderBitmap = 9,
        PlaceholderMediaClip = 10,
        PlaceholderOrgChart = 11,
        PlaceholderTable = 12,
        PlaceholderSlideNumber = 13,
        PlaceholderHeader = 14,
        PlaceholderFooter = 15,
        PlaceholderDate = 16,
        PlaceholderVerticalObject = 17,
        PlaceholderPicture = 18
    }
}

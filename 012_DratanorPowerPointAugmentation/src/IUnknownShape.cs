namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A shape of a kind the add-in does not model.
    /// </summary>
    public interface IUnknownShape : IObject
    {
    }
}

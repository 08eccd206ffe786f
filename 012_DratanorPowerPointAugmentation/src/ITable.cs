namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A table.
    /// </summary>
    public interface ITable : IObject
    {
    }
}

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Writes a shape definition's settings onto a host shape, and reads them back: Synchronize
    /// returns the same definition while the shape still matches it, and a new one once it does not.
    /// </summary>
    internal interface IShapeDefinitionInternal : IShapeDefinition
    {
        void Initialize(PowerPoint.IShape coreShape);

        IShapeDefinitionInternal Synchronize(PowerPoint.IShape coreShape);
    }
}

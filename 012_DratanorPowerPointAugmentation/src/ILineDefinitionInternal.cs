namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// Reads a line definition back from its host shape, as IShapeDefinitionInternal does for shapes.
    /// </summary>
    internal interface ILineDefinitionInternal : ILineDefinition
    {
        ILineDefinitionInternal Synchronize(PowerPoint.IShape coreShape);
    }
}

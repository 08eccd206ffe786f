namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A range or cell whose styles can be read.
    /// </summary>
    public interface IStyledRange
    {
    }
}

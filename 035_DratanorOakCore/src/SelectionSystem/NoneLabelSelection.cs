/*
 * A label selection that carries no data, with one shared static instance for reuse.
 */
namespace Dratanor.Oak.Core.SelectionSystem
{
    public class NoneLabelSelection : ILabelSelection
    {
        public static NoneLabelSelection Instance { get; } = new NoneLabelSelection();

        public NoneLabelSelection()
        {
        }
    }
}

/*
 * Kinds of category axis: category, value or date based.
 */
namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public enum CategoryAxisType
    {
        Category,
        Value,
        Date
    }
}

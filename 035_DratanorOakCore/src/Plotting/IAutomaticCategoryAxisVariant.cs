namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// A concrete category axis (text, date or value) that automatic category axis settings keep as
/// their chosen variant.
/// </summary>
public interface IAutomaticCategoryAxisVariant : ICategoryAxisSettings
{
}

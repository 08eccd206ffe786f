/*
 * Distinguishes whether category axis settings are shown for a chart or a table.
 */
namespace Dratanor.Oak.UI.ViewModels.ExtraServices
{
    public enum ShowCategoryAxisSettingsType
    {
        Chart,
        Table
    }
}

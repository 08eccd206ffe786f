/*
 * Lets a property editor expose and change its currently selected setting mode.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    public interface IPropertyEditWithSettingMode<TSettingMode>
    {
        TSettingMode SelectedMode { get; }
        void UpdateSelectedMode(TSettingMode selectedMode);
    }
}

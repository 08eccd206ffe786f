using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A property editor whose selected mode is a <see cref="SettingMode"/>.
    /// </summary>
    public interface IPropertyEditWithSettingMode : IPropertyEditWithSettingMode<SettingMode>
    {
    }
}

/*
 * Property updated from an item of type T through Update.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public interface ISwitchSeriesTypeProperty<T>
    {
        void Update(T item);
    }
}

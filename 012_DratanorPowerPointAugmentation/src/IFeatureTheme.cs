/*
 * Exposes a read-only ITheme; ISlideMaster builds on this feature.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFeatureTheme
    {
        ITheme Theme { get; }
    }
}

/*
 * Contract for a theme component that receives a binder resolver and is notified when slide
 * masters are inserted or removed.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IThemeSource
    {
        void Initialize(IBinderResolver binderResolver);

        void OnSlideMasterInserted(ISlideMaster slideMaster);

        void OnSlideMasterRemoved(ISlideMaster slideMaster);
    }
}

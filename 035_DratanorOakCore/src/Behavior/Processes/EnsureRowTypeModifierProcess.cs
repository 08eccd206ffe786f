/*
 * Makes sure one page object, picked by key, carries a modifier whose include filters hold a
 * row-type filter for the configured dimension type, and adds a uniquely cloned modifier when none
 * is found. VisitProject skips the whole walk for the header, footer and none dimension types. For
 * any other type, the base visit reaches VisitPageObject, which leaves every other page object as
 * it is and requires the matching one to accept modifiers.
 */
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using System;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    public class EnsureRowTypeModifierProcess : ProjectVisitorProcess
    {
        private readonly PageObjectKey _pageObjectKey;
        private readonly IUniqueCloner<IModifier> _uniqueCloner;

        public EnsureRowTypeModifierProcess(PageObjectKey pageObjectKey, Dratanor.Oak.Core.Tables.DimensionType dimensionType, IUniqueCloner<IModifier> uniqueCloner)
        {
            _pageObjectKey = pageObjectKey;
            DimensionType = dimensionType;
            _uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
        }

        private Dratanor.Oak.Core.Tables.DimensionType DimensionType { get; }

        private IModifier CreateModifier()
        {
            switch (DimensionType)
            {
                default:
                {
                    throw new NotSupportedException(DimensionType.GetType().ToString());
                }
            }
        }

        private ModifierCollection EnsureModifier(ModifierCollection modifiers)
        {
            // The check runs over the flattened collection. A RowTypeFilter with the same
            // dimension type in any modifier's Include list is enough, and then the collection is
            // returned unchanged; no other filter setting is compared.
            if (modifiers.Flatten().Any(x => x.ModifierCore.Include.Any(f => f is RowTypeFilter rowTypeFilter && rowTypeFilter.DimensionType == DimensionType)))
                return modifiers;

            var modifier = CreateModifier();
            // The created modifier is passed through the unique cloner before it is added, so the
            // collection receives the clone and never the created instance itself.
            var clonedModifier = _uniqueCloner.Clone(modifier);
            return modifiers.Add(clonedModifier);
        }

        protected override IPageObject VisitPageObject(IPageObject pageObject)
        {
            if (pageObject.Key != _pageObjectKey)
            {
                return pageObject;
            }

            // A page object that matches the key but cannot hold modifiers throws
            // InvalidOperationException instead of being skipped.
            if (!(pageObject is IModifiablePageObject ptop))
                throw new InvalidOperationException();

            var modifiers = EnsureModifier(ptop.Modifiers);

            return ptop.WithModifiers(modifiers);
        }

        protected override Dratanor.Oak.Core.DocumentModel.Project VisitProject(Dratanor.Oak.Core.DocumentModel.Project project)
        {
            // These three dimension types return the project untouched, so no page object is
            // visited and no modifier is checked or added.
            switch (DimensionType)
            {
                case Dratanor.Oak.Core.Tables.DimensionType.Header:
                case Dratanor.Oak.Core.Tables.DimensionType.Footer:
                case Dratanor.Oak.Core.Tables.DimensionType.None:
                {
                    return project;
                }
                default:
                {
                    return base.VisitProject(project);
                }
            }
        }
    }
}

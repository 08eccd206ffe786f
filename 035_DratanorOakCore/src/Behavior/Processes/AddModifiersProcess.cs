using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using System;
using System.Linq;

namespace Dratanor.Oak.Core.Behavior.Processes
{
    /// <summary>
    /// <para>Adds the modfiers in <see cref="ModifierResourceData"/> to the <see cref="PageObject"/> that has the given <see cref="PageObjectKey"/>,
    /// but only if it is a <see cref="IModifiablePageObject"/>.</para>
    /// <para>In the process, cloning is performed on <see cref="IModifier"/> properties, and tags are moved from the <see cref="ModifierResourceData"/>
    /// to the <see cref="PageObject"/> if they are used by the modifiers.</para>
    /// <para>This means that tags with the same <see cref="TagKey"/> as those specified by <see cref="TagFilter"/>s can exist independently in different parts of the document,
    /// and must therefore be re-keyed when moved. The references to these keys are then reconstructed to accomodate the new keys.</para>
    /// </summary>
    public sealed class AddModifiersProcess : ProjectVisitorProcess
    {
        /// <summary>
        /// IUniqueCloner that creates a Cloned copy of the <see cref="ModifierCollection"/>, keyed following <see cref="IUniqueCloner{T}.GenerateKeyMap(T)"/>.
        /// </summary>
        private readonly IUniqueCloner<ModifierCollection> _modifierCollectionCloner;
        /// <summary>
        /// The data containing the modifiers to add to the target page object.
        /// </summary>
        private readonly ModifierResourceData _modifierResourceData;
        /// <summary>
        /// The <see cref="PageObject"/> that will have the <see cref="ModifierResourceData"/> applied.
        /// </summary>
        private readonly PageObjectKey _pageObjectKey;
        /// <summary>
        /// Used to generate a new <see cref="Tag"/> if necessary.
        /// </summary>
        private readonly IUniqueCloner<Tag> _tagCloner;

        /// <param name="pageObjectKey">The <see cref="PageObjectKey"/> of the <see cref="PageObject"/> to which the modifiers will be applied.</param>
        /// <param name="modifierResourceData">The modifiers to apply to the given <see cref="PageObject"/>.</param>
        /// <param name="tagCloner">The cloner used when a tag is not found in the target <see cref="PageObject"/>.</param>
        /// <param name="modifierCollectionCloner">Used to create a cloned version of the <see cref="ModifierCollection"/> in <paramref name="modifierResourceData"/>, along with regenerated keys.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="modifierResourceData"/> is null.</para>
        /// <para><paramref name="tagCloner"/> is null.</para>
        /// <para><paramref name="modifierCollectionCloner"/> is null.</para>
        /// </exception>
        public AddModifiersProcess(PageObjectKey pageObjectKey, ModifierResourceData modifierResourceData, IUniqueCloner<Tag> tagCloner, IUniqueCloner<ModifierCollection> modifierCollectionCloner)
        {
            // The key is stored without a check; only page objects whose key equals it are
            // changed.
            _pageObjectKey = pageObjectKey;
            _tagCloner = tagCloner ?? throw new ArgumentNullException(nameof(tagCloner));
            _modifierResourceData = modifierResourceData ?? throw new ArgumentNullException(nameof(modifierResourceData));
            _modifierCollectionCloner = modifierCollectionCloner ?? throw new ArgumentNullException(nameof(modifierCollectionCloner));
        }
        
        /// <summary>
        /// Any page object whose key matches but is not modifiable throws InvalidOperationException
        /// instead of being skipped.
        /// </summary>
        protected override IPageObject VisitPageObject(IPageObject pageObject)
        {
            // Only visits the given page-object.
            if (pageObject.Key != _pageObjectKey)
                return pageObject;

            // Modifiers can only be added to a modifiable page-object.
            if (!(pageObject is IModifiablePageObject modifiablePageObject))
                throw new InvalidOperationException();

            // Collect the modifiers of the resource data into a new collection.
            var resultingModifier = ModifierCollection.Create(_modifierResourceData.Modifiers.ToArray());

            // Find the keys for each tag referenced in the ModifierCollection.
            var tagKeysToKeep = resultingModifier
                .Flatten()
                .SelectMany(x => x.ModifierCore.Include.Concat(x.ModifierCore.Exclude))
                .OfType<TagFilter>()
                .Select(x => x.TagKey)
                .Distinct()
                .ToHashSet();

            // Pair the tag-keys with tags from the original tag-collection and the destination tag-collection.
            // The destination tags are used as-is. The source versions are cloned before they are moved into the document.
            var pairedTags = _modifierResourceData.SourceTags.Tags
                .Where(x => tagKeysToKeep.Contains(x.TagKey))
                .ToArray()
                .Select(x => new { SourceTag = x, DestinationTag = modifiablePageObject.TagCollection.Tags.MaybeFirst(y => y.Name == x.Name) });
            
            // Keep track of tags that are cloned, and therefore re-keyed.
            var keyMapBuilder = new KeyMap.Builder();

            // Check the destination page-object for the tags in use,
            // and move them into the page-object if they are not already found in the page-object.
            foreach (var pairedTag in pairedTags)
            {
                // This should only be cloned if it doesn't exist in the destination.
                var tagToUse = pairedTag.DestinationTag.GetValueOrDefault(_tagCloner.Clone(pairedTag.SourceTag));

                // Only add it if it was cloned.
                if (!pairedTag.DestinationTag.HasValue)
                    modifiablePageObject = modifiablePageObject.WithTagCollection(modifiablePageObject.TagCollection.AddTag(tagToUse));

                // Keep track of the source to destination key mapping.
                keyMapBuilder.Add(pairedTag.SourceTag.TagKey, tagToUse.TagKey);
            }

            // Create a key-map between the resulting modifiers and the given target page-object.
            var keyMap = _modifierCollectionCloner
                .GenerateKeyMap(resultingModifier)
                .Merge(keyMapBuilder.Create());

            // Clone and re-key the modifier.
            resultingModifier = _modifierCollectionCloner.CloneWithKeyMap(resultingModifier, keyMap);

            // Return the modified page-object.
            return modifiablePageObject.WithModifiers(modifiablePageObject.Modifiers.AddRange(resultingModifier.GetFirstLevel()));
        }
    }
}

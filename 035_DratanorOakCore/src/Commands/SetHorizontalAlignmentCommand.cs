/*
 * Carries a horizontal alignment to apply to a customization target in the page object named by
 * the table object key. The constructor rejects a null target with ArgumentNullException, while it
 * stores the key and value as given.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetHorizontalAlignmentCommand
    {
        public SetHorizontalAlignmentCommand(PageObjectKey tableObjectKey, IStaticCustomizationTarget target, HorizontalAlignment value)
        {
            TableObjectKey = tableObjectKey;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            Value = value;
        }

        public PageObjectKey TableObjectKey { get; }
        public IStaticCustomizationTarget Target { get; }
        public HorizontalAlignment Value { get; }
    }
}

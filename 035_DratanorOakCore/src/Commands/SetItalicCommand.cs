/*
 * Carries a font style to apply to a customization target in the page object named by the table
 * object key. A null target throws ArgumentNullException, and the key and value are kept
 * unchecked.
 */
using System;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands
{
    public sealed class SetItalicCommand
    {
        public SetItalicCommand(PageObjectKey tableObjectKey, IStaticCustomizationTarget target, FontStyle value)
        {
            TableObjectKey = tableObjectKey;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            Value = value;
        }

        public PageObjectKey TableObjectKey { get; }
        public IStaticCustomizationTarget Target { get; }
        public FontStyle Value { get; }
    }
}

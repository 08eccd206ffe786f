/*
 * Formatting entity for literal text in a format, with its visibility and whether it repeats.
 * Equality checks the content by string value, then repeatability, then visibility through the
 * base class. The hash combines the same three fields, so equal entities hash alike. The
 * serializer stores repeatability and content under its own member ids.
 */
using System;

using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Describes a section with text and values in an Excelsheet formula.
    /// </summary>
    public class FormattingDecoratorEntity : FormattingEntity
    {
        public FormattingDecoratorEntity(string content, EntityVisibility visibility, EntityRepeatability repeatability)
            : base(visibility)
        {
            Content = content;
            Repeatability = repeatability;
        }

        public string Content { get; }

        public EntityRepeatability Repeatability { get; }

        #region (overrides)

        /// <summary>
        /// The as-cast also accepts subclasses, since this class is not sealed.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherEntity = obj as FormattingDecoratorEntity;
            if (otherEntity == null)
            {
                return false;
            }
            if (otherEntity.Content != Content)
            {
                return false;
            }
            if (otherEntity.Repeatability != Repeatability)
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine( Content, Repeatability, Visibility );
        }

        public override string ToString()
        {
            return $"'{Content}'  " +
                   $"Kind: Decoration  " +
                   $"Visibility: {Visibility}  " +
                   $"Repeatability: {Repeatability}";
        }

        #endregion

        #region Serializer

        public sealed class Serializer : CompositeSerializer< FormattingDecoratorEntity >
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember< EntityRepeatability >( 0, "Repeatability" );
                RegisterMember< string >( 1, "Content" );
            }
        }

        #endregion
    }
}

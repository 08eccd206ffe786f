/*
 * A data pointer that has no data of its own and defers to the nearest ancestor node acting as a
 * data container. Resolve climbs the syntax path one parent at a time and hands the parent's path
 * to that container's pointer.
 */
using Dratanor.Elements;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class InheritDataPointer : IDataPointer
    {
        public static readonly InheritDataPointer Instance = new InheritDataPointer();

        private InheritDataPointer()
        {
        }

        /// <summary>
        /// Inheriting pointers hold no value directly; the data is reached through Resolve.
        /// </summary>
        public Maybe<ITextContent> GetData(ISyntaxAmbientContext ambientContext)
        {
            return null;
        }

        public Maybe<IDataPointer> Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
        {
            // If the root is reached without finding a container, the result is None.
            if (!path.Parent.HasValue)
            {
                return Maybe<IDataPointer>.None;
            }

            if (path.Parent.Value.Current.Annotation is IDataContainer container)
            {
                return container.DataPointer.Resolve(path.Parent.Value, constraint);
            }

            // The recursion depth equals the number of ancestors searched before a container is
            // found.
            return Resolve(path.Parent.Value, constraint);
        }
    }
}

/*
 * Pairs a project with a program state node and serializes both. Its helpers return the single
 * table on the document's first page and throw InvalidOperationException when that page does not
 * hold exactly one object that is a TableObject.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Communication;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Testing
{
    [Obsolete]
    public class Snapshot
    {
        public Snapshot(DocumentModel.Project project, ProgramStateNode programState)
        {
            this.Project = project;
            this.ProgramState = programState;
        }

        public ProgramStateNode ProgramState { get; }

        public DocumentModel.Project Project { get; }

        public TableObject GetSingleTableObject()
        {
            // Only the first page is inspected, and LINQ's First throws InvalidOperationException
            // if the document has no pages at all.
            var contents = this.Project.Document.Pages.First().Objects;
            if (contents.Length == 0)
            {
                throw new InvalidOperationException("The page contains no page objects.");
            }

            if (contents.Length > 1)
            {
                throw new InvalidOperationException("The page contains more than one page object.");
            }

            // The type check comes after both count checks, so a page holding one non-table object
            // fails here, while a page holding two tables fails at the count check above.
            if (!(contents[0] is TableObject))
            {
                throw new InvalidOperationException("First page object was not a table.");
            }

            return (TableObject)contents[0];
        }

        public Structure GetSingleTableObjectStructure()
        {
            // The cast to Structure throws InvalidCastException if the table's Structure is of
            // some other type.
            return (Structure)this.GetSingleTableObject().Structure;
        }

        public sealed class Serializer : CompositeSerializer<Snapshot>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                RegisterMember<DocumentModel.Project>(0, nameof(Project));
                RegisterMember<ProgramStateNode>(1, nameof(ProgramState));
            }
        }
    }
}

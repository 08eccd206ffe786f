/*
 * Offers the same Messages and HasConflicts members as SerializationErrorVM but with fixed
 * content. HasConflicts is always false, and Messages yields five constant ErrorVM entries.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Logging;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Events;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public sealed class SerializationErrorDVM
    {
        public SerializationErrorDVM()
        {
        }

        public bool HasConflicts => false;

        /// <summary>
        /// This is an iterator, so each enumeration creates new ErrorVM objects, always in this
        /// order.
        /// </summary>
        public IEnumerable<SerializationErrorVM.ErrorVM> Messages
        {
            get
            {
                yield return (new SerializationErrorVM.ErrorVM("We are really sorry! Multiple edits were found on the page and conflicts could not be merged. Your changes have been reverted"));
                yield return (new SerializationErrorVM.ErrorVM("Auto resolved conflict on slide number 1"));
                yield return (new SerializationErrorVM.ErrorVM("Auto resolved conflict on slide number 3"));
                yield return (new SerializationErrorVM.ErrorVM("Auto resolved conflict on slide number 4"));
                yield return (new SerializationErrorVM.ErrorVM("Auto resolved conflict on slide number 6"));
            }
        }
    }
}

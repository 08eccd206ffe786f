/*
 * Replaces one data segment inside the data modifier chosen by key. The visitor skips modifiers
 * with other keys, swaps the first segment whose key equals the new segment's key, and rebuilds
 * the modifier only when such a swap happened.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class ChangeDataSegmentHistoryCommandProcess : IProcess<Project, Project>
    {
        private readonly ModifierKey _modifierKey;
        private readonly IDataSegment _newValue;

        public ChangeDataSegmentHistoryCommandProcess(IDataSegment newValue, ModifierKey modifierKey)
        {
            _newValue = newValue;
            _modifierKey = modifierKey;
        }

        public Project Resolve(Project input)
        {
            return input.VisitModifier<DataModifier>(x =>
            {
                if (x.ModifierCore.Key != _modifierKey)
                {
                    return x;
                }

                var segments = x.Segments;

                foreach (var segment in segments)
                {
                    if (segment.Key == _newValue.Key)
                    {
                        // Break stops at the first match, so with duplicate segment keys only the
                        // earliest one is replaced.
                        segments = segments.Replace(segment, _newValue);

                        break;
                    }
                }

                // Segments is only reassigned by Replace, so a different reference means a match
                // was found; with no match the original modifier instance is returned.
                if (segments != x.Segments)
                {
                    x = x.WithSegments(segments);
                }

                return x;
            });
        }
    }
}

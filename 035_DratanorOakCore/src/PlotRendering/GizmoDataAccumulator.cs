/*
 * Collects gizmo data items in a list in the order they are added and enumerates them back in that
 * order. The generic and non-generic enumerators both read the same list.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class GizmoDataAccumulator : IEnumerable<IGizmoData>
    {
        private readonly List<IGizmoData> _list;
        
        public GizmoDataAccumulator()
        {
            _list = new List<IGizmoData>();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        
        public void Add(IGizmoData gizmoData)
        {
            _list.Add(gizmoData);
        }
        /// <summary>
        /// Appends every item of the sequence after the existing ones, keeping their order.
        /// </summary>
        public void AddRange(IEnumerable<IGizmoData> gizmoData)
        {
            _list.AddRange(gizmoData);
        }

        public IEnumerator<IGizmoData> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}

/*
 * Holds one flag that marks the next repurposed command for cancellation. It can be set only once
 * and must be reset before it can be set again.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public class RepurposedCommandCancellation : IRepurposedCommandCancellation
    {
        public bool CancelNext { get; private set; }

        public void Reset()
        {
            CancelNext = false;
        }

        public void SetCancelNext()
        {
            if (CancelNext)
            {
                throw new InvalidOperationException("Already set.");
            }

            CancelNext = true;
        }
    }
}

/*
 * Keeps written packages in memory for later reading in first-in, first-out order. Both methods
 * lock the queue so writers and readers on different threads take turns. GetPackage returns false
 * with a null package when the queue is empty.
 */
using System.Collections.Generic;

namespace Dratanor.Logging.Loggers
{
    public class MemoryLog : IReadableLog
    {
        private readonly Queue<LogEntryPackage> _buffer = new Queue<LogEntryPackage>();

        public bool GetPackage(out LogEntryPackage package)
        {
            lock (_buffer)
            {
                if (_buffer.Count == 0)
                {
                    package = null;
                    return false;
                }

                package = _buffer.Dequeue();
                return true;
            }
        }

        public void Write(LogEntryPackage package)
        {
            lock (_buffer)
            {
                _buffer.Enqueue(package);
            }
        }
    }
}

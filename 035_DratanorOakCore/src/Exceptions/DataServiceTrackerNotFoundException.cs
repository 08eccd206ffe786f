/*
 * Exception carrying only a message, for a data service tracker that could not be found.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class DataServiceTrackerNotFoundException : Exception
    {
        public DataServiceTrackerNotFoundException(string message)
          : base(message)
        {
        }
    }
}

using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exceptions
{
    /// <summary>
    /// A page object could not be loaded from its shape's tags; Data may hold the version that saved
    /// it ("Version") and the running one ("CurrentVersion").
    /// </summary>
    public class LoadTagException : Exception
    {
        public LoadTagException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

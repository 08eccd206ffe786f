using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    /// <summary>
    /// No binder is bound to the slide, shape or page object asked for.
    /// </summary>
    public sealed class ResolutionException : Exception
    {
        public ResolutionException(string message)
            : base(message)
        {
        }
    }
}

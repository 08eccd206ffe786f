/*
 * Fits stored project data to the open presentation. It passes the presentation, the optional
 * package and both environments to SerializationPackagePipeline.ParsePresentation and returns that
 * package as is.
 */
using Dratanor.Foundation;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Versioning;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    internal class SerializationPackageFitter : ISerializationPackageFitter
    {
        private readonly IColorEnvironment _colorEnvironment;
        private readonly IEnvironment _environment;
        private readonly IPresentation _presentation;

        /// <summary>
        /// All three dependencies are required; a null throws ArgumentNullException.
        /// </summary>
        internal SerializationPackageFitter(IPresentation presentation, IColorEnvironment colorEnvironment, IEnvironment environment)
        {
            _presentation = presentation ?? throw new System.ArgumentNullException(nameof(presentation));
            _colorEnvironment = colorEnvironment ?? throw new System.ArgumentNullException(nameof(colorEnvironment));
            _environment = environment ?? throw new System.ArgumentNullException(nameof(environment));
        }

        /// <summary>
        /// Data may be Empty, as on a Load with no stored nodes; the presentation is parsed either
        /// way.
        /// </summary>
        public SerializationPackage Fit(Maybe<SerializationPackage> data)
        {
            var package = SerializationPackagePipeline.ParsePresentation(_presentation, data, _colorEnvironment, _environment);

            return package;
        }
    }
}

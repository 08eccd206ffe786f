/*
 * Copies the Developer, Charts and NewExport flags from a composition configuration into read-only
 * properties at construction. The values are read once, so later changes to the configuration
 * object are not reflected here.
 */
using System;
using Dratanor.Oak.Composition;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Composition
{
    public class PowerPointRibbonConfiguration
    {
        #region Constructors

        public PowerPointRibbonConfiguration(IConfiguration configuration)
        {
            // A null configuration throws ArgumentNullException, so every instance is built from a
            // real configuration.
            if(configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            Developer = configuration.Developer;
            Charts = configuration.Charts;
            NewExport = configuration.NewExport;
        }

        #endregion Constructors

        #region Properties

        public bool Charts { get; }
        public bool Developer { get; }
        public bool NewExport { get; }

        #endregion Properties
    }
}

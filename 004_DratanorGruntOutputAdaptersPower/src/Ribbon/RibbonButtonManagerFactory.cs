/*
 * Keeps the ribbon button, toggle button and repurposed-command handler factories it was given. On
 * each Create call, it builds a new RibbonButtonManager from them, paired with a
 * StatefulCommandOfficeActionFactory over the supplied command handler container. Every manager it
 * creates shares the same factory collections, while each manager gets its own action factory tied
 * to its container.
 */
using System.Collections.Generic;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public sealed class RibbonButtonManagerFactory : IRibbonButtonManagerFactory
    {
        private readonly IEnumerable<IPowerPointRepurposedCommandHandlerFactory> _repurposedCommandHandlerFactories;
        private readonly IEnumerable<IRibbonButtonFactory> _ribbonButtonFactories;
        private readonly IEnumerable<IRibbonCommandlessButtonFactory> _ribbonCommandlessButtonFactories;
        private readonly IEnumerable<IRibbonToggleButtonFactory> _ribbonToggleButtonFactories;

        /// <summary>
        /// The sequences are stored as given, with no null check and no copy, so each created
        /// manager receives these same instances.
        /// </summary>
        public RibbonButtonManagerFactory(IEnumerable<IRibbonButtonFactory> ribbonButtonFactories,
                                          IEnumerable<IRibbonToggleButtonFactory> ribbonToggleButtonFactories,
                                          IEnumerable<IRibbonCommandlessButtonFactory> ribbonCommandlessButtonFactories,
                                          IEnumerable<IPowerPointRepurposedCommandHandlerFactory>
                                              repurposedCommandHandlerFactories)
        {
            _ribbonButtonFactories = ribbonButtonFactories;
            _ribbonToggleButtonFactories = ribbonToggleButtonFactories;
            _ribbonCommandlessButtonFactories = ribbonCommandlessButtonFactories;
            _repurposedCommandHandlerFactories = repurposedCommandHandlerFactories;
        }


        /// <summary>
        /// A fresh manager and action factory are built on every call; nothing is cached between
        /// calls.
        /// </summary>
        public IRibbonButtonManager Create(IStatefulCommandHandlerContainer statefulCommandHandlerContainer)
        {
            return new RibbonButtonManager(new StatefulCommandOfficeActionFactory(statefulCommandHandlerContainer), _ribbonButtonFactories,
                _ribbonToggleButtonFactories, _repurposedCommandHandlerFactories);
        }

    }
}

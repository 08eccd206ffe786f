/*
 * Replaces each value axis settings entry whose Key equals that of the supplied settings with
 * those settings, leaves the rest as they were, and returns the project the visit produces.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class ChangeValueAxisSettingsProcess : IProcess<Project, Project>
    {
        private readonly ValueAxisSettings _valueAxisSettings;

        public ChangeValueAxisSettingsProcess(ValueAxisSettings valueAxisSettings)
        {
            _valueAxisSettings = valueAxisSettings;
        }

        public Project Resolve(Project project)
        {
            return project.VisitValueAxis(x => x.Key == _valueAxisSettings.Key ? _valueAxisSettings : x);
        }
    }
}

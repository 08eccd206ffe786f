using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Processes.ModifierProcesses;

/// <summary>
/// Adds each logo, in order, to the logo rule with the given key: a name the rule has no condition for gets one showing
/// its image, a name it has keeps its condition with the new image (as <see cref="ReplaceLogoInModifierProcess"/> does
/// for one logo), and each image used is merged into the project's resources. No rule with the key: the project is
/// returned unchanged.
/// </summary>
public sealed class AddLogosToModifierProcess(ModifierKey modifierKey, ImmutableArray<(string Name, IResourceItem ResourceItem)> logos)
    : IProcess<Project, Project>
{
    public Project Resolve(Project project) =>
        logos.Aggregate(project, (current, logo) => new ReplaceLogoInModifierProcess(modifierKey, logo.Name, logo.ResourceItem).Resolve(current));
}

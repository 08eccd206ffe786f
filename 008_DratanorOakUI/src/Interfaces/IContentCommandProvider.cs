/*
 * Exposes an immutable array of content command view models.
 */
using System.Collections.Immutable;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface IContentCommandProvider
    {
        ImmutableArray<UICommandVM> ContentCommands { get; }
    }
}

/*
 * Pop-up view pairing the current app version with version update metadata, titled "Update";
 * neither value is checked for null.
 */
using Dratanor.Oak.Core.StateMachine.Models;

namespace Dratanor.Oak.Core.StateMachine.Views;

public sealed class UpdateInformationView : IApplicationView
{
    public UpdateInformationView(AppVersion current, VersionUpdateMeta meta)
    {
        Current = current;
        Meta = meta;
    }

    public AppVersion Current { get; }

    public VersionUpdateMeta Meta { get; }

    public string Title => "Update";

    public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}


/*
 * A pop-up view holding the current AppVersion and version update metadata, titled "Update
 * Complete".
 */
namespace Dratanor.Oak.Core.StateMachine.Views;

public sealed class AfterUpdateInformationView(AppVersion current, Models.VersionUpdateMeta meta) : IApplicationView
{
	public AppVersion Current { get; } = current;
	public Models.VersionUpdateMeta Meta { get; } = meta;
	public string Title => "Update Complete";
	public ApplicationViewType ViewType => ApplicationViewType.PopUp;
}

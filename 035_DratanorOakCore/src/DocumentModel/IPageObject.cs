using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// An object on a page: chart, table, Gantt chart, agenda and the like.
/// </summary>
public interface IPageObject : IEquatable<IPageObject>, IDataEquatable<IPageObject>
{
    AbstractIcons Icon { get; }

    PageObjectKey Key { get; }

    LocalizationInfo? LocalizationInfo { get; }

    string Name { get; }

    IPositionDefinition Position { get; }

    IPageObject WithKey(PageObjectKey key);

    IPageObject WithLocalizationInfo(LocalizationInfo? localizationInfo);

    IPageObject WithPosition(IPositionDefinition position);
}

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// A page object drawn in one of a set of designs.
/// </summary>
public interface IDesignPageObject : IPageObject
{
    DesignKey Design { get; }

    IDesignPageObject WithDesign(DesignKey design);
}

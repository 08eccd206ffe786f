/*
 * Adds generic overloads that call the interface's With methods and cast the result back to the
 * caller's type T, so chained calls keep the concrete type.
 */
using Dratanor.Library.Meta;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DocumentModel;

public static class PageObjectExtensions
{
    public static T WithDataSourceKey<T>(this T self, DataServiceKey dataSourceKey) where T : IDataDrivenPageObject
    {
        // The cast throws InvalidCastException if the implementation returns an object that is not
        // a T.
        return (T)self.WithDataSourceKey(dataSourceKey);
    }

    public static T WithPosition<T>(this T self, DocumentModel.Templating.IPositionDefinition position) where T : IPageObject
    {
        return (T)self.WithPosition(position);
    }
}

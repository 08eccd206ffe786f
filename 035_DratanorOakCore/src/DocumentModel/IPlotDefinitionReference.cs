/*
 * Page object that refers to a plot definition by key and can produce one with another key.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Text.Json.Serialization;

namespace Dratanor.Oak.Core.DocumentModel;

public interface IPlotDefinitionReference : IPageObject
{
    PlotDefinitionKey PlotKey { get; }
    IPageObject WithPlotKey(PlotDefinitionKey key);
}

/*
 * Resolves a node's text content from data by walking up the syntax path. If the current node
 * carries a data container with its own non-inherit pointer, that pointer is resolved and its data
 * read, falling back to EmptyRun. Otherwise the data property of the parent node is resolved
 * through the property collection. A root node without its own data yields EmptyRun. One shared
 * Instance is exposed.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
  public sealed class InheritDataPropertyValue : ISyntaxPropertyValue<ITextContent>
  {
    public static InheritDataPropertyValue Instance { get; } = new InheritDataPropertyValue();
    public ITraceableValue<ITextContent> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<ITextContent> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
      if (chainedProperty.Path.Current.Annotation is IDataContainer dataContainer &&
          !(dataContainer.DataPointer is InheritDataPointer))
      {
        // We already found explicit data for this node, so no need to look for inherited data.
        return dataContainer.DataPointer
          .Resolve(chainedProperty.Path, DataPointerConstraint.NoConstraint)
          .PipeMaybe(x => x.GetData(ambientContext)).GetValueOrDefault(Data.Infrastructure.EmptyRun.Default)
          .Pipe(TraceableValue.Default);
      }

      if (chainedProperty.Path.Parent.HasValue)
      {
        var parent = chainedProperty.Path.Parent.Value;
        return properties.ResolveContainer<ITextContent, DataProperty>(parent, ambientContext, calculations);
      }

      return TraceableValue.Default<ITextContent>(Data.Infrastructure.EmptyRun.Default);
    }
  }
}

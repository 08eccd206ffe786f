/*
 * A flow run whose Text always returns one fixed literal.
 */
namespace Dratanor.Oak.Core.DocumentModel;

public class DataRun : FlowRun
{
    public override string Text => "Some strange string";
}

/*
 * Inserts page-object resource-data templates. The resource data's theme is first adjusted
 * according to the requested formatting. The adjusted data is then wrapped in an insert command
 * with the placement and template-connection flags, and the command runs through the command
 * container.
 */
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Templates;

public sealed class PageObjectResourceDataTemplateInserter : ITemplateInserter
{
    public PageObjectResourceDataTemplateInserter(IStatefulCommandHandlerContainer commands)
    {
        _commands = commands;
    }

    public bool CanInsert(ITemplate template) => template is PageObjectResourceDataTemplate;

    public async Task Insert(ITemplate template, bool allowPlacement, bool breakTemplateConnection, TemplateInsertFormatting formatting)
    {
        if (template is not PageObjectResourceDataTemplate localTemplate)
        {
            throw new NotSupportedException($"Template type is not supported {template}");
        }

        // KeepSourceFormatting keeps the source theme and falls back to the legacy source page
        // settings. UseDestinationTheme strips the source theme. Any other enum value throws
        // before a command is created.
        var resourceData = formatting switch
        {
            TemplateInsertFormatting.KeepSourceFormatting => localTemplate.ResourceData
                .WithSourceThemeFallback(LegacyPageObjectTemplateTheme.SourcePageSettings),
            TemplateInsertFormatting.UseDestinationTheme => localTemplate.ResourceData.WithoutSourceTheme(),
            _ => throw new ArgumentOutOfRangeException(nameof(formatting), formatting, null)
        };

        // Placement is the inverse of allowPlacement: false places the object directly on a new page.
        var command = new InsertPageObjectTemplateCommand(resourceData, PlaceOnSeperatePage: !allowPlacement, breakTemplateConnection);
        _commands
            .Bake(command)
            .Execute();
    }

    private readonly IStatefulCommandHandlerContainer _commands;
}

/*
 * Adds a category axis node to a syntax package and sets its z-order, colors and tickmark
 * position, returning the package produced by the last change. When the configuration's Show is
 * false, the input package comes back untouched. Each injection or property call returns a package
 * that is carried forward in the variable, so every step builds on the previous step's result.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public static class CategoryAxisNodeCreator
{
    public static ISyntaxPackage AddCategoryAxisNode(
        ISyntaxPackage package,
        ISyntaxNodeProducer producer,
        ICategoryAxisConfiguration categoryAxisConfiguration,
        ChartDirection chartDirection)
    {
        if (!categoryAxisConfiguration.Show)
            return package;

        // Create primary node
        SyntaxNode primaryNode = new(new CategoryAxisAnnotation(
            producer,
            categoryAxisConfiguration,
            chartDirection));
        package = package.InjectNode(primaryNode, new RootSelector(), InjectionMode.Append);

        // Selects exactly the injected node, so the properties below apply to it alone and not to
        // other nodes in the package.
        ExactNodeSelector selector = new(primaryNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex + 2004, selector);

        // Configure color of category axis (from SyntaxStructure modifications)
        if (categoryAxisConfiguration.LabelColor.Mode == SettingMode.Manual)
        {
            ColorPropertyValue foregroundColorPropertyValue = new(categoryAxisConfiguration.LabelColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<ForegroundProperty, global::Grunt.Chromatics.Color>(
                foregroundColorPropertyValue,
                selector,
                new NotificationTrace(producer, "Could not resolve color"));
        }

        // Manual sets an explicit fill value. LinkToLabel binds the fill to the foreground
        // property, so the line follows the label color. Any other mode leaves the fill unset
        // here.
        switch (categoryAxisConfiguration.LineColor.Mode)
        {
            case LinkedColorMode.Manual:
                ColorPropertyValue fillColorPropertyValue = new(
                    categoryAxisConfiguration.LineColor.Value,
                    PropertyOrigin.Modifier);
                package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(
                    fillColorPropertyValue,
                    selector,
                    new NotificationTrace(producer, "Could not resolve color"));
                break;

            case LinkedColorMode.LinkToLabel:
                package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(
                    new PropertyValueBinding<global::Grunt.Chromatics.Color, ForegroundProperty>(),
                    selector);

                break;
        }

        // Configure tickmarkPosition of category axis
        package = package.SetProperty<TickmarkPositionProperty, TickmarkPosition>(
            categoryAxisConfiguration.TickmarkPosition,
            selector,
            PropertyOrigin.Modifier);

        return package;
    }
}

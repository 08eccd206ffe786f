/*
 * Builds the PowerPoint ribbon button that starts ImproveProduct feedback, in two forms: a runtime
 * button bound to an office action, and a ribbon element with the same id and label. The id is
 * fixed once in the constructor from the provider, so both forms name the same button.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using System;

    using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
    using Dratanor.Library.Meta;
    using Dratanor.Office.Augmentation.Extensibility;
    using Dratanor.Oak.Core.Enums;
    using Dratanor.Oak.UI.Commands;
    using Dratanor.Office.Extensibility.Elements;

    public sealed class StartFeedbackSmileyFactory
        : IRibbonButtonFactory
        , IRibbonButtonId
        , IRibbonElementFactory<UnsizedButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.IconSmiley16;

        private static readonly string s_name = "Send a smile";

        private readonly string _id;

        public StartFeedbackSmileyFactory
        (IRibbonButtonIdProvider<IRibbonButtonId> buttonIdProvider)
        {
            if (buttonIdProvider == null)
            {
                throw new ArgumentNullException("buttonIdProvider");
            }

            // The id is keyed on this type, so Create and CreateRibbonElement give the same id,
            // and a null provider fails before any id is made.
            this._id = buttonIdProvider.CreateID<StartFeedbackSmileyFactory>();
        }

        public IRibbonButton Create(IOfficeActionFactory actionFactory)
        {
            // The command reaches the button as the office action that runs it.
            var command =
                actionFactory.Create(
                    new StartFeedbackCommand(FeedbackType.ImproveProduct));

            return new SimpleRibbonButton(this._id, s_name, command, s_icon);
        }

        public UnsizedButtonElement CreateRibbonElement()
        {
            var display = RibbonLabelDisplay.Show;
            var label = new LabelAttributeElement(s_name, display);

            return UnsizedButtonElement.CreateAction(this._id, label);
        }
    }
}

/*
 * Builds the ribbon button that starts ReportBug feedback, both as a runtime button wrapping an
 * office action and as a ribbon element. Both use the one id taken from the provider in the
 * constructor and the same label, so the two forms line up.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using System;

    using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
    using Dratanor.Library.Meta;
    using Dratanor.Office.Augmentation.Extensibility;
    using Dratanor.Office.Extensibility.Elements;

    using Oak.Core.Enums;
    using Oak.UI.Commands;

    public class StartReportBugFactory
        : IRibbonButtonFactory
        , IRibbonButtonId
        , IRibbonElementFactory<UnsizedButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.Bug16;

        private static readonly string s_name = "Report bug";

        private readonly string _id;

        public StartReportBugFactory
        (IRibbonButtonIdProvider<IRibbonButtonId> buttonIdProvider)
        {
            if (buttonIdProvider == null)
            {
                throw new ArgumentNullException("buttonIdProvider");
            }

            this._id = buttonIdProvider.CreateID<StartReportBugFactory>();
        }

        public IRibbonButton Create(IOfficeActionFactory actionFactory)
        {
            // The supplied action factory wraps the command, and the resulting action, not the raw
            // command, goes into the button.
            var command =
                actionFactory.Create(
                    new StartFeedbackCommand(FeedbackType.ReportBug));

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

/*
 * Supplies the Align Middle ribbon button: CreateElement yields an icon-only ButtonElement, and
 * Create yields a SimpleRibbonButton whose action comes from an AlignCommand built with the Middle
 * anchor. Both use the single id obtained from the injected provider at construction, which ties
 * the declared element to the runtime button. The static name, icon, key tip and tips are shared
 * by every instance, and the screen tip simply repeats the name.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// Part of <c>Align commands</c> feature.
    /// </summary>
    public sealed class AlignMiddleCommandFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        #region Initialization Commands - Meta Information

        // Meta Information
        private static readonly AbstractIcons s_icon = AbstractIcons.AlignMiddle;
        private static readonly string s_keyTip = @"VM";
        private static readonly string s_name = @"Align Middle";
        private static readonly string s_screenTip = s_name;
        /// <summary>
        /// Two NewLine values leave a blank line between the reference-object paragraph and the
        /// CTRL paragraph.
        /// </summary>
        private static readonly string s_superTip = "Align objects horizontally through the middle of the reference object. Click any selected object to set as new reference object."
            + PowerPointEnvironment.NewLine
            + PowerPointEnvironment.NewLine
            + "Press CTRL to align objects to the middle of the slide.";

        #endregion Initialization Commands - Meta Infomation
        
        #region Initialization

        private readonly string _id;

        // Setup ID's
        public AlignMiddleCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // Assigned only here, so the id stays fixed for the lifetime of the factory.
            _id = buttonIdProvider.CreateID<AlignMiddleCommandFactory>();    
        }

        #endregion Initialization

        #region Button

        // ^ IElementFactory<ButtonElement>
        public ButtonElement CreateElement()
        {
            Size logoSize = Size.Normal;
            // Icon only, so s_name still reaches the label element but is not displayed beside the
            // icon.
            var labelDisplay = RibbonLabelDisplay.IconOnly;
            var label = new LabelAttributeElement(s_name, labelDisplay);
            return ButtonElement.Create(_id, label, logoSize, true, true, true);
        }

        // ^ IRibbonButtonFactory
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // AlignmentAnchor.Middle is the value GroupAlignmentService.Align maps to a shift of
            // the group's vertical centre onto the anchor's CenterY.
            IOfficeAction action = buttonActionFactory.Create<AlignCommand>(new AlignCommand(AlignmentAnchor.Middle));
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
        }

        #endregion Button
    }
}

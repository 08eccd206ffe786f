/*
 * Supplies the Align Right ribbon button. The constructor gets one id from the provider, keyed by
 * this factory type; CreateElement then declares a normal-size ButtonElement that shows icon and
 * label, and Create builds the SimpleRibbonButton with the same id, text, icon, tips and key tip.
 * Its action comes from the passed action factory, given an AlignCommand with the Right anchor.
 * The meta fields are static and shared by every instance.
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
    public sealed class AlignRightCommandFactory
        : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<ButtonElement>
    {
        #region Initialization Commands - Meta Information

        // Meta Information
        private static readonly AbstractIcons s_icon = AbstractIcons.AlignRight;
        private static readonly string s_keyTip = @"HR";
        private static readonly string s_name = @"Align Right";
        private static readonly string s_screenTip = s_name;
        /// <summary>
        /// The first paragraph covers aligning to the reference object, and the CTRL paragraph
        /// after the blank line covers aligning to the slide.
        /// </summary>
        private static readonly string s_superTip = "Align objects right to reference object. Click any selected object to set as new reference object."
            + PowerPointEnvironment.NewLine
            + PowerPointEnvironment.NewLine
            + "Press CTRL to align objects right to slide.";

        #endregion Initialization Commands - Meta Infomation
        
        #region Initialization

        private readonly string _id;

        // Setup ID's
        public AlignRightCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // One id per instance, reused by both CreateElement and Create so the two forms of the
            // button match.
            _id = buttonIdProvider.CreateID<AlignRightCommandFactory>();    
        }

        #endregion Initialization

        #region Button

        // ^ IElementFactory<ButtonElement>
        public ButtonElement CreateElement()
        {
            Size logoSize = Size.Normal;
            // Right, like Left, displays its label next to the icon.
            var labelDisplay = RibbonLabelDisplay.IconWithLabel;
            var label = new LabelAttributeElement(s_name, labelDisplay);
            return ButtonElement.Create(_id, label, logoSize, true, true, true);
        }

        // ^ IRibbonButtonFactory
        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // In GroupAlignmentService the Right anchor moves the group so its rightmost edge
            // lands on the anchor's Right.
            IOfficeAction action = buttonActionFactory.Create<AlignCommand>(new AlignCommand(AlignmentAnchor.Right));
            return new SimpleRibbonButton(_id, s_name, action, s_icon, s_screenTip, s_superTip, s_keyTip);
        }

        #endregion Button
    }
}

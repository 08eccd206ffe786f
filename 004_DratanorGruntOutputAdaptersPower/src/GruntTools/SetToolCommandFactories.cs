/*
 * Builds ribbon buttons that set the proofing language: four for fixed languages and one for the
 * language of the current culture. Each factory fetches its id once in the constructor. It uses
 * that id both for the text-only layout element from CreateElement and for the runtime button from
 * Create, whose action wraps a SetLanguageCommand. The fixed factories keep their text and icon in
 * static fields. The current-culture factory reads CultureInfo.CurrentCulture on each call
 * instead, so its label and language follow the culture at the moment of the call. None of these
 * buttons passes a key tip.
 */
using System.Globalization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Extensibility.Elements;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
    /// <summary>
    /// This is the pattern for fixed languages; the next three classes repeat it, changing only the
    /// icon, the text and the Language value.
    /// </summary>
    public class SetEnglishUSLanguageCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.OffLanguageEnglishUS;
        private static readonly string s_name = "English (US)";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Set proofing language to English (US).";

        private readonly string _id;

        public SetEnglishUSLanguageCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            // The id is kept for the factory's lifetime so that the element and the runtime button
            // share it.
            _id = buttonIdProvider.CreateID<SetEnglishUSLanguageCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var display = RibbonLabelDisplay.Label;
            var label = new LabelAttributeElement(s_name, display);
            // The element carries only the id and a text-only label. The icon goes to the runtime
            // button in Create.
            return UnsizedButtonElement.CreateAction(_id, label);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            // A new command is built on each Create call, always with the same fixed Language
            // value.
            var command = new SetLanguageCommand(Language.UnitedStates);
            var officeAction = buttonActionFactory.Create(command);
            // The trailing null fills the key-tip argument, so this button gets no key tip, unlike
            // the distribute buttons.
            return new SimpleRibbonButton(_id, s_name, officeAction, s_icon, s_screenTip, s_superTip, null);
        }
    }

    /// <summary>
    /// Same as the US factory, with the UK icon, text and Language value.
    /// </summary>
    public class SetEnglishUKLanguageCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.OffLanguageEnglishUK;
        private static readonly string s_name = "English (UK)";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Set proofing language to English (UK).";

        private readonly string _id;

        public SetEnglishUKLanguageCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SetEnglishUKLanguageCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var display = RibbonLabelDisplay.Label;
            var label = new LabelAttributeElement(s_name, display);
            return UnsizedButtonElement.CreateAction(_id, label);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = new SetLanguageCommand(Language.UnitedKingdom);
            var officeAction = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, s_name, officeAction, s_icon, s_screenTip, s_superTip, null);
        }
    }

    /// <summary>
    /// Same pattern, with the Norwegian Bokmål icon, text and Language value.
    /// </summary>
    public class SetBokmalLanguageCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.OffLanguageNorwegianBokm;
        private static readonly string s_name = "Norwegian (Bokmål)";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Set proofing language to Norwegian (Bokmål).";

        private readonly string _id;

        public SetBokmalLanguageCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SetBokmalLanguageCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var display = RibbonLabelDisplay.Label;
            var label = new LabelAttributeElement(s_name, display);
            return UnsizedButtonElement.CreateAction(_id, label);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = new SetLanguageCommand(Language.NorwegianBokmål);
            var officeAction = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, s_name, officeAction, s_icon, s_screenTip, s_superTip, null);
        }
    }

    /// <summary>
    /// Same pattern, with the Danish icon, text and Language value.
    /// </summary>
    public class SetDanishLanguageCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        private static readonly AbstractIcons s_icon = AbstractIcons.OffLanguageDanish;
        private static readonly string s_name = "Danish";
        private static readonly string s_screenTip = s_name;
        private static readonly string s_superTip = "Set proofing language to Danish.";

        private readonly string _id;

        public SetDanishLanguageCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SetDanishLanguageCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var display = RibbonLabelDisplay.Label;
            var label = new LabelAttributeElement(s_name, display);
            return UnsizedButtonElement.CreateAction(_id, label);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var command = new SetLanguageCommand(Language.Danish);
            var officeAction = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, s_name, officeAction, s_icon, s_screenTip, s_superTip, null);
        }
    }

    /// <summary>
    /// Unlike the fixed factories, the label, tips and language come from the current culture
    /// rather than static fields.
    /// </summary>
    public class SetComputerLanguageCommandFactory : IRibbonButtonFactory, IIdentifiableElementFactory, IElementFactory<UnsizedButtonElement>
    {
        public SetComputerLanguageCommandFactory(IElementIdProvider<IIdentifiableElementFactory> buttonIdProvider)
        {
            _id = buttonIdProvider.CreateID<SetComputerLanguageCommandFactory>();
        }

        public UnsizedButtonElement CreateElement()
        {
            var display = RibbonLabelDisplay.Label;
            // CreateElement and Create each read CurrentCulture separately, so each reflects the
            // culture in effect when it is called.
            var currentCulture = CultureInfo.CurrentCulture;
            var name = currentCulture.DisplayName;
            var label = new LabelAttributeElement(name, display);
            return UnsizedButtonElement.CreateAction(_id, label);
        }

        public IRibbonButton Create(IOfficeActionFactory buttonActionFactory)
        {
            var currentCulture = CultureInfo.CurrentCulture;
            var name = currentCulture.DisplayName;
            // For a culture whose DisplayName is "English (United States)", the screen tip becomes
            // "English (United States) - default".
            var screenTip = name + " - default";
            var superTip = $"Set proofing language to {currentCulture.DisplayName}.";
            var icon = AbstractIcons.OffLanguageComputerLanguage;
            // The LCID is cast straight to Language. A C# enum cast accepts any integer, so a
            // culture whose LCID has no named Language member still yields a value without error.
            var language = (Language)currentCulture.LCID;
            var command = new SetLanguageCommand(language);
            var officeAction = buttonActionFactory.Create(command);
            return new SimpleRibbonButton(_id, name, officeAction, icon, screenTip, superTip, null);
        }

        /// <summary>
        /// The field is declared after the methods but, like the other factories' ids, is assigned
        /// once in the constructor.
        /// </summary>
        private readonly string _id;
    }
}

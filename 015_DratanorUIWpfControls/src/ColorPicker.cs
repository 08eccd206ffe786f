/*
 * Provides a templated WPF color picker. A template button opens a popup that hosts a
 * ColorSelector, which is created on Loaded with commands for choosing a color and for closing,
 * and is disposed on Unloaded. Choosing a color sets SelectedColor and closes the popup, and the
 * SelectedColor callback refreshes PreviewColor, the brushes and the selector. Closing the popup
 * records the color in the first updateable color group, adding or moving it depending on the
 * selector page that was showing. Two subclasses send chosen colors to a Command instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using Dratanor.Library.Commands;
using Dratanor.UI.WpfControls;
using System.Linq;
using System.Windows.Markup;
using Dratanor.Events;
using Dratanor.Events.Natives;

namespace Dratanor.UI.WpfControls
{
   /// <summary>
   /// OnApplyTemplate looks up only the popup and the button by these names; the ColorSelector
   /// instance comes from OnLoaded instead.
   /// </summary>
   [TemplatePart(Name = _partChangeColorName, Type = typeof(Button))]
   [TemplatePart(Name = _partPopupName, Type = typeof(Popup))]
   [TemplatePart(Name = _partColorSelectorName, Type = typeof(ColorSelector))]
   public class ColorPicker : Control
   {
      private const string _partChangeColorName = "PART_ChangeColor";
      private const string _partColorSelectorName = "PART_ColorSelector";
      private const string _partPopupName = "PART_Popup";

      public static readonly DependencyProperty ButtonStyleProperty;
      public static readonly DependencyProperty ColorGroupsProperty;
      public static readonly DependencyProperty ColorGroupViewModelsProperty;
      public static readonly DependencyProperty ColorSelectorProperty;
      public static readonly DependencyProperty PreviewColorBrushProperty;
      public static readonly DependencyProperty PreviewColorProperty;
      public static readonly DependencyProperty SelectedColorBrushProperty;
      public static readonly DependencyProperty SelectedColorProperty;

      /// <summary>
      /// Static field initializers run before the static constructor body, so these keys exist when
      /// the constructor reads their DependencyProperty. The keys stay private, so only this class
      /// can set the read-only values.
      /// </summary>
      private static readonly DependencyPropertyKey _colorGroupViewModelsPropertyKey =
              DependencyProperty.RegisterReadOnly("ColorGroupViewModels", typeof(List<ColorGroupVM>),
                 typeof(ColorPicker), new FrameworkPropertyMetadata((List<ColorGroupVM>)null));

      private static readonly DependencyPropertyKey _previewColorBrushPropertyKey =
         DependencyProperty.RegisterReadOnly("PreviewColorBrush", typeof(SolidColorBrush),
            typeof(ColorPicker), new FrameworkPropertyMetadata((SolidColorBrush)null));

      private static readonly DependencyPropertyKey _previewColorPropertyKey =
         DependencyProperty.RegisterReadOnly("PreviewColor", typeof(Color),
            typeof(ColorPicker), new FrameworkPropertyMetadata(new Color()));

      private static readonly DependencyPropertyKey _selectedColorBrushPropertyKey =
         DependencyProperty.RegisterReadOnly("SelectedColorBrush", typeof(SolidColorBrush),
            typeof(ColorPicker), new FrameworkPropertyMetadata(Brushes.Transparent));

      /// <summary>
      /// Holds the weak subscriptions made in OnApplyTemplate.
      /// </summary>
      private EventListener _listener;

      /// <summary>
      /// Kept here as well as in the selector because the selector may not exist yet when
      /// ColorGroups changes, and it is rebuilt on each Loaded.
      /// </summary>
      private List<ColorGroupVM> _colorGroupVMs;
      private Popup _popup;

      static ColorPicker()
      {
         // The default style is built once here and becomes the metadata default, shared by every
         // ColorPicker that does not set ButtonStyle.
         ButtonStyleProperty =
         DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(ColorPicker),
            new FrameworkPropertyMetadata(CreateDefaultButtonStyle()));

         ColorGroupsProperty =
          DependencyProperty.Register("ColorGroups", typeof(List<IColorGroup>),
             typeof(ColorPicker),
            new FrameworkPropertyMetadata(null, OnColorGroupsChanged));

         ColorGroupViewModelsProperty = _colorGroupViewModelsPropertyKey.DependencyProperty;
         ColorSelectorProperty = DependencyProperty.Register("ColorSelector", typeof(ColorSelector),
            typeof(ColorPicker), new FrameworkPropertyMetadata(null));

         PreviewColorBrushProperty = _previewColorBrushPropertyKey.DependencyProperty;
         PreviewColorProperty = _previewColorPropertyKey.DependencyProperty;
         SelectedColorBrushProperty = _selectedColorBrushPropertyKey.DependencyProperty;

         SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color),
               typeof(ColorPicker),
               new FrameworkPropertyMetadata(new Color(), OnSelectedColorChanged));

         // Makes the control look up its theme style by its own type.
         FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata
             (typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
      }

      /// <summary>
      /// Loaded and Unloaded can fire more than once as the control enters and leaves the visual
      /// tree; each pair creates and disposes one ColorSelector.
      /// </summary>
      public ColorPicker()
      {
         Loaded += OnLoaded;
         Unloaded += OnUnloaded;
      }

      //------------------------------------------------------------------------
      // PROPERTIES
      //------------------------------------------------------------------------

      public Style ButtonStyle
      {
         get => (Style)GetValue(ButtonStyleProperty);
         set => SetValue(ButtonStyleProperty, value);
      }

      public List<IColorGroup> ColorGroups
      {
         get => (List<IColorGroup>)GetValue(ColorGroupsProperty);
         set => SetValue(ColorGroupsProperty, value);
      }

      public List<ColorGroupVM> ColorGroupViewModels
      {
         get => (List<ColorGroupVM>)GetValue(ColorGroupViewModelsProperty);
         private set => SetValue(_colorGroupViewModelsPropertyKey, value);
      }

      public ColorSelector ColorSelector
      {
         get => (ColorSelector)GetValue(ColorSelectorProperty);
         set => SetValue(ColorSelectorProperty, value);
      }

      public SolidColorBrush PreviewColorBrush => (SolidColorBrush)GetValue(PreviewColorBrushProperty);

      public Color PreviewColor
      {
         get => (Color)GetValue(PreviewColorProperty);
         // Setting PreviewColor also replaces PreviewColorBrush with a new brush of that color,
         // which keeps the two read-only values in step.
         private set
         {
            SetValue(_previewColorPropertyKey, value);
            SetValue(_previewColorBrushPropertyKey, new SolidColorBrush(value));
         }
      }

      public SolidColorBrush SelectedColorBrush => (SolidColorBrush)GetValue(SelectedColorBrushProperty);

      public Color SelectedColor
      {
         get => (Color)GetValue(SelectedColorProperty);
         set => SetValue(SelectedColorProperty, value);
      }

      //------------------------------------------------------------------------
      // PRIVATE METHODS
      //------------------------------------------------------------------------

      private static Style CreateDefaultButtonStyle()
      {
         // The brushes are frozen so that the single shared style can be used by every picker. The
         // three greys run from light to dark for the border at rest, on hover and when pressed.
         var bordercolor = new SolidColorBrush(Color.FromRgb(203, 213, 224));
         bordercolor.Freeze();
         var overbordercolor = new SolidColorBrush(Color.FromRgb(113, 128, 150));
         overbordercolor.Freeze();
         var pressedbordercolor = new SolidColorBrush(Color.FromRgb(74, 85, 104));
         pressedbordercolor.Freeze();

         // The template is a bare rounded Border whose thickness, brush and background are
         // template-bound to the Button, so the setters and triggers below drive its look. It has
         // no ContentPresenter, so Button content is not rendered.
         var borderFactory = new FrameworkElementFactory(typeof(Border));
         borderFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(2));
         borderFactory.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(Button.BorderThicknessProperty));
         borderFactory.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(Button.BorderBrushProperty));
         borderFactory.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(Button.BackgroundProperty));

         var template = new ControlTemplate(typeof(Button));
         template.VisualTree = borderFactory;

         // OverridesDefaultStyle stops the theme Button style from merging in, and a null
         // FocusVisualStyle removes the focus rectangle.
         var defaultButtonStyle = new Style(typeof(Button))
         {
            Setters =
            {
               new Setter(OverridesDefaultStyleProperty, true),
               new Setter(TemplateProperty, template),
               new Setter(BorderBrushProperty, bordercolor),
               new Setter(BorderThicknessProperty, new Thickness(1)),
               new Setter(FocusVisualStyleProperty, default(Style)),
               new Setter(UseLayoutRoundingProperty, true),
               new Setter(SnapsToDevicePixelsProperty, true)
            }
         };

         var overTrigger = new Trigger
         {
            Property = IsMouseOverProperty,
            Value = true
         };
         overTrigger.Setters.Add(new Setter(BorderBrushProperty, overbordercolor));

         var pressedTrigger = new Trigger
         {
            Property = ButtonBase.IsPressedProperty,
            Value = true
         };
         pressedTrigger.Setters.Add(new Setter(BorderBrushProperty, pressedbordercolor));

         // The hover trigger is added before the pressed trigger. When both are true the later one
         // wins, so a pressed button shows the darkest border.
         defaultButtonStyle.Triggers.Add(overTrigger);
         defaultButtonStyle.Triggers.Add(pressedTrigger);
         return defaultButtonStyle;
      }

      private void GenerateColors()
      {
         // When ColorGroups is null, the previous wrapper list is kept rather than cleared.
         // Otherwise each call makes a new ColorGroupVM for every group, in the same order.
         if (ColorGroups != null)
         {
            _colorGroupVMs = ColorGroups.Select(cg => new ColorGroupVM(cg)).ToList();
         }

         // Before the first Loaded, or after Unloaded, ColorSelector is null; OnLoaded then hands
         // over _colorGroupVMs.
         if (ColorSelector != null)
         {
            ColorSelector.ColorGroups = _colorGroupVMs;
         }
      }

      private IUpdateableColorGroup GetUpdateableColorGroup()
      {
         var colorGroup = ColorGroups;
         if (colorGroup == null) { return null; }
         // Picks the first group that implements IUpdateableColorGroup. For example, groups
         // [fixed, recent (updateable), custom (updateable)] yield recent. The result is null when
         // ColorGroups is null or no group qualifies.
         return colorGroup.OfType<IUpdateableColorGroup>().FirstOrDefault();
      }

      private void OnChangeColorButtonClicked(object sender, RoutedEventArgs e)
      {
         // The button only opens the popup; unlike ColorSchemePicker it does not toggle it.
         _popup.IsOpen = true;
      }

      private void OnCloseCommand()
      {
         ClosePopup();
      }

      private static void OnColorGroupsChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
      {
         // Dependency property metadata needs a static callback, so this forwards to the instance
         // whose ColorGroups changed.
         var colorPicker = (ColorPicker)source;
         colorPicker.GenerateColors();
      }

      private void OnLoaded(object sender, RoutedEventArgs e)
      {
         var colorSelectedCommand = new RelayCommand<Color>(OnColorSelectedCommand);
         var closerCommand = new RelayCommand(OnCloseCommand);
         // The selector starts from the current SelectedColor and calls back through the two relay
         // commands. A new selector is made on every load.
         ColorSelector = new ColorSelector(SelectedColor, colorSelectedCommand, closerCommand);
         ColorSelector.ColorGroups = _colorGroupVMs;
      }

      private void OnPopupClosed(object sender, EventArgs e)
      {
         var selectedColor = SelectedColor;
         var updateableColorGroup = GetUpdateableColorGroup();
         if (updateableColorGroup != null && ColorSelector != null)
         {
            // Content shows which selector page was in use when the popup closed. Colors from the
            // custom-color page or the eye dropper are added to the updateable group, and the
            // return skips the move step.
            if (ColorSelector.Content is CustomColor || ColorSelector.Content is EyeDropper)
            {
               updateableColorGroup.Add(selectedColor);
               return;
            }

            // A color picked from the default palette is passed to TryMove unless
            // ColorSetByCustomColor is set. Any other content type leaves the group untouched.
            if (ColorSelector.Content is DefaultColors && ColorSelector.ColorSetByCustomColor == false)
            {
               updateableColorGroup.TryMove(selectedColor);
            }
         }
      }

      private void OnPopupOpened(object sender, EventArgs e)
      {
         // Each opening resets the selector to its default content, so the page that OnPopupClosed
         // inspects reflects only this opening.
         ColorSelector.SetDefaultContent();
      }

      private static void OnSelectedColorChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
      {
         // Unboxes the old and new colors and dispatches to the virtual instance overload, which
         // subclasses replace.
         var colorPicker = (ColorPicker)source;
         var oldValue = (Color)e.OldValue;
         var newValue = (Color)e.NewValue;
         colorPicker.OnSelectedColorChanged(oldValue, newValue);
      }

      private void OnUnloaded(object sender, RoutedEventArgs e)
      {
         // The selector is disposed and cleared so that a later Loaded builds a fresh one;
         // OnSelectedColorChanged checks for null in the meantime.
         ColorSelector.Dispose();
         ColorSelector = null;
      }

      //------------------------------------------------------------------------
      // PROTECTED METHODS
      //------------------------------------------------------------------------

      protected void ClosePopup()
      {
         // If the popup was open, this raises its Closed event and so runs OnPopupClosed.
         _popup.IsOpen = false;
      }

      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();
         // Popup Closed and Opened are subscribed weakly through _listener. When no Popup part is
         // found, no popup handlers are attached.
         _popup = GetTemplateChild(_partPopupName) as Popup;
         if (_popup != null)
         {
            _listener.SubscribeWeak(new NativeEvent<object>(e => _popup.Closed += e, e => _popup.Closed -= e), OnPopupClosed);
            _listener.SubscribeWeak(new NativeEvent<object>(e => _popup.Opened += e, e => _popup.Opened -= e), OnPopupOpened);
         }

         var button = GetTemplateChild(_partChangeColorName) as Button;
         _listener.SubscribeWeak(new NativeRoutedEvent(e => button.Click += e, e => button.Click -= e), OnChangeColorButtonClicked);
      }

      protected virtual void OnColorSelectedCommand(Color color)
      {
         // SelectedColor is set before closing so that OnPopupClosed, which the close triggers,
         // records the new color. For example, choosing red on the custom-color page sets
         // SelectedColor to red, updates the preview, closes the popup, and then calls Add(red) on
         // the updateable group.
         SelectedColor = color;
         ClosePopup();
      }

      protected virtual void OnSelectedColorChanged(Color oldValue, Color newValue)
      {
         // The PreviewColor setter also refreshes PreviewColorBrush, and a new SelectedColorBrush
         // is created on every change.
         PreviewColor = newValue;
         SetValue(_selectedColorBrushPropertyKey, new SolidColorBrush(newValue));
         if (ColorSelector != null)
         {
            // Keeps an existing selector in step when SelectedColor is set from outside, for
            // example by a binding.
            ColorSelector.UpdateSelectedValue(newValue);
         }
      }
   }

   /// <summary>
   /// A variant whose selections go to Command instead of into SelectedColor; it has its own theme
   /// style key.
   /// </summary>
   public class ColorPickerArrowDownButton : ColorPicker
   {
      /// <summary>
      /// Registered on this subclass alone, so ColorPickerButton's Command is a separate property.
      /// </summary>
      public new static readonly DependencyProperty CommandProperty;

      static ColorPickerArrowDownButton ()
      {
         CommandProperty = DependencyProperty.Register(
            "Command", typeof(System.Windows.Input.ICommand),
            typeof(ColorPickerArrowDownButton),
            new FrameworkPropertyMetadata(null));

         DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPickerArrowDownButton), new FrameworkPropertyMetadata(typeof(ColorPickerArrowDownButton)));
      }

      public new System.Windows.Input.ICommand Command
      {
         get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
         set => SetValue(CommandProperty, value);
      }

      protected override void OnColorSelectedCommand(Color color)
      {
         // Unlike the base, SelectedColor is not set here. The color goes only to Command, and the
         // popup closes either way.
         if (Command.CanExecute(color))
         {
            Command.Execute(color);
         }
         ClosePopup();
      }

      protected override void OnSelectedColorChanged(Color oldValue, Color newValue)
      {
         // The base is not called, so PreviewColor, SelectedColorBrush and the selector are not
         // updated. A SelectedColor set from outside is forwarded to Command when the command
         // accepts it.
         if (Command != null && Command.CanExecute(newValue))
         {
            Command.Execute(newValue);
         }
      }
   }
   
   /// <summary>
   /// Behaves like ColorPickerArrowDownButton, but with its own Command property and theme style
   /// key.
   /// </summary>
   public class ColorPickerButton : ColorPicker
   {
      public static new readonly DependencyProperty CommandProperty;

      static ColorPickerButton()
      {
         CommandProperty = DependencyProperty.Register(
            "Command", typeof(System.Windows.Input.ICommand),
            typeof(ColorPickerButton),
            new FrameworkPropertyMetadata(null));
         DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPickerButton), new FrameworkPropertyMetadata(typeof(ColorPickerButton)));
      }

      public new System.Windows.Input.ICommand Command
      {
         get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
         set => SetValue(CommandProperty, value);
      }

      protected override void OnColorSelectedCommand (Color color)
      {
         // Command receives the chosen color while SelectedColor stays unchanged, and the popup
         // closes whether or not the command ran.
         if (Command.CanExecute(color))
         {
            Command.Execute(color);
         }
         ClosePopup();
      }

      protected override void OnSelectedColorChanged (Color oldValue, Color newValue)
      {
         // Replaces the base preview, brush and selector updates entirely; only Command sees the
         // new color.
         if (Command != null && Command.CanExecute(newValue))
         {
            Command.Execute(newValue);
         }
      }
   }
} 

/*
 * A templated WPF control that shows groups of WPFColorScheme in a popup and tracks the choice as
 * SelectedKey and SelectedScheme. A template button toggles the popup. Each scheme's Selected
 * event, subscribed weakly when ColorSchemes changes, sets SelectedKey. The SelectedKey callback
 * then finds the matching scheme across all groups and closes the popup.
 */
using Dratanor.Events;
using Dratanor.Events.Natives;
using System;
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dratanor.UI.WpfControls
{
   /// <summary>
   /// OnApplyTemplate finds both parts by these names.
   /// </summary>
   [TemplatePart(Name = c_partChangeColorName, Type = typeof(Button))]
   [TemplatePart(Name = c_partPopupName, Type = typeof(Popup))]
   public class ColorSchemePicker : Control
   {
      private const string c_partChangeColorName = "PART_ChangeColor";
      private const string c_partPopupName = "PART_Popup";
      public static readonly DependencyProperty ColorSchemesProperty;
      public static readonly DependencyProperty SelectedKeyProperty;
      public static readonly DependencyProperty SelectedSchemeProperty;
      public static readonly DependencyProperty UseDropDownStyleProperty;

      private EventListener _listener;

      private Popup _popup;

      static ColorSchemePicker()
      {
         // The default is an empty array, so the loops over ColorSchemes run zero times until
         // schemes are assigned.
         ColorSchemesProperty = DependencyProperty.Register("ColorSchemes", typeof(ImmutableArray<WPFColorSchemeGroup>), 
            typeof(ColorSchemePicker),
            new PropertyMetadata(ImmutableArray<WPFColorSchemeGroup>.Empty, OnColorSchemesChanged));

         SelectedKeyProperty = DependencyProperty.Register("SelectedKey", typeof(Object), 
            typeof(ColorSchemePicker),
            new PropertyMetadata(null, OnSelectedKeyChanged));

         SelectedSchemeProperty = DependencyProperty.Register("SelectedScheme", typeof(WPFColorScheme), 
            typeof(ColorSchemePicker),
            new PropertyMetadata(null));
         
         UseDropDownStyleProperty = DependencyProperty.Register("UseDropDownStyle", typeof(bool), 
            typeof(ColorSchemePicker),
            new PropertyMetadata(false));

         DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorSchemePicker), new FrameworkPropertyMetadata(typeof(ColorSchemePicker)));
      }

      public ImmutableArray<WPFColorSchemeGroup> ColorSchemes
      {
         get => (ImmutableArray<WPFColorSchemeGroup>)GetValue(ColorSchemesProperty);
         set => SetValue(ColorSchemesProperty, value);
      }

      public object SelectedKey
      {
         get => GetValue(SelectedKeyProperty);
         set => SetValue(SelectedKeyProperty, value);
      }

      public WPFColorScheme SelectedScheme
      {
         get => (WPFColorScheme)GetValue(SelectedSchemeProperty);
         set => SetValue(SelectedSchemeProperty, value);
      }

      public bool UseDropDownStyle
      {
         get => (bool)GetValue(UseDropDownStyleProperty);
         set => SetValue(UseDropDownStyleProperty, value);
      }

      private void Initialize ()
      {
         // Runs on each ColorSchemes change. SelectedScheme becomes the scheme whose Key equals
         // the current SelectedKey, and the last match wins if keys repeat. With no match,
         // SelectedScheme keeps its old value. Every scheme in every group gets a Selected
         // subscription.
         foreach (var group in ColorSchemes)
         {
            foreach (var scheme in group.ColorSchemes)
            {
               if (scheme.Key.Equals(SelectedKey))
               {
                  SelectedScheme = scheme;
               }
               _listener.SubscribeWeak(scheme.Selected, OnSchemeSelected);
            }
         }
      }

      private void OnChangeColorButtonClicked(object sender, RoutedEventArgs e)
      {
         // This toggles, so a second click closes the popup.
         _popup.IsOpen = !_popup.IsOpen;
      }

      private static void OnColorSchemesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var colorSchemePicker = (ColorSchemePicker) d;
         colorSchemePicker.Initialize();
      }

      private void OnSchemeSelected (WPFColorScheme sender, EventArgs args)
      {
         // Setting SelectedKey runs OnSelectedKeyChanged, which also closes the popup. The
         // explicit close covers picking the already selected key, where no change callback fires.
         SelectedKey = sender.Key;
         _popup.IsOpen = false;
      }

      private static void OnSelectedKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var colorSchemePicker = (ColorSchemePicker) d;
         var value = e.NewValue;
         foreach (var group in colorSchemePicker.ColorSchemes)
         {
            foreach (var scheme in group.ColorSchemes)
            {
               // The comparison uses the scheme's Key.Equals, so a null value matches nothing and
               // leaves SelectedScheme as it was. For example, with keys "A" and "B" in one group
               // and "B" in another, the value "B" selects the second group's scheme because later
               // matches overwrite earlier ones.
               if (scheme.Key.Equals(value))
               {
                  colorSchemePicker.SelectedScheme = scheme;
               }
            }
         }
         // SelectedKey may be set before the template is applied, for example by a binding, and
         // _popup is still null then.
         if (colorSchemePicker._popup != null)
         {
            colorSchemePicker._popup.IsOpen = false;
         }
      }

      public override void OnApplyTemplate()
      {
         base.OnApplyTemplate();
         _popup = GetTemplateChild(c_partPopupName) as Popup;

         var button = GetTemplateChild(c_partChangeColorName) as Button;
         // The button's Click is subscribed weakly through _listener.
         _listener.SubscribeWeak(new NativeRoutedEvent(e => button.Click += e, e => button.Click -= e), OnChangeColorButtonClicked);
      }
   }
}

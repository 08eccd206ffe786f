/*
 * Models selectable color schemes for ColorSchemePicker. Each WPFColorScheme has a key, a name, a
 * context menu and a command that raises its Selected event with itself as sender.
 * WPFColorSchemeGroup bundles a name with an immutable array of schemes and compares by value.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;
using Dratanor.Events;
using Dratanor.Library.Commands;

namespace Dratanor.UI.WpfControls
{
   public abstract class WPFColorScheme
   {
      EventSource<WPFColorScheme, EventArgs> _selected;

      public WPFColorScheme(object key, string name, 
         ExtendedContextMenuItem contextMenuItem)
      {
         Key = key ?? throw new ArgumentNullException(nameof(key));
         Name = name ?? throw new ArgumentNullException(nameof(name));

         ContextMenu = new ExtendedContextMenu();
         // A null item leaves the context menu empty rather than throwing.
         if (contextMenuItem != null)
         {
            ContextMenu.Items.Add(contextMenuItem);
         }

         // The command parameter is ignored. Executing the command raises Selected for this
         // scheme, which ColorSchemePicker turns into a new SelectedKey.
         SelectSchemeCommand = new RelayCommand<Object>(OnSelectSchemeCommand);
      }

      public ExtendedContextMenu ContextMenu { get; }
      public object Key { get; }

      public string Name { get; }

      public ICommand SelectSchemeCommand { get; }

      public IEvent<WPFColorScheme, EventArgs> Selected => _selected.Get();

      private void OnSelectSchemeCommand(object key)
      {
         _selected.Raise(this, EventArgs.Empty);
      }
   }

   public sealed class WPFColorSchemeGroup : IEquatable<WPFColorSchemeGroup>
   {
      public WPFColorSchemeGroup(string name, 
         ImmutableArray<WPFColorScheme> colorSchemes)
      {
         Name = name ?? throw new ArgumentNullException(nameof(name));

         ColorSchemes = colorSchemes;
      }

      public ImmutableArray<WPFColorScheme> ColorSchemes { get; }

      public string Name { get; }

      //-------------------------------------------------------------------------
      // EQUALS
      //-------------------------------------------------------------------------

      public bool Equals(WPFColorSchemeGroup other)
      {
         if (other == null)
         {
            return false;
         }

         if (ReferenceEquals(this, other))
         {
            return true;
         }

         // Two groups are equal when their names match and both arrays hold equal schemes in the
         // same order, compared with each scheme's own Equals.
         return Name == other.Name &&
                ColorSchemes.SequenceEqual(other.ColorSchemes);
      }


      public override bool Equals(object other)
      {
         if (other == null)
         {
            return false;
         }

         if (ReferenceEquals(this, other))
         {
            return true;
         }

         // An exact type check; because the class is sealed, it only excludes objects that are not
         // groups before the cast.
         if ((GetType() != other.GetType()))
         {
            return false;
         }

         return Equals(other as WPFColorSchemeGroup);
      }

      public override int GetHashCode()
      {
         // Combines the name with the hash code of the ImmutableArray value.
         return HashCode.Combine(Name, ColorSchemes);
      }
   }
}

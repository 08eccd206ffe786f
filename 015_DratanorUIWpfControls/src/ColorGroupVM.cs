/*
 * Presents one IColorGroup to the UI: its name as DisplayName, its colors in a WPF observable
 * collection built from the group's Colors, and Visible, which is true when that collection holds
 * at least one color. A weak subscription to the collection's change notifications raises
 * PropertyChanged for Visible on every change, so bindings to Visible refresh as colors are added
 * or removed.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Dratanor.UI.Collections;
using Dratanor.Events;
using Dratanor.Events.Natives;

namespace Dratanor.UI.WpfControls
{
   public class ColorGroupVM : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      private readonly WpfObservableCollection<IColorPack> _colors;
      private readonly IColorGroup _source;

      private EventListener _listener;

      public ColorGroupVM (IColorGroup source)
      {
         _source = source ?? throw new ArgumentNullException(nameof(source));
         _colors = new WpfObservableCollection<IColorPack>(_source.Colors);

         _listener.SubscribeWeak
         (
            new NativeCollectionChangedEvent<INotifyCollectionChanged>(_colors),
            OnColorsChanged);
      }

      public WpfObservableCollection<IColorPack> Colors => _colors;

      public string DisplayName => _source.Name;

      public bool Visible => _colors.Any();

      //------------------------------------------------------------------------
      // PRIVATE METHODS
      //------------------------------------------------------------------------

      private void OnColorsChanged (INotifyCollectionChanged sender, NotifyCollectionChangedEventArgs args)
      {
         // This runs on every collection change, even one that leaves the collection non-empty, so
         // bindings re-read Visible and may get the same value.
         OnPropertyChanged(nameof(Visible));
      }

      private void OnPropertyChanged ([CallerMemberName] string propertyName = null)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }
   }
}

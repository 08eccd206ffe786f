using System;
using Dratanor.Events;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;

namespace Dratanor.Library.Serializable.Meta {
    /// <summary>
    ///     Represents an icon, that has a default value, an optional value, a user-settable value, and a combined value.
    /// </summary>
    public sealed class Icon : IPropertyObservable {
        /// <summary>
        ///     The default value of the icon.
        /// </summary>
        private readonly AbstractIcons _default;
        /// <summary>
        ///     An instance of <see cref="PropertyObservableService" />.
        /// </summary>
        private PropertyObservableService _pos;

        /// <summary>
        ///     An instance of <see cref="EventSource{T1,T2}" />. This represents an event source for the event
        ///     <see cref="PropertyChanged" />.
        /// </summary>
        private EventSource<object, PropertyObservableEventArgs> _propertyChanged;

        /// <summary>
        ///     The value which describes the user-customized icon.
        /// </summary>
        private AbstractIcons _customIcon;
        /// <summary>
        ///     The value which describes an optional, dynamically changed icon.
        /// </summary>
        private AbstractIcons _dynamicIcon = default(AbstractIcons);

        /// <summary>
        ///     Initializes a new instance of <see cref="Icon" />.
        /// </summary>
        /// <param name="default">The default value of the icon.</param>
        public Icon(AbstractIcons @default) {
            // No check is made on the default. If it equals default(AbstractIcons), Value returns
            // exactly that whenever no other layer is set.
            _default = @default;
            _pos = InitializePos();
        }

        /// <summary>
        ///     Gets or sets the custom value of the icon.
        /// </summary>
        /// <remarks>This value takes precedence over <see cref="Dynamic" /> and <see cref="Default" />.</remarks>
        /// <value>
        ///     This constrains to the base class <see cref="IMetaData.Icon" />.
        /// </value>
        public AbstractIcons Custom {
            get => _customIcon;
            // A change also reports Value through the binding set up in InitializePos.
            set => _pos.SetBackingField(ref _customIcon, value, nameof(Custom));
        }

        /// <summary>
        ///     Gets the default value of the icon. The value of this property is implicitly set by the constructor
        ///     <see cref="Icon.Icon(AbstractIcons)" />
        /// </summary>
        /// <remarks>
        ///     The property representing the default value has no mutator. It is read-only object state.
        ///     Note that this value will never be updated. Handlers of the event <see cref="PropertyChanged" />
        ///     should not subscribe in property <see cref="Default" />.
        /// </remarks>
        /// <value>This constrains to the base class <see cref="IMetaData.Icon" />.</value>
        /// <seealso cref="PropertyChanged" />
        public AbstractIcons Default => _default;

        /// <summary>
        ///     Gets or sets a dynamically calculated value for the icon.
        /// </summary>
        /// <remarks>
        ///     This value takes precedence over <see cref="Default" /> but not over <see cref="Custom" />.
        /// </remarks>
        /// <value>
        ///     This constrains to the base class <see cref="IMetaData.Icon" />.
        /// </value>
        public AbstractIcons Dynamic {
            get => _dynamicIcon;
            // Setting this back to default(AbstractIcons) clears it, and Value falls through to
            // Default.
            set => _pos.SetBackingField(ref _dynamicIcon, value, nameof(Dynamic));
        }

        /// <summary>
        ///     Gets a value representing the current icon value. The calculation of this property depends on whether there has
        ///     been set a value for <see cref="Custom" />, then this is the actual icon value returned, otherwise it depends on
        ///     whether there has
        ///     been set a value for <see cref="Dynamic" />, which then is the actual value returned, otherwise <see cref="Default" />
        ///     is the value returned.
        /// </summary>
        /// <value>This constrains to the base class <see cref="IMetaData.Icon" />.</value>
        /// <seealso cref="Custom" />
        /// <seealso cref="Dynamic" />
        /// <seealso cref="Default" />
        public AbstractIcons Value {
            get {
                // default(AbstractIcons) is the "unset" marker. A custom icon equal to that value
                // therefore can never win and falls through to Dynamic or Default.
                if (_customIcon != default(AbstractIcons))
                    return _customIcon;
                if (_dynamicIcon != default(AbstractIcons))
                    return _dynamicIcon;
                // Default is returned without any check, even when it equals
                // default(AbstractIcons).
                return _default;
            }
        }

        // Represents the event 'PropertyChanged'. As an event source it provides an event invocator and an event
        // accessor. The accessor can be accessed using the 'PropertyChanged' member.
        /// <summary>
        ///     Gets the event <see cref="IPropertyObservable.PropertyChanged" />.
        /// </summary>
        /// <value>This constrains to the base class <see cref="IPropertyObservable.PropertyChanged" />.</value>
        public IEvent<object, PropertyObservableEventArgs> PropertyChanged => _propertyChanged.Get();

        /// <summary>
        ///     Initializes a new instance of <see cref="PropertyObservableService" />.
        /// </summary>
        /// <returns>The new instance.</returns>
        private PropertyObservableService InitializePos() {
            var pos = new PropertyObservableService(this, _propertyChanged.GetSource());
            // Only the two mutable layers are bound. Default is fixed at construction and never
            // raises a change.
            pos.AddBinding(nameof(Custom), nameof(Value));
            pos.AddBinding(nameof(Dynamic), nameof(Value));
            return pos;
        }
    }
}

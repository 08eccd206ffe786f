using System;
using Dratanor.Events;
using Dratanor.Library.MVVM;

namespace Dratanor.Library.Serializable.Meta {
    /// <summary>
    ///     Represents a name which has a default <see cref="Value" /> but can have different postfixes,
    ///     a dynamic value and a custom value.
    /// </summary>
    public sealed class Name : IPropertyObservable {
        /// <summary>
        ///     The defaults of the name. This is an immutable value which is fixed at object instantiation time.
        /// </summary>
        private readonly string _default;
        /// <summary>
        ///     An instance of <see cref="PropertyObservableService" />.
        /// </summary>
        private readonly PropertyObservableService _pos;

        /// <summary>
        ///     An instance of <see cref="EventSource{T1,T2}" />. This represents an event source for the event
        ///     <see cref="PropertyChanged" />.
        /// </summary>
        private EventSource<object, PropertyObservableEventArgs> _propertyChanged;

        /// <summary>
        ///     A custom value.
        /// </summary>
        private string _custom = string.Empty;
        /// <summary>
        ///     A dynamic value.
        /// </summary>
        private string _dynamic = string.Empty;
        /// <summary>
        ///     The current postfix value. This is a counter which starts at -1 wich indicates that no postfix is set.
        ///     This corresponds to the fact that the <see cref="Value" /> is equal to the <see cref="Default" /> without
        ///     further changes.
        /// </summary>
        private int _postfix = -1;

        /// <summary>
        ///     Initializes a new instance of <see cref="Name" />.
        /// </summary>
        /// <param name="default">The default value of the name.</param>
        /// <exception cref="ArgumentNullException">The value of <paramref name="default" /> was null.</exception>
        public Name(string @default) {
            // Value falls back to Default, so a null default is rejected here rather than
            // surfacing later as a null Value.
            if (@default == null)
                throw new ArgumentNullException(nameof(@default));
            _default = @default;
            _pos = InitializePos();
        }

        /// <summary>
        ///     Gets or sets the custom name.
        /// </summary>
        /// <value>
        ///     This constrains to the base class <see cref="IMetaData.Name" />.
        /// </value>
        public string Custom {
            get => _custom;
            // Through the binding set up in InitializePos, a change here also reports Value as
            // changed.
            set => _pos.SetBackingField(ref _custom, value, nameof(Custom));
        }

        /// <summary>
        ///     Gets the default value of <see cref="Name" />. See the constructor <see cref="Name.Name(string)" />.
        /// </summary>
        /// <value>This constrains to the base class <see cref="IMetaData.Name" />.</value>
        public string Default => _default;

        /// <summary>
        ///     Gets or sets a dynamic value, represented by a string. The dynamic value can be calculated on runtime and
        ///     takes precedence over the default value, but not over the custom value.
        /// </summary>
        /// <value>This constrains to the base class <see cref="IMetaData.Name" />.</value>
        public string Dynamic {
            get => _dynamic;
            set => _pos.SetBackingField(ref _dynamic, value, nameof(Dynamic));
        }

        /// <summary>
        ///     Checks whether the <see cref="Name" />  has a postfix different than -1 and checks whether that postfix has a
        ///     different value than 0.
        ///     The idea behind this is the following: A -1 postfix indicates that there is no postfix attached to the
        ///     <see cref="Name" />.
        ///     If the postfix is -1, there is no need to check whether there is a zeroed postfix, so we're done.
        ///     If the value of the postfix is not -1, we need to take a look at the zero. If the postfix is 0, textual
        ///     representations of the name contain no postfix, e.g. "Name Name 0" is "Name Name".
        /// </summary>
        /// <returns>
        ///     Returns true, if the postfix is:
        ///     - not -1
        ///     - not 0
        ///     otherwise false.
        /// </returns>
        public bool HasPostfix {
            // True only for 1 and above, so -1 (unset) and 0 give false. Note that
            // GetCalculatedDefault adds no suffix for 1 either.
            get { return _postfix > 0; }
        }

        /// <summary>
        ///     Gets or sets the postfix of the name. The postfix is changed automatically by the management process.
        /// </summary>
        public int Postfix {
            get => _postfix;
            // Any int is accepted with no range check. A change also reports Value through the
            // binding.
            set => _pos.SetBackingField(ref _postfix, value, nameof(Postfix));
        }

        /// <summary>
        ///     Gets a <see cref="string" /> which represents the name. The value depends on wheter
        ///     <see cref="Custom" /> has been set and therefore represents the actual <see cref="Value" />, or not.
        /// </summary>
        /// <value>This constrains to the base class <see cref="IMetaData.Name" />.</value>
        /// <seealso cref="Custom" />
        /// <seealso cref="Dynamic" />
        /// <seealso cref="Default" />
        /// <seealso cref="Postfix" />
        public string Value {
            // Precedence is Custom, then Dynamic, then Default with its suffix. Null and empty
            // count as unset at every layer, so setting Custom back to "" makes Value fall through
            // to Dynamic again.
            get {
                // if the custom name has been set (is not empty), we return it no matter what
                if (!string.IsNullOrEmpty(_custom))
                    return _custom;
                return GetCalculatedDynamic();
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
        /// For Default "Folder": a postfix of -1, 0 or 1 gives "Folder", and a postfix of 3 gives
        /// "Folder 3".
        /// </summary>
        private string GetCalculatedDefault() {
            // if the postfix is not set (is -1) or is set to 1, we just return the default name
            if (_postfix <= 1) return _default;
            // Join formats the int with ToString, so the suffix comes out in the current culture's
            // integer format, joined by a single space.
            return string.Join(" ", _default, _postfix);
        }

        private string GetCalculatedDynamic() {
            // if the dynamic value has been set (is not empty), we return it; otherwise the value of Default
            if (!string.IsNullOrEmpty(_dynamic)) return _dynamic;
            return GetCalculatedDefault();
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="PropertyObservableService" />.
        /// </summary>
        /// <returns>The new instance.</returns>
        private PropertyObservableService InitializePos() {
            var pos = new PropertyObservableService(this, _propertyChanged.GetSource());
            // Value has no setter of its own, so each input that feeds it is bound here so that
            // subscribers see Value change. Default needs no binding because it never changes.
            pos.AddBinding(nameof(Custom), nameof(Value));
            pos.AddBinding(nameof(Dynamic), nameof(Value));
            pos.AddBinding(nameof(Postfix), nameof(Value));
            return pos;
        }

        /// <summary>
        ///     Resets the postfix.
        /// </summary>
        public void ClearPostfix() {
            // Goes through SetBackingField, so a change is reported for Postfix and, through the
            // binding, for Value.
            _pos.SetBackingField(ref _postfix, -1, nameof(Postfix));
        }
    }
}

/*
 * Pairs a reflected property with its EditableAttribute, so callers can show a label, order
 * entries by SortIndex, and read the property's current value from a given object.
 */
using System;
using System.Reflection;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Dynamic.Activation
{
    public sealed class EditableProperty
    {
        #region Constructors
        public EditableProperty(PropertyInfo propertyInfo, EditableAttribute metaData)
        {
            if (propertyInfo == null)
            {
                throw new ArgumentException(nameof(propertyInfo));
            }
            if (metaData == null)
            {
                throw new ArgumentException(nameof(metaData));
            }
            _propertyInfo = propertyInfo;
            _metaData = metaData;
        }
        #endregion

        #region Private Fields
        private readonly EditableAttribute _metaData;
        private readonly PropertyInfo _propertyInfo;
        #endregion

        #region Private Methods
        #endregion

        #region Protected Properties
        #endregion

        #region Protected Methods
        #endregion

        #region Public Properties
        public string Name
        {
            get
            {
                // Falls back to the member name when the attribute gives no display name. Example:
                // [Editable(1)] on Speed yields Speed, while [Editable(1, "Top speed")] yields Top
                // speed.
                if (_metaData.DisplayName != null)
                {
                    return _metaData.DisplayName;
                }
                return _propertyInfo.Name;
            }
        }
        public int SortIndex => _metaData.SortIndex;
        #endregion

        #region Public Methods
        /// <summary>
        /// Reads through reflection; source must be an instance of the declaring type, or
        /// PropertyInfo.GetValue throws, and an exception from the getter arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        public object GetValue(object source)
        {
            return _propertyInfo.GetValue(source);
        }
        #endregion

        #region Events/Delegates
        #endregion

        #region Operators
        #endregion

        #region Interface Implementations
        #endregion

        #region Serializer
        #endregion
    }
}

/*
 * Base for the named attribute classes. It pairs a fixed attribute name with an IPropertyValue,
 * and at read time it takes both the output name and the text from that value.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    using System;

    public class PropertyValueRibbonAttribute : RibbonAttribute
    {
        private readonly string _name;

        private readonly IPropertyValue _value;

        public PropertyValueRibbonAttribute(IPropertyValue value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            _value = value;
            _name = name;
        }

        /// <summary>
        /// Name is recomputed on each read through the value, so a value type may turn "image" into
        /// a different name; Property and StringPropertyValue return it unchanged.
        /// </summary>
        public override string Name => this._value.GetNameVariant(this._name);

        public override string Value => this._value.Value;
    }
}

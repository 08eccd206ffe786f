/*
 * A WPF control that keeps a fractional Value between 0 and 1 and a percent-formatted Text in step
 * with each other. Each dependency property's change callback passes the change to an instance
 * handler, which converts the new value and writes it into the other property. Two suspend flags
 * stop the echo: while one handler writes the other property, the handler for that property
 * returns early, so one edit does not bounce back and forth.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dratanor.Library.Optimization;

namespace Dratanor.Oak.UI.Controls
{
    public class PercentageTextBox : Control
    {
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty ValueProperty;

        static PercentageTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PercentageTextBox), new FrameworkPropertyMetadata(typeof(PercentageTextBox)));
            // Value defaults to 0, and the coerce callback clamps every assignment before it is
            // stored, so 1.7 is stored as 1 and -0.2 as 0.
            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(PercentageTextBox), new UIPropertyMetadata(0.0, OnValueChanged, OnCoerceValueCallback));
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(PercentageTextBox), new UIPropertyMetadata("0", OnTextChanged));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static object OnCoerceValueCallback(DependencyObject d, object baseValue)
        {
            return Math.Max(0.0, Math.Min(1.0, (double)baseValue));
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as PercentageTextBox;
            if (control == null) return;

            control.OnTextChanged((string)e.OldValue, (string)e.NewValue);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as PercentageTextBox;
            if (control == null) return;

            control.OnValueChanged((double)e.OldValue, (double)e.NewValue);
        }

        /// <summary>
        /// Each flag is suspended by the handler that is writing the other property, so the handler
        /// the flag guards skips its write-back.
        /// </summary>
        private readonly SuspendService _textPipesToValue = new SuspendService();
        private readonly SuspendService _valuePipesToText = new SuspendService();

        protected virtual void OnTextChanged(string oldValue, string newValue)
        {
            if (_textPipesToValue.IsSuspended) { return; }

            using (_valuePipesToText.Suspend())
            {
                double value;
                // If the text cannot be parsed, the current Value is kept and used to rebuild the
                // text, so input like "abc" with Value 0.25 becomes "25%".
                if (TryTransformToValue(newValue, out value))
                {
                    Value = value;
                }
                else
                {
                    value = Value;
                }

                var recreatedText = TransformToText(value);
                // Text is rewritten only when it differs from the rebuilt form, so "150" parses to
                // 1.5, is clamped to 1 and is shown as "100%".
                if (recreatedText != newValue)
                {
                    using (_textPipesToValue.Suspend())
                    {
                        Text = recreatedText;
                    }
                }
            }
        }

        protected virtual void OnValueChanged(double oldValue, double newValue)
        {
            if (_valuePipesToText.IsSuspended) { return; }

            using (_textPipesToValue.Suspend())
            {
                Text = TransformToText(newValue);
            }
        }

        protected virtual string TransformToText(double input)
        {
            // The 0% custom format multiplies by 100 and rounds to a whole number using the
            // current culture, so 0.256 is shown as "26%".
            return string.Format("{0:0%}", input);
        }

        protected virtual bool TryTransformToValue(string input, out double output)
        {
            double parsedInput;
            // Every percent sign is removed and the rest is parsed with the current culture, so
            // "45%" and "45" both give 0.45.
            if (double.TryParse(input.Replace("%", string.Empty), out parsedInput) == false)
            {
                output = 0;
                return false;
            }

            var value = parsedInput / 100;

            output = Math.Max(0.0, Math.Min(1.0, value));
            return true;
        }
    }
}

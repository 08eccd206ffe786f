/*
 * A WPF control that keeps a string Text and a byte Value dependency property in step with each
 * other. Editing Text parses it, clamps it to 0–255, stores it in Value, and rewrites Text in
 * canonical form. Setting Value rewrites Text. Two SuspendService flags make each change handler
 * return early while the other handler is writing, so updates do not bounce back and forth.
 */
using Dratanor.Library.Optimization;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Controls
{
	public class ByteTextBox : Control
	{
		static ByteTextBox()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ByteTextBox), new FrameworkPropertyMetadata(typeof(ByteTextBox)));

			ValueProperty = DependencyProperty.Register(nameof(Value), typeof(byte), typeof(ByteTextBox), new UIPropertyMetadata(default(byte), OnValueChanged));
			// The default text "0" matches the default Value of 0, so both properties start in
			// agreement.
			TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(ByteTextBox), new UIPropertyMetadata("0", OnTextChanged));
		}

		public string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public byte Value
		{
			get => (byte)GetValue(ValueProperty);
			set => SetValue(ValueProperty, value);
		}

		private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is ByteTextBox instance))
			{
				return;
			}

			instance.OnTextChanged((string)e.OldValue, (string)e.NewValue);
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is ByteTextBox instance))
			{
				return;
			}

			instance.OnValueChanged((byte)e.OldValue, (byte)e.NewValue);
		}

		protected virtual void OnTextChanged(string oldValue, string newValue)
		{
			if (_textPipesToValue.IsSuspended)
			{
				return;
			}

			using (_valuePipesToText.Suspend())
			{
				if (TryTransformToValue(newValue, out byte value))
				{
					Value = value;
				}
				else
				{
					value = Value;
				}

				var processed = TransformToText(value);

				// Input is normalised here: "300" clamps to 255 and becomes "255", and "007"
				// becomes "7".
				if (processed != newValue)
				{
					// Suspending the text-to-value path stops this rewrite from re-entering
					// OnTextChanged.
					using (_textPipesToValue.Suspend())
					{
						Text = processed;
					}
				}
			}

		}

		protected virtual void OnValueChanged(byte oldValue, byte newValue)
		{
			if (_valuePipesToText.IsSuspended)
			{
				return;
			}

			using (_textPipesToValue.Suspend())
			{
				Text = TransformToText(newValue);
			}
		}

		protected virtual string TransformToText(byte input) => input.ToString();

		protected virtual bool TryTransformToValue(string input, out byte output)
		{
			if (!int.TryParse(input, out var result))
			{
				output = 0;
				return false;
			}

			// Parsing accepts any int and clamps it rather than rejecting it: "-5" gives 0, and
			// "999" gives 255.
			output = (byte)Math.Max(0, Math.Min(255, result));
			return true;
		}

		public static readonly DependencyProperty TextProperty;
		public static readonly DependencyProperty ValueProperty;

		private readonly SuspendService _textPipesToValue = new SuspendService();
		private readonly SuspendService _valuePipesToText = new SuspendService();
	}

}

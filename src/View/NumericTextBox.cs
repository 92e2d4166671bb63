/*
 * Implements a numeric up-down control: a templated text box whose Value dependency property can
 * be changed by typing, by the Up and Down keys, or by holding template buttons that repeat on a
 * timer. Typed characters are filtered one keystroke at a time, and the text is parsed into Value
 * on Enter or when focus is lost. Each change of Value is coerced (clamped at zero when unsigned,
 * rounded to DecimalPlaces) and then written back into the text box. Coercion also picks the
 * increment: when the value is small relative to SourceStep, the increment becomes a tenth of
 * SourceStep, so Step is shared state that each coercion rewrites. Until OnApplyTemplate has run,
 * text and button-visibility updates are skipped.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Cascade.View
{
    public partial class NumericTextBox : Control
    {
        private Grid textBoxContainer;
        private Grid upDownButtons;
        private TextBox valueInput;
        private Button increaseButton;
        private Button decreaseButton;
        /// <summary>
        /// Drives press-and-hold repetition; its Tick handler is attached once in the constructor,
        /// and the buttons' mouse handlers start and stop it.
        /// </summary>
        private DispatcherTimer repeatTimer;
        /// <summary>
        /// Set by each button press; the first tick clears it and cuts the interval from the
        /// initial 500 ms delay to 20 ms.
        /// </summary>
        private bool isFirstRepeat;
        /// <summary>
        /// Direction used by the repeat ticks, fixed at the moment of each button press.
        /// </summary>
        private bool isIncreasing;
        public static readonly DependencyProperty DecimalPlacesProperty;
        /// <summary>
        /// Effective increment returned by Step; zero means unset, and then Step reads SourceStep.
        /// CoerceValue overwrites it on every coercion of Value.
        /// </summary>
        private double sourceStep;
        public static readonly DependencyProperty StepProperty;
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty SignedProperty;
        public static readonly DependencyProperty IsReadOnlyProperty;
        public static readonly DependencyProperty AreUpDownButtonsVisibleProperty;

        static NumericTextBox()
        {
            // Every assignment to Value passes through CoerceValue, and OnValueChanged then
            // refreshes the displayed text.
            ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(NumericTextBox), new PropertyMetadata(0.0, OnValueChanged, CoerceValue));
            SignedProperty = DependencyProperty.Register("Signed", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(false));
            IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(false));
            DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericTextBox), new PropertyMetadata(1, OnDecimalPlacesChanged, CoerceDecimalPlaces));
            AreUpDownButtonsVisibleProperty = DependencyProperty.Register("AreUpDownButtonsVisible", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(true, OnAreUpDownButtonsVisibleChanged));
            // Backs SourceStep, the configured increment; Step is a plain property derived from
            // it.
            StepProperty = DependencyProperty.Register("Step", typeof(double), typeof(NumericTextBox), new PropertyMetadata(1.0));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericTextBox), new FrameworkPropertyMetadata(typeof(NumericTextBox)));
        }

        public NumericTextBox()
        {
            repeatTimer = new DispatcherTimer();
            repeatTimer.Tick += IncreaseOrDecreaseDoContinouosChanges;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The text box and both buttons must exist in the template with these types, because a
            // missing one leaves a null field and the handler hookups below would then throw.
            valueInput = (TextBox)GetTemplateChild("PART_ValueInput");
            decreaseButton = (Button)GetTemplateChild("PART_DecreaseButton");
            increaseButton = (Button)GetTemplateChild("PART_IncreaseButton");
            upDownButtons = (Grid)GetTemplateChild("PART_UpDownButtons");
            textBoxContainer = (Grid)GetTemplateChild("PART_TextBoxContainer");
            valueInput.PreviewKeyDown += ReceivePreviewKeyDown;
            valueInput.LostFocus += ReceiveLostFocus;
            valueInput.PreviewTextInput += ReceivePreviewTextInput;
            increaseButton.PreviewMouseLeftButtonDown += SwitchIndicationWhenIncreasingInputReadOnly;
            increaseButton.PreviewMouseLeftButtonUp += StopContinuousChangesWhenIncreasing;
            decreaseButton.PreviewMouseLeftButtonDown += SwitchIndicationWhenDecreasingInputReadOnly;
            decreaseButton.PreviewMouseLeftButtonUp += StopContinuousChangesWhenDecreasing;
            // Shows the current Value now that the text box exists; earlier OnValueChanged calls
            // skipped this step because valueInput was still null.
            ResetTextBoxContent();
            ApplyUpDownButtonsVisibility();
        }

        private void ReceiveLostFocus(object a, RoutedEventArgs b)
        {
            ValidateText();
        }

        private void IncreaseOrDecreaseDoContinouosChanges(object sender, EventArgs e)
        {
            // Each tick applies one step in the chosen direction; since assigning Value runs
            // coercion, Step can change between ticks once the value crosses ten times SourceStep.
            if (isIncreasing)
            {
                Value = this.Value + Step;
            }
            else
            {
                Value = this.Value - Step;
            }
            // Only the first tick changes the interval; all later ticks keep 20 ms.
            if (!isFirstRepeat) return;
            isFirstRepeat = false;

            repeatTimer.Interval = TimeSpan.FromMilliseconds(20.0);
        }

        private void ValidateText()
        {
            double value;
            string text = valueInput.Text;
            // Tries the current culture, then the UI culture, then the invariant culture, and the
            // first success wins; under a culture with a comma decimal separator, "1.5" can fail
            // the first two and still parse as 1.5 under the invariant culture.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                Value = Math.Round(value, DecimalPlaces);
                return;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentUICulture, out value))
            {
                Value = Math.Round(value, DecimalPlaces);
                return;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                Value = Math.Round(value, DecimalPlaces);
                return;
            }
            // Unparsable text, including empty text, is discarded and replaced by the current
            // Value.
            ResetTextBoxContent();
        }

        private void ResetTextBoxContent()
        {
            if (valueInput == null) return;
            // Formats with the invariant culture and a fixed number of decimals, so 2.5 with
            // DecimalPlaces 2 shows as "2.50", with a dot whatever the parse cultures are.
            valueInput.Text = Value.ToString("F" + DecimalPlaces, CultureInfo.InvariantCulture);
        }

        private void StopContinuousChangesWhenIncreasing(object a, MouseButtonEventArgs b)
        {
            repeatTimer.Stop();
        }

        private void SwitchIndicationWhenIncreasingInputReadOnly(object a, MouseButtonEventArgs b)
        {
            // A read-only control ignores the press, so neither the immediate step nor the timer
            // happens.
            if (IsReadOnly) return;
            SetIncreaseReadOnly(true);
        }

        /// <summary>
        /// true steps up and false steps down. One step is applied at once, and the timer is then
        /// armed with a 500 ms delay before repetition begins; the matching mouse-up handler stops
        /// it.
        /// </summary>
        private void SetIncreaseReadOnly(bool a)
        {
            if (a)
            {
                Value = this.Value + Step;
            }
            else
            {
                Value = this.Value - Step;
            }
            isIncreasing = a;
            repeatTimer.Interval = TimeSpan.FromMilliseconds(500.0);
            isFirstRepeat = true;
            repeatTimer.Start();
        }

        private void StopContinuousChangesWhenDecreasing(object a, MouseButtonEventArgs b)
        {
            repeatTimer.Stop();
        }

        private void SwitchIndicationWhenDecreasingInputReadOnly(object a, MouseButtonEventArgs b)
        {
            if (IsReadOnly) return;
            SetIncreaseReadOnly(false);
        }

        /// <summary>
        /// Read-only mode rejects all typed text. Otherwise, characters are checked one at a time,
        /// and whether they form a valid number is decided later by ValidateText.
        /// </summary>
        private void ReceivePreviewTextInput(object a, TextCompositionEventArgs b)
        {
            // Typed text that can be no part of a number (digits, sign, separator, exponent) is not taken.
            b.Handled = IsReadOnly || !b.Text.All(c => char.IsDigit(c) || "+-.,eE".IndexOf(c) >= 0);
        }

        private void ReceivePreviewKeyDown(object a, KeyEventArgs b)
        {
            // In read-only mode these keys stay unhandled and reach the text box as usual.
            if (IsReadOnly) return;
            if (b.Key == Key.Enter)
            {
                b.Handled = true;
                ValidateText();
            }
            else if (b.Key == Key.Up)
            {
                b.Handled = true;
                Value = Value + Step;
            }
            else if (b.Key == Key.Down)
            {
                b.Handled = true;
                Value = Value - Step;
            }
        }

        private void ApplyUpDownButtonsVisibility()
        {
            if (upDownButtons == null) return;
            // Hidden rather than Collapsed, so the buttons keep their layout space.
            upDownButtons.Visibility = AreUpDownButtonsVisible ? Visibility.Visible : Visibility.Hidden;
        }

        public int DecimalPlaces
        {
            get
            {
                return (int)GetValue(DecimalPlacesProperty);
            }
            set
            {
                SetValue(DecimalPlacesProperty, value);
            }
        }

        /// <summary>
        /// Negative counts become 0, so -2 yields whole-number rounding and "F0" formatting.
        /// </summary>
        private static object CoerceDecimalPlaces(DependencyObject a, object b)
        {
            int value = (int)b;
            if (value < 0) return 0;
            else return value;
        }

        private static void OnDecimalPlacesChanged(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
        }

        public double Step
        {
            get
            {
                // Falls back to SourceStep only while the cached step is zero, for example before
                // the first coercion of Value.
                if (sourceStep == 0.0)
                {
                    sourceStep = SourceStep;
                }
                return sourceStep;
            }
            set
            {
                sourceStep = value;
            }
        }

        public double SourceStep
        {
            get
            {
                return (double)GetValue(StepProperty);
            }
            set
            {
                SetValue(StepProperty, value);
            }
        }

        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public bool Signed
        {
            get
            {
                return (bool)GetValue(SignedProperty);
            }
            set
            {
                SetValue(SignedProperty, value);
            }
        }

        /// <summary>
        /// Clamps negative values to 0 when Signed is false, then derives Step from the magnitude
        /// of the new value, and finally rounds to DecimalPlaces. With SourceStep 1 and
        /// DecimalPlaces 1, a value of 5 is below 10, so Step becomes 0.1, while a value of 20
        /// keeps Step at 1. With DecimalPlaces 0, the tenth (0.1) is raised to the floor 1/10^0 =
        /// 1.
        /// </summary>
        private static object CoerceValue(DependencyObject a, object b)
        {
            NumericTextBox c = (NumericTextBox)a;
            double value = (double)b;
            if (!c.Signed && value < 0) value = 0.0;
            if (Math.Abs(value) < Math.Abs(c.SourceStep * 10.0))
            {
                c.Step = c.SourceStep / 10.0;
                double minStep = 1.0 / Math.Pow(10.0, c.DecimalPlaces);
                if (c.Step < minStep)
                {
                    c.Step = minStep;
                }
            }
            else
            {
                c.Step = c.SourceStep;
            }
            return Math.Round(value, c.DecimalPlaces);
        }

        private static void OnValueChanged(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            NumericTextBox c = (NumericTextBox)a;
            // Keeps the text in step with Value after every effective change, including changes
            // from the keys and the timer.
            c.ResetTextBoxContent();
        }

        public bool IsReadOnly
        {
            get
            {
                return (bool)GetValue(IsReadOnlyProperty);
            }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        public bool AreUpDownButtonsVisible
        {
            get
            {
                return (bool)GetValue(AreUpDownButtonsVisibleProperty);
            }
            set
            {
                SetValue(AreUpDownButtonsVisibleProperty, value);
            }
        }

        private static void OnAreUpDownButtonsVisibleChanged(DependencyObject a, DependencyPropertyChangedEventArgs b)
        {
            NumericTextBox c = (NumericTextBox)a;
            // Applies visibility at once; before a template is applied this does nothing, and
            // OnApplyTemplate applies it later.
            c.ApplyUpDownButtonsVisibility();
        }
    }
}

/*
 * A WPF custom control that draws a round dial with two rotating needles, tick marks with numeric
 * labels, a digital readout and a multiplier label. Dependency property callbacks drive the
 * redraws: Value and Value2 changes move the needles, Step and MaxValue changes rebuild the tick
 * marks, and Ratio changes refresh both the multiplier text and the tick labels. Template parts
 * are looked up in OnApplyTemplate, and the drawing methods return early while their parts are
 * null. Resizing rescales the fonts and redraws needles and ticks. A dispatcher timer tick can
 * step the first needle toward Value in fixed increments.
 */
namespace Cascade.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    public class Gauge : Control
    {
        private Path gaugeNeedlePath;
        private Path gaugeNeedlePath2;
        private Grid graduationsGrid;
        private System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// Value the first needle and the readout currently show. A property change sets it
        /// straight from Value; the timer tick moves it toward Value step by step.
        /// </summary>
        private double lastValue;
        private double lastValue2;
        /// <summary>
        /// Timer interval in milliseconds used by the tick. It is only lowered while the needle is
        /// far from Value, and it is reset when the needle gets close.
        /// </summary>
        private int iterationsToFirstFlash;
        private TextBlock digitalReadoutTextBlock;
        private TextBlock ratioTextBlock;


        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register(nameof(Unit), typeof(string), typeof(Gauge), new PropertyMetadata(null));
        /// <summary>
        /// Changing Step rebuilds the tick marks, because Step sets how many major divisions fit
        /// under MaxValue.
        /// </summary>
        public static readonly DependencyProperty StepProperty = DependencyProperty.Register(nameof(Step), typeof(double), typeof(Gauge), new PropertyMetadata(EmbeddedData.GetDouble(15), GaugeMaximumChanged));
        public static readonly DependencyProperty RatioProperty = DependencyProperty.Register(nameof(Ratio), typeof(double), typeof(Gauge), new PropertyMetadata(EmbeddedData.GetDouble(13), OnRatioChanged));
        public static readonly DependencyProperty DigitalReadoutDecimalPlacesProperty = DependencyProperty.Register(nameof(DigitalReadoutDecimalPlaces), typeof(int), typeof(Gauge), new PropertyMetadata(4));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(Gauge), new PropertyMetadata(default(double), ChartInvalidated));
        public static readonly DependencyProperty Value2Property = DependencyProperty.Register(nameof(Value2), typeof(double), typeof(Gauge), new PropertyMetadata(default(double), ChartInvalidated));
        /// <summary>
        /// The coerce callback runs before the change callback, so graduations are rebuilt from the
        /// coerced maximum.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(Gauge), new PropertyMetadata(EmbeddedData.GetDouble(25), new PropertyChangedCallback(GaugeMaximumChanged), new CoerceValueCallback(OnMaximumChanged)));
        public static readonly DependencyProperty DigitalReadoutFontSizeProperty = DependencyProperty.Register("DigitalReadoutFontSize", typeof(double), typeof(Gauge), new PropertyMetadata(EmbeddedData.GetDouble(3)));
        public static readonly DependencyProperty RegularFontSizeProperty = DependencyProperty.Register("RegularFontSize", typeof(double), typeof(Gauge), new PropertyMetadata(EmbeddedData.GetDouble(26)));

        /// <summary>
        /// Points the default style key at Gauge, so the control takes its template from the theme
        /// style declared for this type.
        /// </summary>
        static Gauge()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Gauge), new FrameworkPropertyMetadata(typeof(Gauge)));
        }

        /// <summary>
        /// Needles jump straight to the new values here. The timer tick is the path that moves
        /// lastValue gradually.
        /// </summary>
        private void UpdateValues()
        {
            lastValue = this.Value;
            lastValue2 = this.Value2;
            UpdateNeedles();
        }

        private void RenderGraduations()
        {
            // Before the template is applied there is no grid to fill, so calls from property
            // callbacks during initialization do nothing.
            if (this.graduationsGrid == null) return;

            // The grid is rebuilt from scratch on each call, so old ticks and labels don't pile up
            // across resizes or scale changes.
            this.graduationsGrid.Children.Clear();

            var size = this.RenderSize;

            // radius serves as the center coordinate and as the outer end of every tick, since
            // both derive from the width.
            var radius = size.Width / EmbeddedData.GetDouble(1);

            var majorRadius = radius * EmbeddedData.GetDouble(28);

            var minorRadius = radius * EmbeddedData.GetDouble(29);

            var labelRadius = radius * EmbeddedData.GetDouble(28) - EmbeddedData.GetDouble(30);

            // The division count is truncated toward zero. With MaxValue 100 and Step 30 there are
            // 3 divisions and the last label reads 90, while the ticks still span the full arc.
            var divisions = (int)(this.MaxValue / this.Step);

            var divisionAngle = EmbeddedData.GetDouble(31) / divisions;

            var subDivisionAngle = divisionAngle / EmbeddedData.GetDouble(11);

            // Labels are divided by Ratio. MaxValue 100, Step 10 and Ratio 2 give labels 0, 5, 10
            // up to 50, and the multiplier label shows x2.
            var labelStep = this.Step / this.Ratio;

            var angle = EmbeddedData.GetDouble(27);

            for (int n = 0; n < divisions; n++)
            {
                RenderGraduationLine(angle, radius, majorRadius, EmbeddedData.GetDouble(1));
                RenderTextBlock(angle, radius, labelRadius, (n * labelStep).ToString());

                var subAngle = angle + subDivisionAngle;

                // Minor ticks start one sub-step after the major tick and use a thinner stroke and
                // a different inner radius.
                for (int i = 0; i < EmbeddedData.GetInt(11); i++)
                {
                    RenderGraduationLine(subAngle, radius, minorRadius, EmbeddedData.GetDouble(17));
                    subAngle += subDivisionAngle;
                }

                angle += divisionAngle;
            }

            // The loop draws only the start of each division, so the closing major tick and its
            // label at the end of the arc are added here.
            RenderGraduationLine(angle, radius, majorRadius, EmbeddedData.GetDouble(1));
            RenderTextBlock(angle, radius, labelRadius, (divisions * labelStep).ToString());
        }

        private void RenderTextBlock(double angle, double center, double radius, string value)
        {
            var txt = new TextBlock();
            txt.Text = value;
            txt.FontSize = this.RegularFontSize;

            // Angles are in radians, measured from straight down. As the angle grows, the point
            // moves clockwise through the left side, matching the tick lines.
            var x = center - radius * Math.Sin(angle);
            var y = center + radius * Math.Cos(angle);

            txt.VerticalAlignment = VerticalAlignment.Top;
            txt.HorizontalAlignment = HorizontalAlignment.Left;
            // Measuring before layout fills DesiredSize. The margin uses it to shift the label
            // back from the computed point, so the label sits around the point instead of hanging
            // from its top-left corner.
            txt.Measure(new Size(EmbeddedData.GetDouble(32), EmbeddedData.GetDouble(32)));
            txt.Margin = new Thickness(x - txt.DesiredSize.Width / EmbeddedData.GetDouble(1), y - txt.DesiredSize.Height / EmbeddedData.GetDouble(1), 0, 0);

            this.graduationsGrid.Children.Add(txt);
        }

        private void RenderGraduationLine(double angle, double center, double radius, double thickness)
        {
            Line line = new Line();
            // The outer end lies at distance center from the middle and the inner end at radius,
            // so a smaller radius gives a longer tick.
            line.X1 = center - center * Math.Sin(angle);
            line.X2 = center - radius * Math.Sin(angle);
            line.Y1 = center + center * Math.Cos(angle);
            line.Y2 = center + radius * Math.Cos(angle);

            line.Stroke = Brushes.Black;
            line.StrokeThickness = thickness;

            // With layout rounding on, the thin slanted lines could snap to whole pixels and make
            // the ticks look uneven.
            line.UseLayoutRounding = false;

            this.graduationsGrid.Children.Add(line);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Value is truncated to an integer before the comparison, so its fractional part never
            // counts toward the distance.
            double difference = (int)this.Value - lastValue;
            int distance = (int)Math.Abs(difference);

            // Below this threshold the animation stops, and the needle position resets to zero.
            if (this.Value < EmbeddedData.GetDouble(5))
            {
                lastValue = 0;
                timer.Stop();
                return;
            }

            // When the needle is close enough, it snaps to Value and the interval returns to its
            // starting length.
            if (distance <= EmbeddedData.GetInt(20))
            {
                iterationsToFirstFlash = EmbeddedData.GetInt(14);
                lastValue = this.Value;
            }
            else
            {
                // Larger distances give shorter intervals. Integer division means the interval
                // changes only in whole multiples of the threshold distance.
                var interval = EmbeddedData.GetInt(21) / (distance / EmbeddedData.GetInt(20));

                // The smaller interval is kept, so the needle doesn't slow down again until it
                // snaps and the interval is reset.
                iterationsToFirstFlash = interval < iterationsToFirstFlash ? interval : iterationsToFirstFlash;

                timer.Interval = new TimeSpan(0, 0, 0, 0, iterationsToFirstFlash);

                // Each tick moves lastValue by a fixed step in the direction of the remaining
                // difference.
                if (difference > 0) lastValue += EmbeddedData.GetDouble(10); else lastValue -= EmbeddedData.GetDouble(10);
            }

            UpdateNeedles();
        }

        private void UpdateNeedles()
        {
            var maxValue = this.MaxValue;
            // Coercion already replaces small maxima with 1.0. This guard keeps the angle
            // divisions below from running with a non-positive divisor.
            if (maxValue <= 0) return;

            if (gaugeNeedlePath == null || gaugeNeedlePath2 == null || digitalReadoutTextBlock == null) return;

            TransformGroup needleTransform = new TransformGroup();
            // Transforms are built fresh on each call. The scale stretches the needle with the
            // control height and is applied before the rotation, so the non-uniform scale doesn't
            // skew the rotated shape.
            needleTransform.Children.Add(new ScaleTransform(EmbeddedData.GetDouble(17), this.RenderSize.Height / EmbeddedData.GetDouble(33)));

            TransformGroup needle2Transform = new TransformGroup();
            needle2Transform.Children.Add(new ScaleTransform(EmbeddedData.GetDouble(17), this.RenderSize.Height / EmbeddedData.GetDouble(33)));

            var value = lastValue;
            // Only the first needle is capped, so it stops at the end of the scale. The readout
            // text below still formats the uncapped lastValue.
            if (value > maxValue) value = maxValue;

            // The angle in degrees grows linearly from a start offset. Value 0 sits at the offset,
            // and value MaxValue sits at the offset plus the full sweep.
            var angle = EmbeddedData.GetDouble(34) + EmbeddedData.GetDouble(35) * value / this.MaxValue;
            var angle2 = EmbeddedData.GetDouble(34) + EmbeddedData.GetDouble(35) * lastValue2 / this.MaxValue;

            needleTransform.Children.Add(new RotateTransform(angle));
            needle2Transform.Children.Add(new RotateTransform(angle2));

            gaugeNeedlePath.RenderTransform = needleTransform;
            gaugeNeedlePath2.RenderTransform = needle2Transform;

            // The readout shows DigitalReadoutDecimalPlaces decimals.
            digitalReadoutTextBlock.Text = lastValue.ToString("F" + this.DigitalReadoutDecimalPlaces);
        }

        private void UpdateRatio()
        {
            if (ratioTextBlock == null) return;

            double ratio = this.Ratio;

            // Ratios at or below this threshold collapse the multiplier label, so it takes no
            // space.
            if (ratio <= EmbeddedData.GetDouble(17))
            {
                ratioTextBlock.Text = null;
                ratioTextBlock.Visibility = Visibility.Collapsed;
                return;
            }

            ratioTextBlock.Text = "x" + ratio.ToString();
            ratioTextBlock.Visibility = Visibility.Visible;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A missing part comes back null and leaves the drawing methods idle; a part of
            // another type makes the cast throw.
            gaugeNeedlePath = (Path)GetTemplateChild("Needle");
            gaugeNeedlePath2 = (Path)GetTemplateChild("Needle2");
            graduationsGrid = (Grid)GetTemplateChild("Graduations");
            digitalReadoutTextBlock = (TextBlock)GetTemplateChild("DigitalReadoutTextBlock");
            ratioTextBlock = (TextBlock)GetTemplateChild("RatioDigitalReadoutTextBlock");
            // A new timer is created on each template application, wired to OnTimerTick and set to
            // the starting interval.
            timer = new System.Windows.Threading.DispatcherTimer();

            timer.Interval = new TimeSpan(0, 0, 0, 0, EmbeddedData.GetInt(14));
            timer.Tick += new EventHandler(OnTimerTick);

            // Graduations and needles aren't drawn here; they wait for a size change, which
            // supplies a real RenderSize.
            UpdateRatio();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            var newSize = sizeInfo.NewSize;
            // Fonts scale with the width relative to a reference width. A control twice the
            // reference width gets fonts twice their default size.
            var scale = newSize.Width / EmbeddedData.GetDouble(2);

            this.DigitalReadoutFontSize = EmbeddedData.GetDouble(3) * scale;
            this.RegularFontSize = EmbeddedData.GetDouble(26) * scale;

            // Font sizes are set before this return, so RenderGraduations creates its labels with
            // the new RegularFontSize.
            if (gaugeNeedlePath == null) return;

            UpdateNeedles();
            RenderGraduations();
        }

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }


        public double Step
        {
            get { return (double)GetValue(StepProperty); }
            set { SetValue(StepProperty, value); }
        }

        public double Ratio
        {
            get { return (double)GetValue(RatioProperty); }
            set { SetValue(RatioProperty, value); }
        }

        /// <summary>
        /// Ratio affects both the multiplier text and every tick label value, so both are
        /// refreshed.
        /// </summary>
        private static void OnRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (Gauge)d;

            gauge.UpdateRatio();
            gauge.RenderGraduations();
        }

        public int DigitalReadoutDecimalPlaces
        {
            get { return (int)GetValue(DigitalReadoutDecimalPlacesProperty); }
            set { SetValue(DigitalReadoutDecimalPlacesProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Value2
        {
            get { return (double)GetValue(Value2Property); }
            set { SetValue(Value2Property, value); }
        }

        /// <summary>
        /// A change to either value redraws both needles from the current Value and Value2.
        /// </summary>
        private static void ChartInvalidated(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (Gauge)d;

            gauge.UpdateValues();
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        private static object OnMaximumChanged(DependencyObject d, object baseValue)
        {
            var baseNumber = (double)baseValue;

            // Maxima below this threshold are coerced to 1.0, so the angle and division math keeps
            // a positive divisor.
            if (baseNumber < EmbeddedData.GetDouble(17)) return 1.0;

            return baseNumber;
        }

        /// <summary>
        /// This callback is shared by Step and MaxValue and rebuilds only the tick marks and
        /// labels.
        /// </summary>
        private static void GaugeMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gauge = (Gauge)d;

            gauge.RenderGraduations();
        }

        public double DigitalReadoutFontSize
        {
            get { return (double)GetValue(DigitalReadoutFontSizeProperty); }
            set { SetValue(DigitalReadoutFontSizeProperty, value); }
        }

        public double RegularFontSize
        {
            get { return (double)GetValue(RegularFontSizeProperty); }
            set { SetValue(RegularFontSizeProperty, value); }
        }
    }
}

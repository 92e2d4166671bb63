/*
 * Draws a horizontal gauge inside the control template: a full-range rectangle, a window
 * rectangle, a tolerance rectangle, marker lines with number labels, a triangle pointer for the
 * current value and a value text. OnApplyTemplate fetches the named template parts. Any change to
 * one of the Int32 dependency properties, and every render-size change, runs OnGaugeValueChanged.
 * That method positions and sizes the parts through a LinearScaler built from BIPStart, BIPStop
 * and the cached width. Until the template is applied, changes only store values, because the
 * relayout returns early.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
 
namespace Cascade.View
{
    /// <summary>
    /// This gauge is used to dnote a biop value, 
    /// </summary>
    public class BIPGauge : Control
    {
        /// <summary>
        /// The eight Int32 properties are registered in the static constructor, and all of them
        /// share OnGaugeValueChanged as their change callback.
        /// </summary>
        public static readonly DependencyProperty BIPValueProperty;
        public static readonly DependencyProperty BIPCentreProperty;
        public static readonly DependencyProperty BIPStartProperty;
        public static readonly DependencyProperty BIPStopProperty;
        public static readonly DependencyProperty BIPWindowStartProperty;
        public static readonly DependencyProperty BIPWindowStopProperty;
        public static readonly DependencyProperty BIPTolStartProperty;
        public static readonly DependencyProperty BIPTolStopProperty;

        /// <summary>
        /// The two font size properties have no change callback, so setting them alone does not
        /// trigger a relayout.
        /// </summary>
        public static readonly DependencyProperty BIPFontSizeProperty;
        public static readonly DependencyProperty GaugeFontSizeProperty;

        /// <summary>
        /// Template parts are assigned in OnApplyTemplate and stay null until the template has been
        /// applied.
        /// </summary>
        private Rectangle greenRec;
        private Rectangle orangeRec;
        private Rectangle clearRec;
        /// <summary>
        /// Cached from the last render-size change and passed to the scaler as the drawing span; it
        /// is 0 until the first size change arrives.
        /// </summary>
        private double width;
        private double height;

        private TextBlock BIPValueTextBlock;

        private TextBlock BIPCenterText;
        private TextBlock BIPTolStartText;
        private TextBlock BIPTolStopText;
        private TextBlock BIPStartText;
        private TextBlock BIPStopText;

        private Line BIPStartLine;
        private Line BIPStopLine;
        private Line BIPCenterLine;
        private Line BIPTolStartLine;
        private Line BIPTolStopLine;

        private System.Windows.Shapes.Path triangle;

        /// <summary>
        /// Each Int32 wrapper reads or writes its dependency property; assigning a different value
        /// fires OnGaugeValueChanged, which recomputes the whole gauge, not just the part tied to
        /// that value.
        /// </summary>
        public Int32 BIPValue
        {
            get
            {
                return (Int32)GetValue(BIPValueProperty);
            }
            set
            {
                SetValue(BIPValueProperty, value);
            }
        }
        public Int32 BIPCentre
        {
            get
            {
                return (Int32)GetValue(BIPCentreProperty);
            }
            set
            {
                SetValue(BIPCentreProperty, value);
            }
        }
        public Int32 BIPStart
        {
            get
            {
                return (Int32)GetValue(BIPStartProperty);
            }
            set
            {
                SetValue(BIPStartProperty, value);
            }
        }
        public Int32 BIPStop
        {
            get
            {
                return (Int32)GetValue(BIPStopProperty);
            }
            set
            {
                SetValue(BIPStopProperty, value);
            }
        }
        public Int32 BIPWindowStart
        {
            get
            {
                return (Int32)GetValue(BIPWindowStartProperty);
            }
            set
            {
                SetValue(BIPWindowStartProperty, value);
            }
        }
        public Int32 BIPWindowStop
        {
            get
            {
                return (Int32)GetValue(BIPWindowStopProperty);
            }
            set
            {
                SetValue(BIPWindowStopProperty, value);
            }
        }
        public Int32 BIPTolStart
        {
            get
            {
                return (Int32)GetValue(BIPTolStartProperty);
            }
            set
            {
                SetValue(BIPTolStartProperty, value);
            }
        }
        public Int32 BIPTolStop
        {
            get
            {
                return (Int32)GetValue(BIPTolStopProperty);
            }
            set
            {
                SetValue(BIPTolStopProperty, value);
            }
        }
        public Double BIPFontSize
        {
            get
            {
                return (Double)GetValue(BIPFontSizeProperty);
            }
            set
            {
               SetValue(BIPFontSizeProperty, value);
               // GaugeFontSize follows only when BIPFontSize is assigned through this wrapper; a
               // binding or style that sets BIPFontSizeProperty directly does not run this line.
               GaugeFontSize = value / EmbeddedData.GetDouble(1);
            }
        }
        public Double GaugeFontSize
        {
            get
            {
                return (Double)GetValue(GaugeFontSizeProperty);
            }
            set
            {
                SetValue(GaugeFontSizeProperty, value);
            }
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            Double triangleLn, triangleHt;

            base.OnRenderSizeChanged(sizeInfo);

            width = sizeInfo.NewSize.Width;
            height = sizeInfo.NewSize.Height;

            // The triangle length is a fixed fraction of the new width, and its height is a fixed
            // multiple of that length.
            triangleLn = sizeInfo.NewSize.Width / EmbeddedData.GetDouble(2);
            triangleHt = EmbeddedData.GetDouble(3) * triangleLn;

            // The font size is the smaller of the triangle height and the
            // EmbeddedData.GetDouble(4) value, so it grows with the width only up to that cap.
            BIPFontSize = triangleHt < EmbeddedData.GetDouble(4) ? triangleHt : EmbeddedData.GetDouble(4);

            // Calls the change callback directly so the new width takes effect at once; the
            // callback never reads its event args, so an empty instance is enough.
            OnGaugeValueChanged(this, new DependencyPropertyChangedEventArgs());
        }


        /// <summary>
        /// Calculation Biop gauge rectangles
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnGaugeValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // The callback is registered only on BIPGauge properties and is otherwise called with
            // this, so the cast always gets a BIPGauge.
            BIPGauge bIPGauge = (BIPGauge)d;

            // Only the value text block is checked, so the template must also supply every other
            // named part once this one is found.
            if (bIPGauge.BIPValueTextBlock == null)
            {
                return;
            }

            // For example, a BIPValue of 12 shows as "12 bar".
            bIPGauge.BIPValueTextBlock.Text = bIPGauge.BIPValue.ToString() + " bar";

            // These two minimums act as lower bounds for the left edges of the lines and the
            // labels.
            int lineLeftMin = EmbeddedData.GetInt(7);
            int textLeftMin = EmbeddedData.GetInt(8);
            LinearScaler scaler = new LinearScaler(bIPGauge.BIPStart, bIPGauge.BIPStop, bIPGauge.width);
            // Widths are the difference of the two scaled ends; if the stop scales left of the
            // start, e.g. 40 minus 60, the negative result is clamped to 0 below.
            double rectWidth = scaler.Scale(bIPGauge.BIPWindowStop) - scaler.Scale(bIPGauge.BIPWindowStart);

            // Window orange rectangle
            bIPGauge.orangeRec.Width = rectWidth > 0 ? rectWidth : 0;

            // Math.Max keeps the left edge at or right of lineLeftMin, even when the start scales
            // to a smaller or negative position.
            Canvas.SetLeft(bIPGauge.orangeRec, Math.Max(scaler.Scale(bIPGauge.BIPWindowStart), lineLeftMin));

            // Tolerance  green line
            rectWidth = scaler.Scale(bIPGauge.BIPTolStop) - scaler.Scale(bIPGauge.BIPTolStart);

            bIPGauge.greenRec.Width = rectWidth > 0 ? rectWidth : 0;

            Canvas.SetLeft(bIPGauge.greenRec, Math.Max(scaler.Scale(bIPGauge.BIPTolStart), lineLeftMin));

            // Rectangle covering the full gauge range
            rectWidth = scaler.Scale(bIPGauge.BIPStop) - scaler.Scale(bIPGauge.BIPStart);

            bIPGauge.clearRec.Width = rectWidth > 0 ? rectWidth : 0;

            Canvas.SetLeft(bIPGauge.clearRec, Math.Max(scaler.Scale(bIPGauge.BIPStart), lineLeftMin));

            //BIP Start Line
            Canvas.SetLeft(bIPGauge.BIPStartLine, Math.Max(scaler.Scale(bIPGauge.BIPStart), lineLeftMin));

            bIPGauge.BIPStartText.Text = bIPGauge.BIPStart.ToString();

            Canvas.SetLeft(bIPGauge.BIPStartText, Math.Max(scaler.Scale(bIPGauge.BIPStart), textLeftMin));

            // BIP Stop Line
            Canvas.SetLeft(bIPGauge.BIPStopLine, Math.Max(scaler.Scale(bIPGauge.BIPStop), lineLeftMin));

            bIPGauge.BIPStopText.Text = bIPGauge.BIPStop.ToString();

            // The stop label is shifted left of its line by GaugeFontSize times GetDouble(1),
            // which equals BIPFontSize when that was set through its wrapper, so the label text
            // ends near the line.
            Canvas.SetLeft(bIPGauge.BIPStopText, Math.Max(scaler.Scale(bIPGauge.BIPStop) - bIPGauge.GaugeFontSize * EmbeddedData.GetDouble(1), textLeftMin));

            //BIP Tol Line & text
            Canvas.SetLeft(bIPGauge.BIPTolStartLine, Math.Max(scaler.Scale(bIPGauge.BIPTolStart), lineLeftMin));

            bIPGauge.BIPTolStartText.Text = bIPGauge.BIPTolStart.ToString();

            // Multiplying and dividing by the same value leaves an offset of GaugeFontSize; the
            // tolerance labels use textLeftMin plus lineLeftMin as their minimum.
            Canvas.SetLeft(bIPGauge.BIPTolStartText, Math.Max(scaler.Scale(bIPGauge.BIPTolStart) - bIPGauge.GaugeFontSize * EmbeddedData.GetDouble(1) / EmbeddedData.GetDouble(1), textLeftMin + lineLeftMin));

            //BIP tol stop Line & text
            Canvas.SetLeft(bIPGauge.BIPTolStopLine, Math.Max(scaler.Scale(bIPGauge.BIPTolStop), lineLeftMin));

            bIPGauge.BIPTolStopText.Text = bIPGauge.BIPTolStop.ToString();

            Canvas.SetLeft(bIPGauge.BIPTolStopText, Math.Max(scaler.Scale(bIPGauge.BIPTolStop) - bIPGauge.GaugeFontSize * EmbeddedData.GetDouble(1) / EmbeddedData.GetDouble(1), textLeftMin + lineLeftMin));

            //BIP Gauge centre line
            Canvas.SetLeft(bIPGauge.BIPCenterLine, Math.Max(scaler.Scale(bIPGauge.BIPCentre), lineLeftMin));

            // A BIPValue below BIPStart pins the pointer at the start position; subtracting the
            // GetDouble(5) value offsets the triangle, and 0.0 keeps it from going past the
            // canvas's left edge.
            Canvas.SetLeft(bIPGauge.triangle, Math.Max(scaler.Scale(bIPGauge.BIPValue > bIPGauge.BIPStart ? bIPGauge.BIPValue : bIPGauge.BIPStart) - EmbeddedData.GetDouble(5), 0.0));

           // Both tolerance bounds count as inside: with TolStart 10 and TolStop 20, values 10 and
           // 20 are green, while 9 or 21 are red.
           if( ! ( bIPGauge.BIPValue < bIPGauge.BIPTolStart || bIPGauge.BIPValue > bIPGauge.BIPTolStop)) 
            { 
                bIPGauge.BIPValueTextBlock.Foreground = Brushes.Green;
            }
            else
            {
                bIPGauge.BIPValueTextBlock.Foreground = Brushes.Red;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Each part is looked up by its template name; GetTemplateChild gives null for a
            // missing name, and a part of another type makes the cast throw.
            BIPStopText = (TextBlock)GetTemplateChild(StringTable.rnf(37986));
            BIPValueTextBlock = (TextBlock)GetTemplateChild(StringTable.rnf(37956));
            BIPStartLine = (Line)GetTemplateChild(StringTable.rnf(38311));
            BIPCenterLine = (Line)GetTemplateChild(StringTable.rnf(38206));
            BIPStopLine = (Line)GetTemplateChild(StringTable.rnf(38188));
            BIPTolStopText = (TextBlock)GetTemplateChild(StringTable.rnf(40602));
            clearRec = (Rectangle)GetTemplateChild(StringTable.rnf(40587));
            BIPTolStopLine = (Line)GetTemplateChild(StringTable.rnf(40578));
            BIPTolStartText = (TextBlock)GetTemplateChild(StringTable.rnf(40691));
            orangeRec = (Rectangle)GetTemplateChild(StringTable.rnf(40675));
            BIPCenterText = (TextBlock)GetTemplateChild(StringTable.rnf(40661));
            BIPStartText = (TextBlock)GetTemplateChild(StringTable.rnf(40651));
            triangle = (System.Windows.Shapes.Path)GetTemplateChild(StringTable.rnf(40510));
            greenRec = (Rectangle)GetTemplateChild(StringTable.rnf(40495));
            BIPTolStartLine = (Line)GetTemplateChild(StringTable.rnf(40486));
        }

        static BIPGauge()
        {
            // All Int32 properties default to 0, so with no values set, the scaler gets an equal
            // start and stop.
            BIPValueProperty = DependencyProperty.Register(StringTable.rnf(40530), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0, new PropertyChangedCallback(OnGaugeValueChanged)));
            BIPStopProperty = DependencyProperty.Register(StringTable.rnf(40888), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0, new PropertyChangedCallback(OnGaugeValueChanged)));
            BIPWindowStopProperty = DependencyProperty.Register(StringTable.rnf(40880), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0, new PropertyChangedCallback(OnGaugeValueChanged)));
            BIPCentreProperty = DependencyProperty.Register(StringTable.rnf(40870), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0,  new PropertyChangedCallback(OnGaugeValueChanged)));
            BIPTolStartProperty = DependencyProperty.Register(StringTable.rnf(40841), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0, new PropertyChangedCallback(OnGaugeValueChanged)));
            BIPWindowStartProperty = DependencyProperty.Register(StringTable.rnf(40951), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0, new PropertyChangedCallback(OnGaugeValueChanged)));
            BIPStartProperty = DependencyProperty.Register(StringTable.rnf(40932), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0, new PropertyChangedCallback(OnGaugeValueChanged)));
            BIPFontSizeProperty = DependencyProperty.Register(StringTable.rnf(40927), typeof(Double), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0.0));
            BIPTolStopProperty = DependencyProperty.Register(StringTable.rnf(40910), typeof(int), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0, new PropertyChangedCallback(OnGaugeValueChanged)));
            GaugeFontSizeProperty = DependencyProperty.Register(StringTable.rnf(40899), typeof(Double), typeof(BIPGauge), new PropertyMetadata(defaultValue: 0.0));
        }

        public BIPGauge()
        {
            try
            {
                // Makes WPF apply the default style keyed by this type, which is where the
                // template with the named parts comes from.
                System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BIPGauge), new FrameworkPropertyMetadata(typeof(BIPGauge)));

            }
            catch (Exception)
            {

            }
        }
    }
}

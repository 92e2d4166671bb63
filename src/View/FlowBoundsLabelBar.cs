/*
 * Builds culture-formatted percentage labels for a lower bound, an upper bound and their midpoint,
 * as text shaped with the control's font settings and current DPI. Changes to the bounds, MaxValue
 * or ShowMiddle only request a redraw through one shared callback. The labels themselves are
 * rebuilt in UpdateLabels, which runs when the control gets a new visual parent or its DPI
 * changes. Each of those handlers stores the DPI first, because every label uses its PixelsPerDip.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Cascade.View;

public class FlowBoundsLabelBar : Control
{
    private FormattedText lowerLabel;

    private FormattedText upperLabel;

    private FormattedText middleLabel;

    private DpiScale dpiScale;

    public static readonly DependencyProperty LabelAlignmentProperty;

    public static readonly DependencyProperty MaxValueProperty;

    public static readonly DependencyProperty ShowMiddleProperty;

    public static readonly DependencyProperty LowerBoundProperty;

    public static readonly DependencyProperty UpperBoundProperty;

    public HorizontalAlignment LabelAlignment
    {
        get
        {
            return (HorizontalAlignment)GetValue(LabelAlignmentProperty);
        }
        set
        {
            SetValue(LabelAlignmentProperty, value);
        }
    }

    public double MaxValue
    {
        get
        {
            return (double)GetValue(MaxValueProperty);
        }
        set
        {
            SetValue(MaxValueProperty, value);
        }
    }

    public bool ShowMiddle
    {
        get
        {
            return (bool)GetValue(ShowMiddleProperty);
        }
        set
        {
            SetValue(ShowMiddleProperty, value);
        }
    }

    public double LowerBound
    {
        get
        {
            return (double)GetValue(LowerBoundProperty);
        }
        set
        {
            SetValue(LowerBoundProperty, value);
        }
    }

    public double UpperBound
    {
        get
        {
            return (double)GetValue(UpperBoundProperty);
        }
        set
        {
            SetValue(UpperBoundProperty, value);
        }
    }

    static FlowBoundsLabelBar()
    {
        LabelAlignmentProperty = DependencyProperty.Register("LabelAlignment", typeof(HorizontalAlignment), typeof(FlowBoundsLabelBar), new PropertyMetadata(HorizontalAlignment.Left));
        MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(FlowBoundsLabelBar), new PropertyMetadata(1.0, OnDisplayPropertyChanged));
        // Sets the default style key to this type, so a theme style keyed by the type applies to
        // the control.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FlowBoundsLabelBar), new FrameworkPropertyMetadata(typeof(FlowBoundsLabelBar)));
        ShowMiddleProperty = DependencyProperty.Register("ShowMiddle", typeof(bool), typeof(FlowBoundsLabelBar), new PropertyMetadata(false, OnDisplayPropertyChanged));
        UpperBoundProperty = DependencyProperty.Register("UpperBound", typeof(double), typeof(FlowBoundsLabelBar), new PropertyMetadata(1.0, OnDisplayPropertyChanged));
        LowerBoundProperty = DependencyProperty.Register("LowerBound", typeof(double), typeof(FlowBoundsLabelBar), new PropertyMetadata(0.0, OnDisplayPropertyChanged));
    }

    /// <summary>
    /// Shared change callback for MaxValue, ShowMiddle and both bounds; it only marks the control
    /// for re-rendering.
    /// </summary>
    private static void OnDisplayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        FlowBoundsLabelBar flowBoundsLabelBar = (FlowBoundsLabelBar)d;
        flowBoundsLabelBar.InvalidateVisual();
    }

    /// <summary>
    /// Rebuilds all three labels in black with a typeface from the current font properties and the
    /// cached dpiScale. The "0.00%" format multiplies by 100, so LowerBound 0.25 and UpperBound
    /// 0.75 give "25.00%", "75.00%" and a midpoint of 0.5 shown as "50.00%", with the decimal
    /// separator from the current culture.
    /// </summary>
    private void UpdateLabels()
    {
        string lowerText = LowerBound.ToString("0.00%", CultureInfo.CurrentCulture);
        Typeface typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
        this.lowerLabel = new FormattedText(lowerText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, FontSize, Brushes.Black, this.dpiScale.PixelsPerDip);
        string upperText = UpperBound.ToString("0.00%", CultureInfo.CurrentCulture);
        this.upperLabel = new FormattedText(upperText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, FontSize, Brushes.Black, this.dpiScale.PixelsPerDip);
        string middleText = ((LowerBound + UpperBound) / 2.0).ToString("0.00%", CultureInfo.CurrentCulture);
        this.middleLabel = new FormattedText(middleText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, FontSize, Brushes.Black, this.dpiScale.PixelsPerDip);
        // Label sizes may have changed, so layout is asked to measure again.
        InvalidateMeasure();
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
        // The DPI is stored before UpdateLabels, which reads dpiScale.PixelsPerDip for each label.
        this.dpiScale = VisualTreeHelper.GetDpi(this);
        base.OnVisualParentChanged(oldParent);
        UpdateLabels();
    }

    protected override void OnDpiChanged(DpiScale oldDpi, DpiScale newDpi)
    {
        base.OnDpiChanged(oldDpi, newDpi);
        // The stored scale is replaced before the labels are rebuilt, so they are shaped at the
        // new pixel density.
        this.dpiScale = newDpi;
        UpdateLabels();
    }
}

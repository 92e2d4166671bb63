/*
 * FlowBar is a templated WPF control that draws a nullable reading as a rectangle whose height is
 * Value divided by MaxValue of the template root's rendered height, capped at full height. Changes
 * to Value, MaxValue, InBounds and InCodingBounds all go through one shared callback into
 * SetFlowRectangleHeight. That method also sets InBounds and InCodingBounds by comparing Value
 * with FlowBounds and CodingBounds. Until OnApplyTemplate has found the "flowRect" and
 * "layoutRoot" parts, that method returns without doing anything.
 */
namespace Cascade.View;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

public class FlowBar : Control
{
	/// <summary>
	/// These are template parts found in OnApplyTemplate, and they stay null until then.
	/// </summary>
	private Rectangle flowRect;
	private Grid layoutRoot;
	private Pen linePen;

	public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(FlowBar), new PropertyMetadata(100.0,
	                                                                                                                                                                    Changed));

	/// <summary>
	/// The default of null hides the rectangle, and Coerce raises any negative value to 0.
	/// </summary>
	public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double?), typeof(FlowBar), new PropertyMetadata(null,
	                                                                                                                                                            Changed,
	                                                                                                                                                            Coerce));

	public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register(nameof(Enabled), typeof(bool?), typeof(FlowBar), new PropertyMetadata(true,
	                                                                                                                                                            EnabledChanged));

	public static readonly DependencyProperty InBoundsProperty = DependencyProperty.Register(nameof(InBounds), typeof(bool?), typeof(FlowBar), new PropertyMetadata(null,
	                                                                                                                                                              Changed));

	public static readonly DependencyProperty InCodingBoundsProperty = DependencyProperty.Register(nameof(InCodingBounds), typeof(bool?), typeof(FlowBar),
	                                                                                               new PropertyMetadata(null, Changed));

	public static readonly DependencyProperty NumberOfGridLinesProperty = DependencyProperty.Register(nameof(NumberOfGridLines), typeof(int), typeof(FlowBar),
	                                                                                                  new PropertyMetadata(5));

	/// <summary>
	/// This is read as a two-item list of lower and upper bounds. It has no change callback, so a
	/// new list takes effect only on the next recomputation.
	/// </summary>
	public static readonly DependencyProperty CodingBoundsProperty = DependencyProperty.Register(nameof(CodingBounds), typeof(IList<double>), typeof(FlowBar),
	                                                                                             new PropertyMetadata(null));

	public static readonly DependencyProperty FlowBoundsProperty = DependencyProperty.Register(nameof(FlowBounds), typeof(IList<double>), typeof(FlowBar),
	                                                                                           new PropertyMetadata(null));

	static FlowBar() {
		// This makes WPF look up the theme style keyed to FlowBar instead of the base Control
		// style.
		DefaultStyleKeyProperty.OverrideMetadata(typeof(FlowBar), new FrameworkPropertyMetadata(typeof(FlowBar)));
	}

	public override void OnApplyTemplate() {
		base.OnApplyTemplate();
		flowRect = (Rectangle)GetTemplateChild("flowRect");
		layoutRoot = (Grid)GetTemplateChild("layoutRoot");
		linePen = new Pen(Brushes.White, 1);
		// The height is recomputed when visibility changes, because it depends on layoutRoot's
		// RenderSize.
		IsVisibleChanged += OnVisibleChanged;
		SetFlowRectangleHeight();
		InvalidateVisual();
	}

	private void OnVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e) {
		SetFlowRectangleHeight();
	}

	public Double MaxValue {
		get => (Double)GetValue(MaxValueProperty);
		set => SetValue(MaxValueProperty, value);
	}

	public Double? Value {
		get => (Double?)GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	public Boolean Enabled {
		get => (Boolean)GetValue(EnabledProperty);
		set => SetValue(EnabledProperty, value);
	}

	public Boolean? InBounds {
		get => (Boolean?)GetValue(InBoundsProperty);
		set => SetValue(InBoundsProperty, value);
	}

	public Boolean? InCodingBounds {
		get => (Boolean?)GetValue(InCodingBoundsProperty);
		set => SetValue(InCodingBoundsProperty, value);
	}

	/// <summary>
	/// A null value passes through unchanged, -3.5 becomes 0.0, and 12 stays 12.
	/// </summary>
	private static Object Coerce(DependencyObject d, Object baseValue) {
		if (baseValue == null) return null;

		var value = (Double)baseValue;
		if (value < 0.0) return 0.0;

		return value;
	}

	private static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		var flowBar = (FlowBar)d;
		flowBar.SetFlowRectangleHeight();
	}

	private static void EnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
		var flowBar = (FlowBar)d;
		flowBar.InvalidateVisual();
	}

	public Int32 NumberOfGridLines {
		get => (Int32)GetValue(NumberOfGridLinesProperty);
		set => SetValue(NumberOfGridLinesProperty, value);
	}

	/// <summary>
	/// A null or empty stored list falls back to a new list built from FlowBounds[0] and
	/// FlowBounds[1]. A one-item list is returned as it is.
	/// </summary>
	public IList<Double> CodingBounds {
		get {
			var list = (IList<Double>)GetValue(CodingBoundsProperty);
			if (list == null || list.Count < 1) {
				var codingBounds = new List<Double>() { FlowBounds[0], FlowBounds[1] };
				return codingBounds;
			}

			return list;
		}
		set => SetValue(CodingBoundsProperty, value);
	}

	/// <summary>
	/// When nothing is set, the getter returns a new {0, 0} list. Because the two ends are equal,
	/// SetFlowRectangleHeight treats every value as in bounds.
	/// </summary>
	public IList<Double> FlowBounds {
		get {
			var fbs = (IList<Double>)GetValue(FlowBoundsProperty);
			if (fbs != null) return fbs;

			var flowBounds = new List<Double>() { 0.0, 0.0 };
			return flowBounds;
		}
		set => SetValue(FlowBoundsProperty, value);
	}

	public void SetFlowRectangleHeight() {
		if (layoutRoot == null || flowRect == null) return;

		var value = Value;
		if (!value.HasValue) {
			flowRect.Visibility = Visibility.Hidden;
			return;
		}

		// The flow range excludes its lower end and includes its upper end, and equal ends skip
		// the check. With FlowBounds {2, 10}, a value of 2 is out and 10 is in. Coding bounds
		// exclude both ends and are only tested inside the flow range, so otherwise InCodingBounds
		// keeps its last value. Setting either flag re-enters this method through Changed, but the
		// nested run sets the same flags, so WPF raises no further change.
		if ((value > FlowBounds[0] && value <= FlowBounds[1]) || FlowBounds[0] == FlowBounds[1]) {
			InBounds = true;
			if ((value > CodingBounds[0] && value < CodingBounds[1]) || CodingBounds[0] == CodingBounds[1])
				InCodingBounds = true;
			else InCodingBounds = false;
		} else InBounds = false;

		flowRect.Visibility = Visibility.Visible;

		// With MaxValue 100 and a root 200 px tall, a Value of 25 gives a ratio of 0.25, which is
		// 50 px. A Value of 150 gives 1.5, which is capped to 1, so the rectangle is 200 px.
		var ratio = value.Value / MaxValue;
		if (ratio > 1.0)
			ratio = 1.0;

		flowRect.Height = layoutRoot.RenderSize.Height * ratio;
	}
}

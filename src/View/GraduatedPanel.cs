/*
 * A WPF control that paints its own background: evenly spaced horizontal lines over its full
 * height, then, when enabled, lines at values scaled against MaxValue, with a small triangular
 * marker left of the panel for each custom graduation and a thicker line for each coding bound.
 * The dependency properties only hold inputs; all drawing happens in OnRender. Changes to
 * MaxValue, to either list property, or to the items of a list that raises collection
 * notifications call InvalidateVisual so the panel repaints. NumberOfLines, LinePen and
 * CustomGraduationPen are registered without change callbacks or render flags, so changing them
 * does not request a repaint here.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Cascade.View
{
	/// <summary>
	/// A panel whose background contains a graduation.
	/// </summary>
	public class GraduatedPanel : Control
	{
		/// <summary>
		/// Graduation line number property
		/// </summary>
		public static readonly DependencyProperty NumberOfLinesProperty =
			DependencyProperty.Register("NumberOfLines", typeof(int), typeof(GraduatedPanel), new PropertyMetadata(10));

		/// <summary>
		/// Graduation line pen property
		/// </summary>
		public static readonly DependencyProperty LinePenProperty =
			DependencyProperty.Register("LinePen", typeof(Pen), typeof(GraduatedPanel), new PropertyMetadata(null));

		/// <summary>
		/// Custom graduation lines pen property
		/// </summary>
		public static readonly DependencyProperty CustomGraduationPenProperty =
			DependencyProperty.Register("CustomGraduationPen", typeof(Pen), typeof(GraduatedPanel), new PropertyMetadata(null));

		/// <summary>
		/// Coding volume bounds property
		/// </summary>
		public static readonly DependencyProperty CodingBoundsProperty =
			DependencyProperty.Register("CodingBounds", typeof(IList<double>), typeof(GraduatedPanel), new PropertyMetadata(null, CodingBoundsPropertyChanged));

		/// <summary>
		/// Custom graduation lines property
		/// </summary>
		public static readonly DependencyProperty CustomGraduationsProperty =
			DependencyProperty.Register("CustomGraduations", typeof(IList<double>), typeof(GraduatedPanel), new PropertyMetadata(null, CustomGraduationsPropertyChanged));

		/// <summary>
		/// The maximum value property
		/// </summary>
		public static readonly DependencyProperty MaxValueProperty =
			DependencyProperty.Register("MaxValue", typeof(double), typeof(GraduatedPanel), new PropertyMetadata(0.0, MaxValuePropertyChanged));

		/// <summary>
		/// Number of lines to draw
		/// </summary>
		public int NumberOfLines
		{
			get { return (int)GetValue(NumberOfLinesProperty); }
			set { SetValue(NumberOfLinesProperty, value); }
		}

		/// <summary>
		/// Brush used to draw the graduation lines
		/// </summary>
		public Pen LinePen
		{
			get { return (Pen)GetValue(LinePenProperty); }
			set { SetValue(LinePenProperty, value); }
		}

		
		/// <summary>
		/// Brush used to draw the custom graduation lines
		/// </summary>
		public Pen CustomGraduationPen
		{
			get { return (Pen)GetValue(CustomGraduationPenProperty); }
			set { SetValue(CustomGraduationPenProperty, value); }
		}

		/// <summary>
		/// The coding volume bounds lines
		/// </summary>
		public IList<double> CodingBounds
		{
			get { return (IList<double>)GetValue(CodingBoundsProperty); }
			set { SetValue(CodingBoundsProperty, value); }
		}
		
		/// <summary>
		/// The custom graduation lines
		/// </summary>
		public IList<double> CustomGraduations
		{
			get { return (IList<double>)GetValue(CustomGraduationsProperty); }
			set { SetValue(CustomGraduationsProperty, value); }
		}
		
		private static void CodingBoundsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var graduated = (GraduatedPanel)d;
			
			var oldValue = (IList<double>)e.OldValue;
			var newValue = (IList<double>)e.NewValue;
			
			graduated.OnLinesChanged(oldValue, newValue);
		}
		
		/// <summary>
		/// Shared by both list properties: the handler moves from the old collection to the new
		/// one, so a replaced list no longer triggers repaints and plain lists without
		/// notifications are simply redrawn once now.
		/// </summary>
		private void OnLinesChanged(IList<double> oldValue, IList<double> newValue)
		{
			// If these are INotifyCollectionChanged adjust events
			var oldCollection = oldValue as INotifyCollectionChanged;
					
			if (oldCollection != null)
			{
				oldCollection.CollectionChanged -= CollectionChanged;
			}
			
			var newCollection = newValue as INotifyCollectionChanged;
				
			if (newCollection != null)
			{
				newCollection.CollectionChanged += CollectionChanged;
			}
			

			InvalidateVisual();
		}
		
		/// <summary>
		/// Any add, remove, replace or reset in an observed list redraws the whole panel, not just
		/// the affected line.
		/// </summary>
		void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			InvalidateVisual();
		}
		
		private static void CustomGraduationsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var graduated = (GraduatedPanel)d;
			
			var oldValue = (IList<double>)e.OldValue;
			var newValue = (IList<double>)e.NewValue;
			
			graduated.OnLinesChanged(oldValue, newValue);
		}
		
		/// <summary>
		/// Maximum value property
		/// </summary>
		public double MaxValue
		{
			get { return (double)GetValue(MaxValueProperty); }
			set { SetValue(MaxValueProperty, value); }
		}

		private static void MaxValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var graduated = (GraduatedPanel)d;
			
			graduated.InvalidateVisual();
		}
		
		/// <summary>
		/// Overrides the default style key so a theme style keyed on GraduatedPanel is applied to
		/// this type.
		/// </summary>
		static GraduatedPanel()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(GraduatedPanel), new FrameworkPropertyMetadata(typeof(GraduatedPanel)));
		}
		
		/// <summary>
		/// Draw the control
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			
			Pen pen = LinePen;
			
			// Calculate the start increment (based on number of lines)
			Size panelSize = RenderSize;
			
			var width = panelSize.Width;
			var height = panelSize.Height;
			
			if (NumberOfLines >= 1 && pen != null)
			{
				// The height is split into NumberOfLines+1 gaps and the loop draws one line per
				// gap starting at y=0, so the top edge gets a line and the bottom edge does not;
				// with height 110 and 10 lines, lines fall at y=0,10,...,100.
				double increment = height / (NumberOfLines+1);
			
				var y = 0.0;
				
				for(int line = 0; line < NumberOfLines+1; line++)
				{
					drawingContext.DrawLine(pen, new Point(0, y), new Point(width, y));
					
					y += increment;
				}
			}
			
			// A disabled panel shows only the evenly spaced grid.
			if (!IsEnabled)
				return;
			
			var SecPenGra = CustomGraduationPen;
			
			// The marker and bound pens are clones of this dark grey 1px pen, so setting
			// BoundTicGra to 2px leaves the others unchanged.
			var TicGra = new Pen(new SolidColorBrush(Color.FromRgb(33, 33, 33)), 1.0);
			var CustomTicGra = TicGra.Clone();
			var BoundTicGra = TicGra.Clone();
			BoundTicGra.Thickness = 2.0;
			
			var TicLines = this.CustomGraduations;
			var TicDivX = 5;
			var TicDivY = 3;
			var maxValue = this.MaxValue;
			
			// A positive MaxValue is required because it is the divisor below; the negated
			// comparison also rejects NaN. Without a CustomGraduationPen the coding bounds are
			// skipped too, even though they use their own pen.
			if (SecPenGra == null || !(maxValue > 0))
				return;
			
			// Calculate the width/depth of the graticule
			panelSize = RenderSize;
			width = panelSize.Width;
			height = panelSize.Height;
			
			if (TicLines != null && TicLines.Count > 0)
			{
				foreach(var Position in TicLines)
				{
					// Maps a value to y with 0 at the bottom and MaxValue at the top: height 200,
					// MaxValue 50, value 10 gives 200 - 0.2*200 = 160. Values outside 0..MaxValue
					// land beyond the panel's edges.
					var TrueY = (height - (Position / maxValue) * height);
					
					CustomTicGra.Thickness = 1.0;
					
					drawingContext.DrawLine(SecPenGra, new Point(0, TrueY), new Point(width, TrueY));
					// The three lines form a triangle with its tip at (0, TrueY) and its base at x
					// = -width/5, spanning height/3 above and below; with width 100 and height 90
					// the base sits at x=-20 from TrueY-30 to TrueY+30, outside the panel's left
					// edge.
					drawingContext.DrawLine(CustomTicGra, new Point(0 - width / TicDivX, TrueY - height / TicDivY), new Point(0, TrueY));
					drawingContext.DrawLine(CustomTicGra, new Point(0 - width / TicDivX, TrueY - height / TicDivY), new Point(0 - width / TicDivX, TrueY + height / TicDivY));
					drawingContext.DrawLine(CustomTicGra, new Point(0 - width / TicDivX, TrueY + height / TicDivY), new Point(0, TrueY));
				}
			}
			
			// Bounds are drawn after the custom graduations, so they paint over them; an empty
			// list draws nothing.
			if(CodingBounds != null)
			{
				foreach(var Position in CodingBounds)
				{
					// Same value-to-y mapping as the custom graduations, drawn as a 2px line with
					// no marker.
					var TrueY = (height - (Position / maxValue) * height);
					
					drawingContext.DrawLine(BoundTicGra, new Point(0, TrueY), new Point(width, TrueY));
				}
			}
		}
	}
}

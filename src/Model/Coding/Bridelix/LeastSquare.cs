namespace Cascade.Model.Coding.Bridelix
{
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Linq;
							
	//
	// This class performs a least square fit to a set of points in a 2D
	// diagram to find a linear dependency between the x-axis and y-axis.
	//
	// Measurements:
	// Needle lift vs. Injection quantity
	// Needle lift vs. Voltage
	//
	public class LeastSquare
	{
		/// <summary>
		/// Stays 0.0 when the constructor gets a null list; only a real fit sets it.
		/// </summary>
		public double Slope;
		public double Offset;
		#region Constructor
		
		//
		// Constructor: Default
		//
		public LeastSquare()
		{
			//
			// Get rid of NaN values by setting
			// the fit result to 0.0:
			//
			Slope = 0.0;
			Offset = 0.0;
		}		
			
		//
		// Constructor: Points
		//
		// The constructor calculates a linear dependency in the usual y = m * x + t format.
		//
		// <param name="points"> List of points (at least two points are required)</param>
		//
		public LeastSquare(List<Point> points)
		{
			//
			// Get rid of NaN values by setting
			// the fit result to 0.0:
			//
			Slope = 0.0;
			Offset = 0.0;
			
			if (points == null)
				return;
			// A single point gives no slope; zero points would make Average throw, so both are
			// rejected here.
			if (points.Count <= 1)
				throw new ArgumentOutOfRangeException(nameof(points));
			
			double average_x = points.Average(a => a.X);
			double average_y = points.Average(a => a.Y);
			// Slope = sum((x-ax)(y-ay)) / sum((x-ax)^2). Example: (0,1),(1,3),(2,5) gives ax=1,
			// ay=3, slope 4/2 = 2, offset 1.
			double slope = points.Sum(a => (a.X - average_x) * (a.Y - average_y))
				/ points.Sum(a => (a.X - average_x) * (a.X - average_x));
			// Written as a negated comparison so that NaN (all x equal, 0/0) also takes this
			// branch, not just an exact zero.
			if (!(Math.Abs(slope) > 0.0))
			{
				//
				// 1. If there is no slope ('m') p' is equal to average_x for
				//    the fit.
				// 2. If it is not defined (i.e. NaN) the same applies and
				//    Slope is simplified to 0.0.
				//
				Offset = average_x;
				Slope = 0.0;
				return;
			}
			else
			{
				Slope = slope;
				Offset = average_y - slope * average_x;
			}
		}
		
		//
		// Get a least square fit for the points whose y value lies between the minimum and maximum limit
		//
		public LeastSquare(List<Point> points, double min_limit, double max_limit) : this(FilterPoints(points, min_limit, max_limit))
		{	
		}
				
		/// <summary>
		/// The limits apply to Y only; a point on either limit is kept.
		/// </summary>
		static List<Point> FilterPoints(List<Point> points, double min_limit, double max_limit)
		{
			List<Point> return_points = new List<Point>();
			foreach (Point point in points)
			{
				if (point.Y >= min_limit && point.Y <= max_limit)
				{
					return_points.Add(point);
				}

			}

			//
			// Make sure that there remained at least two points in the
			// input sequence by adding the next points above the
			// maximum limit.
			//
			while (return_points.Count < 2)
			{
				int next_index = points.FindIndex(a => a.Y > max_limit);
				if (next_index < 0)
					break;
				Point next_point = points[next_index];
				return_points.Add(next_point);
				max_limit = next_point.Y;
			}
			return return_points;

		}

		#endregion
		#region Methods
		
		//
		// Method: Get line width for a certain Q value
		//
		// <param name="Q"> quantity </param>
		//
		// <returns> width </returns>
		//
		public double GetWidth(double Q)
		{
            // Matches the zero slope case in the constructor, where Offset holds average_x.
            if (!(Slope == 0.0))
			{
				// Example: slope 2, offset 1, Q=5 gives width 2.
				return (Q - Offset) / Slope;
			}
			else
			{
				//
				// We want to find the x (Q) value for a certain y:
				// y = m * x + p <==> x = (y - p) / m
				//
				// If m is zero we want to return the position of p' only.
				//
				return Offset;
			}
		}

		//
		// Method: Gets quantity for a certain width
		//
		// <param name="Width"> width </param>
		//
		// <returns> quantity </returns>
		//
		public double GetQ(double Width)
		{
			// With zero slope this returns Offset, which after a flat or NaN fit is average_x, not
			// a y value.
			double Q = Slope * Width + Offset;
			return Q;
		}
		#endregion		
	}
}

/*
 * Draws a WPF chart of traces, each made of an optional band between a lower and an upper bound
 * plus result lines, with a grid, axis labels and one label per trace. DataHasChanged is the
 * single layout pass: it works out the data bounds, picks the visible window from the zoom and
 * scroll state, converts data to pixel coordinates and replaces the lines and labels lists that
 * the XAML binds to. A pass runs when a dependency property changes, when a zoom command runs,
 * when a scroller moves far enough, and on the timer tick that follows a resize. The zoom fields,
 * the scroller properties, sizeX/sizeY and ratioX/ratioY are shared state that each pass reads and
 * updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Cascade.ViewModel;

namespace Cascade.View
{
    /// <summary>
    /// Interaction logic for ChartControl.xaml
    /// </summary>
    public partial class ChartControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Every dependency property here shares OnDependencyPropertyChanged, so setting any of
        /// them reruns the full layout pass.
        /// </summary>
        public static readonly DependencyProperty StartFromZeroProperty =
            DependencyProperty.Register("StartFromZero", typeof(bool), typeof(ChartControl), new PropertyMetadata(false, OnDependencyPropertyChanged));

        public static readonly DependencyProperty MaxXProperty =
            DependencyProperty.Register("MaxX", typeof(double), typeof(ChartControl), new PropertyMetadata(0d, OnDependencyPropertyChanged));
        
        public static readonly DependencyProperty MaxYProperty =
            DependencyProperty.Register("MaxY", typeof(double), typeof(ChartControl), new PropertyMetadata(0d, OnDependencyPropertyChanged));
        
        public static readonly DependencyProperty ScaleButtonsProperty =
            DependencyProperty.Register("ScaleButtons", typeof(Visibility), typeof(ChartControl), new PropertyMetadata(Visibility.Hidden, OnDependencyPropertyChanged));

        /// <summary>
        /// Only assigning a new list reaches the change callback; adding items to the current list
        /// does not redraw.
        /// </summary>
        public static readonly DependencyProperty TracesCollectionProperty =
            DependencyProperty.Register("TracesCollection", typeof(List<TraceWithBounds>), typeof(ChartControl), new PropertyMetadata(new List<TraceWithBounds>(), OnDependencyPropertyChanged));

        /// <summary>
        /// Layout tuning values are read from EmbeddedData once, when the type is initialized, and
        /// stay fixed afterwards.
        /// </summary>
        private static readonly int MinimumPointSpacing = EmbeddedData.GetInt(9);
        private static readonly int GridDivisions = EmbeddedData.GetInt(14);
        private static readonly int InitialRedrawDelayMilliseconds = EmbeddedData.GetInt(15);
        private static readonly int RedrawDelayMilliseconds = EmbeddedData.GetInt(16);
        private static readonly double ScrollThresholdDivisor = EmbeddedData.GetDouble(10);
        private static readonly double GridLabelOffsetY = EmbeddedData.GetDouble(10);
        private static readonly double GridLabelOffsetX = EmbeddedData.GetDouble(11);
        private static readonly double DefaultGraphXmax = EmbeddedData.GetDouble(18);
        private static readonly double DefaultGraphYmax = EmbeddedData.GetDouble(19);
        private static readonly double MinimumGridRange = EmbeddedData.GetDouble(20);
        private static readonly double GridLabelLeft = EmbeddedData.GetDouble(21);

        /// <summary>
        /// The four zoom commands are created in the constructor and are not reassigned anywhere in
        /// this class.
        /// </summary>
        public ICommand PlusXCommand
        {
            get;
            private set;
        }
        public ICommand PlusYCommand
        {
            get;
            private set;
        }
        public ICommand MinusXCommand
        {
            get;
            private set;
        }
        public ICommand MinusYCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Defers the redraw after a resize; see StartRedrawTimer and RedrawTimer_Tick for how its
        /// interval changes.
        /// </summary>
        private DispatcherTimer redrawTimer;

        /// <summary>
        /// Each layout pass builds new lists and assigns them through the properties below, so
        /// bindings learn of the change through PropertyChanged instead of through changes to the
        /// collections.
        /// </summary>
        private List<LabelWithCoordinates> labelsCollection;
        private List<LabelWithCoordinates> graphLabelsCollection;
        private List<PointCollection> graphAxisCollection;
        private List<IChartLineCollection> graphLinesCollection;

        // Bounds of the zoom window
        private double xmaxZoom, xminZoom, ymaxZoom, yminZoom;
        /// <summary>
        /// Center and half-range of the zoom window per axis; EnsureZoomInitialized sets them once
        /// from the data, then each zoom command halves or doubles only the half-range.
        /// </summary>
        private double halfRangeY = 0d, halfRangeX = 0d, centerY = 0d, centerX = 0d;
        private bool zoomInitialized = false;

        /// <summary>
        /// Scrollbar state exposed for binding; UpdateScrollers recomputes the limits and window
        /// sizes on every pass that has at least one trace with bounds.
        /// </summary>
        private double scrollbarWindowX, scrollbarWindowY;
        private double scrollerX, scrollerY;
        private double scrollerXmin, scrollerXmax, scrollerYmin, scrollerYmax;

        /// <summary>
        /// Pixel size of the graphItems element, captured in OnRenderSizeChanged; both stay 0 until
        /// the first size change.
        /// </summary>
        private double sizeX, sizeY;
        /// <summary>
        /// graphXmin..graphYmax is the window currently shown, in data units; the *Range fields are
        /// the union of all trace bounds, which zoom and scroll do not change.
        /// </summary>
        private double graphXmin, graphXmax, graphYmin, graphYmax;
        private double graphXminRange, graphXmaxRange, graphYminRange, graphYmaxRange;
        /// <summary>
        /// A single margin value in pixels, used for both axes.
        /// </summary>
        private int marginX = EmbeddedData.GetInt(14);
        /// <summary>
        /// Data units per pixel on each axis; they stay 1 until the first pass that finds trace
        /// bounds.
        /// </summary>
        private double ratioX = 1d, ratioY = 1d;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The commands are created before InitializeComponent so they already exist when the XAML
        /// bindings resolve.
        /// </summary>
        public ChartControl()
        {
            this.PlusXCommand = new RelayCommand(ZoomInX);
            this.MinusXCommand = new RelayCommand(ZoomOutX);
            this.PlusYCommand = new RelayCommand(ZoomInY);
            this.MinusYCommand = new RelayCommand(ZoomOutY);
            
            InitializeComponent();
            // Bindings inside chartarea resolve against this control, which is where the lines,
            // labels, scroller and command properties live.
            chartarea.DataContext = this;

            // The timer delays the redraw once the control has been resized
            redrawTimer = new DispatcherTimer();
            // The first redraw after a resize waits InitialRedrawDelayMilliseconds;
            // RedrawTimer_Tick replaces this interval for later resizes.
            redrawTimer.Interval = new TimeSpan(0, 0, 0, 0, InitialRedrawDelayMilliseconds);
            redrawTimer.Tick += RedrawTimer_Tick;
            redrawTimer.IsEnabled = false;

            // Starts with empty lists so bindings have a non-null source before the first layout
            // pass.
            LinesCollectionInternal = new List<IChartLineCollection>();
            LabelsCollection = new List<LabelWithCoordinates>();
            GraphLabelsCollection = new List<LabelWithCoordinates>();
            AxisCollectionInternal = new List<PointCollection>();
        }

        public List<LabelWithCoordinates> LabelsCollection 
        {
            get 
            {
                return labelsCollection;
            }
            private set
            {
                labelsCollection = value;
                OnPropertyChanged(nameof(LabelsCollection));
            }
        }

        public List<LabelWithCoordinates> GraphLabelsCollection
        {
            get
            {
                return graphLabelsCollection;
            }
            private set 
            {
                graphLabelsCollection = value;
                OnPropertyChanged(nameof(GraphLabelsCollection));
            }
        }

        public List<PointCollection> AxisCollectionInternal
        {
            get
            {
                return graphAxisCollection;
            }
            private set 
            {
                graphAxisCollection = value;
                OnPropertyChanged(nameof(AxisCollectionInternal));
            }
        }

        public List<IChartLineCollection> LinesCollectionInternal
        {
            get
            {
                return graphLinesCollection;
            }
            private set 
            {
                graphLinesCollection = value;
                OnPropertyChanged(nameof(LinesCollectionInternal));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber detaching between the null
            // check and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Dependency property bindings

        #region Direct dependency property implementations
        public bool StartFromZero
        {
            get
            {
                return (bool) GetValue(StartFromZeroProperty);
            }
            set
            {
                SetValue(StartFromZeroProperty, value);
            }
        }

        public double MaxX
        {
            get
            {
                return (double)GetValue(ChartControl.MaxXProperty);
            }
            set
            {
                SetValue(ChartControl.MaxXProperty, value);
            }
        }

        public double MaxY
        {
            get
            {
                return (double)GetValue(ChartControl.MaxYProperty);
            }
            set
            {
                SetValue(ChartControl.MaxYProperty, value);
            }
        }

        public Visibility ScaleButtons
        {
            get
            {
                return (Visibility)GetValue(ChartControl.ScaleButtonsProperty);
            }
            set
            {
                SetValue(ChartControl.ScaleButtonsProperty, value);
            }
        }

        public List<TraceWithBounds> TracesCollection
        {
            get
            {
                return (List<TraceWithBounds>)GetValue(ChartControl.TracesCollectionProperty);
            }
            set
            {
                SetValue(ChartControl.TracesCollectionProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Called when the value of a dependency property changes, as we have bindings to these.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void OnDependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by every property, so d is cast back to the owning
            // instance before that chart is redrawn.
            ChartControl c = (ChartControl)d;
            // Redraw the traces.
            c.DataHasChanged();
        }
        #endregion

        private void RedrawTimer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer makes each tick a one-shot redraw. From now on the interval is
            // two seconds plus RedrawDelayMilliseconds, so only the first resize uses the shorter
            // initial delay.
            redrawTimer.IsEnabled = false;
            redrawTimer.Interval = new TimeSpan(0, 0, 0, 2, RedrawDelayMilliseconds);
            DataHasChanged();
        }

        #region Scrollers

        public double ScrollbarWindowX
        {
            get
            {
                return scrollbarWindowX;
            }
            set
            {
                // A negative window width is stored as 0.
                scrollbarWindowX = value > 0d ? value : 0d;
                OnPropertyChanged(nameof(ScrollbarWindowX));
            }
        }

        public double ScrollbarWindowY
        {
            get
            {
                return scrollbarWindowY;
            }
            set
            {
                scrollbarWindowY = value;
                OnPropertyChanged(nameof(ScrollbarWindowY));
            }
        }

        public double ScrollerX
        {
            get
            {
                return scrollerX;
            }
            set
            {
                // Ignore movements smaller than a tenth of the window
                if (Math.Abs(scrollerX - value) < ScrollbarWindowX / ScrollThresholdDivisor) return;

                scrollerX = value;
                // The layout pass runs before the change notification, so listeners see the
                // scroller value only after the window has already shifted to it.
                DataHasChanged();
                OnPropertyChanged(nameof(ScrollerX));
            }
        }

        public double ScrollerY
        {
            get
            {
                return scrollerY;
            }
            set
            {
                // Ignore movements smaller than a tenth of the window
                if (Math.Abs(scrollerY - value) < ScrollbarWindowY / ScrollThresholdDivisor) return;

                scrollerY = value;
                DataHasChanged();
                OnPropertyChanged(nameof(ScrollerY));
            }
        }

        public double ScrollerXmin
        {
            get
            {
                return scrollerXmin;
            }
            set
            {
                scrollerXmin = value;
                OnPropertyChanged(nameof(ScrollerXmin));
            }
        }

        public double ScrollerXmax
        {
            get
            {
                return scrollerXmax;
            }
            set
            {
                scrollerXmax = value;
                OnPropertyChanged(nameof(ScrollerXmax));
            }
        }

        public double ScrollerYmin
        {
            get
            {
                return scrollerYmin;
            }
            set
            {
                scrollerYmin = value;
                OnPropertyChanged(nameof(ScrollerYmin));
            }
        }

        public double ScrollerYmax
        {
            get
            {
                return scrollerYmax;
            }
            set
            {
                scrollerYmax = value;
                OnPropertyChanged(nameof(ScrollerYmax));
            }
        }

        // True when the zoom window is narrower than the data
        private bool IsScrollableX
        {
            get
            {
                return xmaxZoom - xminZoom < graphXmaxRange - graphXminRange;
            }
        }

        // True when the zoom window is lower than the data
        private bool IsScrollableY
        {
            get
            {
                return ymaxZoom - yminZoom < graphYmaxRange - graphYminRange;
            }
        }

        #endregion

        // Calculates all the bounds of the traces and sets up the bounds for everything,
        // also sets up the axis lines, the axis labels and the readout labels.
        private void DataHasChanged()
        {
            // The lines and labels are collected in local lists and published together at the end,
            // so bindings never see a half-built frame; each early return leaves the previous
            // lists, or the nulls set on resize, in place.
            List<IChartLineCollection> lines = new List<IChartLineCollection>();
            List<LabelWithCoordinates> gridLabels = new List<LabelWithCoordinates>();
            List<LabelWithCoordinates> traceLabels = new List<LabelWithCoordinates>();

            if (TracesCollection == null)
                return;

            // First, calculate the bounds. If there are no traces, fall back to the default limits.
            if (TracesCollection.Count() < 1)
            {
                // With an empty trace list only the frame and grid are drawn, over the default
                // range; ratioX and ratioY keep their values from the previous pass.
                graphXmax = DefaultGraphXmax;
                graphYmax = DefaultGraphYmax;
                graphXmin = 0;
                graphYmin = 0;
            }
            else
            {
                List<PlotBounds> allTraceBounds = new List<PlotBounds>();

                foreach (TraceWithBounds tr in TracesCollection) {
                    PlotBounds bounds = BoundsForTrace(tr);

                    // A trace with no band and no normally scaled result points yields null and
                    // adds nothing to the bounds.
                    if (bounds != null) allTraceBounds.Add(BoundsForTrace(tr));
                }

                if (allTraceBounds.Count < 1) 
                    return;

                // BoundsForTrace stores the largest X in MinY and the smallest Y in MaxX, so
                // reading MinY here gives the overall maximum X and reading MaxX gives the overall
                // minimum Y.
                graphXminRange = allTraceBounds.Min(bound => bound.MinX);
                graphXmaxRange = allTraceBounds.Max(bound => bound.MinY);
                graphYminRange = allTraceBounds.Min(bound => bound.MaxX);
                graphYmaxRange = allTraceBounds.Max(bound => bound.MaxY);
                graphXmin = graphXminRange;
                graphXmax = graphXmaxRange;
                graphYmin = graphYminRange;
                graphYmax = graphYmaxRange;
                
                // Pins the left edge at 0 while keeping the data maximum; the zoom override just
                // below takes precedence.
                if (StartFromZero) graphXmin = 0;

                // If the user has zoomed, override the above
                if (zoomInitialized)
                {
                    graphXmax = xmaxZoom;
                    graphYmax = ymaxZoom;
                    graphXmin = xminZoom;
                    graphYmin = yminZoom;
                }

                double axisRangeX = graphXmax - graphXmin;
                double axisRangeY = graphYmax - graphYmin;

                // Converts the window span into data units per pixel over the width left after the
                // margin. For example, a span of 100 over 500 usable pixels gives 0.2 units per
                // pixel.
                ratioX = axisRangeX / (sizeX - marginX);
                ratioY = axisRangeY / (sizeY - marginX);

                // UpdateScrollers needs the ratios just computed, and it must run before the
                // scroll shift below, because it may move ScrollerX or ScrollerY up to their
                // minimums.
                UpdateScrollers();

                if (zoomInitialized)
                {
                    if (IsScrollableX)
                    {
                        // When zoomed narrower than the data, the window keeps its width but its
                        // left edge moves to ScrollerX. For example, window 2.5..7.5 with
                        // ScrollerX 4 gives diff 1.5 and a window of 4..9.
                        var diffWindX = ScrollerX - graphXmin;
                        graphXmax += diffWindX;
                        graphXmin += diffWindX;
                    }

                    if (IsScrollableY)
                    {
                        // On the Y axis the scroller sets the top edge, so the window moves until
                        // graphYmax equals ScrollerY.
                        var diffWindY = ScrollerY - graphYmax;
                        graphYmax += diffWindY;
                        graphYmin += diffWindY;
                    }
                }

                foreach (TraceWithBounds tr in TracesCollection) {
                    // First draw the global trace borders.
                    if (IsGlobalMaxMin(tr))
                    {
                        // The lower bound runs left to right and the upper bound is reversed to
                        // run right to left, so joining them traces the band outline as one closed
                        // path for the filled polygon.
                        PointCollection forward = ConvertToDrawingCoordinates(tr.LowerBoundTrace);
                        PointCollection back = ConvertToDrawingCoordinates(new PointCollection(tr.UpperBoundTrace.Reverse()));

                        BoundsLinesCollection forwardLines = new BoundsLinesCollection();
                        forwardLines.Collection = forward;
                        lines.Add(forwardLines);
                        BoundsLinesCollection backLines = new BoundsLinesCollection();
                        backLines.Collection = back;
                        lines.Add(backLines);

                        BoundsPolygonsCollection internalPolygons = new BoundsPolygonsCollection();
                        internalPolygons.TraceColor = tr.GlobalTraceColor;
                        internalPolygons.Collection = new PointCollection(forward.Concat(back));

                        lines.Add(internalPolygons);
                    }

                    // Then draw the result traces.
                    foreach (ResultTrace rt in tr.ResultTraces)
                    {
                        ResultLinesCollection newResultLinesCollection = new ResultLinesCollection();
                        // A null trace gives a null Collection, because
                        // ConvertToDrawingCoordinates returns null for null input.
                        newResultLinesCollection.Collection = ConvertToDrawingCoordinates(rt.Trace);
                        newResultLinesCollection.TraceColor = rt.TraceColor;
                        newResultLinesCollection.TracePattern = GetRenderingLineType(rt.TraceType);
                        lines.Add(newResultLinesCollection);
                    }

                    // If we should draw a trace label, do so
                    System.Windows.Point? boundPoint = NeededCursorPositionForTrace(tr);

                    if (boundPoint.HasValue)
                    {
                        // draw at that position a trace label                        
                        traceLabels.Add(new LabelWithCoordinates(tr.TraceLabel, boundPoint.Value.X, boundPoint.Value.Y));
                    }
                }
            }

            // Now draw the drawing area lines
            AxisLinesCollection areaBounds = new AxisLinesCollection();
            // Five points close the rectangle around the whole drawing area, with the last point
            // repeating the first.
            areaBounds.Collection = new PointCollection();
            areaBounds.Collection.Add(new System.Windows.Point(0, sizeY));
            areaBounds.Collection.Add(new System.Windows.Point(0, 0));
            areaBounds.Collection.Add(new System.Windows.Point(sizeX, 0));
            areaBounds.Collection.Add(new System.Windows.Point(sizeX, sizeY));
            areaBounds.Collection.Add(new System.Windows.Point(0, sizeY));
            lines.Add(areaBounds);

            // Next, calculate the offsets in order to draw the grid

            int numMin = GridDivisions;

            // gRx and gRy are the pixel extents divided by GridDivisions, rounded down. They are
            // zero on an axis shorter than GridDivisions minus the margin, and the grid for that
            // axis is then skipped.
            double gRx = Math.Floor((sizeX + marginX) / numMin);
            double gRy = Math.Floor((sizeY + marginX) / numMin);

            // The span, plus the margin converted to data units, is divided by gRx; the result is
            // rounded to one significant digit below to give the grid step in data units.
            double axisX = (Math.Abs(graphXmax - graphXmin) + marginX * ratioX) / gRx;
            double axisY = (Math.Abs(graphYmax - graphYmin) + marginX * ratioY) / gRy;

            // A step below MinimumGridRange ends the pass before anything is published, so the
            // previous lines and labels remain on screen.
            if (axisX < MinimumGridRange) return;
            if (axisY < MinimumGridRange) return;

            // Draw X axis first

            if (gRx != 0)
            {
                int iterateX = 0;
                double spacingX = RoundToSignificantDigits(axisX, 1);
                // The first vertical line sits at the largest multiple of the step at or below the
                // left edge. It can fall left of the area, and such lines are skipped without
                // being drawn.
                double fixedGridGraphX = FlooringMethod(graphXmin, spacingX);
                // Skipped lines count toward GridDivisions, so at most GridDivisions candidate
                // positions are tried.
                while (point2xindex(fixedGridGraphX + iterateX * spacingX) < sizeX && iterateX < GridDivisions)
                {
                    if (point2xindex(fixedGridGraphX + iterateX * spacingX) < 0)
                    {
                        iterateX++;
                        continue;
                    }

                    GridLineCollection gridLine = new GridLineCollection();
                    gridLine.Collection = new PointCollection();
                    gridLine.Collection.Add(new System.Windows.Point(point2xindex(fixedGridGraphX + iterateX * spacingX), sizeY));
                    gridLine.Collection.Add(new System.Windows.Point(point2xindex(fixedGridGraphX + iterateX * spacingX), 0));
                    // X labels use the default ToString of the value and are shifted left by
                    // GridLabelOffsetX so they sit around the line.
                    gridLabels.Add(new LabelWithCoordinates((fixedGridGraphX + iterateX * spacingX).ToString(), point2xindex(fixedGridGraphX + iterateX * spacingX) - GridLabelOffsetX, sizeY));

                    lines.Add(gridLine);
                    iterateX++;
                }
            }

            // Next, draw Y axis

            if (gRy != 0 && axisY > 0)
            {
                int iterateY = 0;
                double spacingY = RoundToSignificantDigits(axisY, 1);
                // Y lines start at the first multiple of the step at or above the top edge and
                // step downward. For example, a top of 7.3 with step 2 starts at 8, then 6, 4, and
                // so on.
                double fixedGridGraphY = FlooringMethod(graphYmax, spacingY);
                if (fixedGridGraphY < graphYmax) fixedGridGraphY += spacingY;
                while (point2yindex(fixedGridGraphY - iterateY * spacingY) < sizeY && iterateY < GridDivisions)
                {
                    var valueYReaded = point2yindex(fixedGridGraphY - iterateY * spacingY);
                    if (point2yindex(fixedGridGraphY - iterateY * spacingY) > sizeY)
                    {
                        iterateY++;
                        continue;
                    }
                    GridLineCollection gridLine = new GridLineCollection();
                    gridLine.Collection = new PointCollection();
                    // point2xindex(graphXmin) always maps to pixel 0, so each horizontal line
                    // spans the full width.
                    gridLine.Collection.Add(new System.Windows.Point(point2xindex(graphXmin), valueYReaded));
                    gridLine.Collection.Add(new System.Windows.Point(sizeX, valueYReaded));
                    // Y labels use fixed-point format with the current culture's default number of
                    // decimals and are drawn at the constant GridLabelLeft position.
                    gridLabels.Add(new LabelWithCoordinates((fixedGridGraphY - iterateY * spacingY).ToString("F"), GridLabelLeft, valueYReaded - GridLabelOffsetY));

                    lines.Add(gridLine);
                    iterateY++;
                }
            }

            // Each collection is assigned once, so each raises one PropertyChanged per pass.
            LinesCollectionInternal = lines;
            LabelsCollection = gridLabels;
            GraphLabelsCollection = traceLabels;
        }

        #region Zoom and redraw timer

        private void StartRedrawTimer()
        {
            // An enabled timer is left alone, so further resizes do not restart the countdown. The
            // redraw fires one interval after the first resize of a burst and uses whatever size
            // was captured last.
            if (!redrawTimer.IsEnabled)
            {
                redrawTimer.IsEnabled = true;
            }
        }

        // Sets up the zoom window from the data bounds the first time the user zooms
        private void EnsureZoomInitialized()
        {
            // Zooming starts from the full data range, not from a StartFromZero or scrolled
            // window. For example, data from 0 to 10 gives center 5 and half-range 5.
            if (zoomInitialized) return;

            zoomInitialized = true;

            centerX = graphXmaxRange - (graphXmaxRange - graphXminRange) / 2;
            halfRangeX = graphXmaxRange - centerX;
            centerY = graphYmaxRange - (graphYmaxRange - graphYminRange) / 2;
            halfRangeY = graphYmaxRange - centerY;

            xmaxZoom = graphXmaxRange;
            xminZoom = graphXminRange;
            ymaxZoom = graphYmaxRange;
            yminZoom = graphYminRange;
        }

        private void ZoomOutY(object parameter)
        {
            EnsureZoomInitialized();
            // Zoom is always about the data center fixed at initialization. For example,
            // half-range 5 around center 5 becomes 10, a window of -5..15.
            halfRangeY *= 2;
            ymaxZoom = centerY + halfRangeY;
            yminZoom = centerY - halfRangeY;
            DataHasChanged();
        }

        private void ZoomInY(object parameter)
        {
            EnsureZoomInitialized();
            // Halving the half-range narrows the window about the same center. For example, 0..10
            // becomes 2.5..7.5.
            halfRangeY /= 2;
            ymaxZoom = centerY + halfRangeY;
            yminZoom = centerY - halfRangeY;
            DataHasChanged();
        }

        private void ZoomOutX(object parameter)
        {
            EnsureZoomInitialized();
            halfRangeX *= 2;
            xmaxZoom = centerX + halfRangeX;
            xminZoom = centerX - halfRangeX;
            DataHasChanged();
        }

        private void ZoomInX(object parameter)
        {
            EnsureZoomInitialized();
            halfRangeX /= 2;
            xmaxZoom = centerX + halfRangeX;
            xminZoom = centerX - halfRangeX;
            DataHasChanged();
        }

        #endregion

        #region Scroller limits

        private void UpdateScrollers()
        {
            // When the zoom window is narrower than the data, the scroller spans the full data
            // range; otherwise it spans the current window.
            if (IsScrollableX)
            {
                ScrollerXmax = graphXmaxRange;
                ScrollerXmin = graphXminRange;
            }
            else
            {
                ScrollerXmax = graphXmax;
                ScrollerXmin = graphXmin;
            }

            if (IsScrollableY)
            {
                ScrollerYmax = graphYmaxRange;
                ScrollerYmin = graphYminRange;
            }
            else
            {
                ScrollerYmax = graphYmax;
                ScrollerYmin = graphYmin;
            }

            // The maximum X is reduced by the drawable width converted to data units, and the
            // maximum Y is raised by the margin in data units.
            ScrollerXmax = ScrollerXmax - (sizeX - marginX / 2) * ratioX;
            ScrollerYmax = ScrollerYmax + marginX * ratioY;

            if (zoomInitialized)
            {
                // Once zoomed, the scrollbar thumb size follows the zoom span and ignores
                // StartFromZero.
                ScrollbarWindowY = halfRangeY * 2;
                ScrollbarWindowX = halfRangeX * 2;
            }
            else
            {
                ScrollbarWindowX = graphXmax - graphXmin;
                ScrollbarWindowY = graphYmax - graphYmin;
            }

            // These go through the setters, so a clamp larger than the move threshold runs
            // DataHasChanged again from inside the current pass.
            if (ScrollerX < ScrollerXmin)
                ScrollerX = ScrollerXmin;
            if (ScrollerY < ScrollerYmin)
                ScrollerY = ScrollerYmin;
        }

        #endregion

        #region Perform data measuring and provide borders

        // Convert the list of points of a trace to drawing coordinates, leaving out points far outside
        // the drawing area and points too close to the previous one.
        private PointCollection ConvertToDrawingCoordinates(PointCollection prCloudZero)
        {
            // Null input returns null instead of an empty collection, and callers pass that
            // through to the line collections.
            if (prCloudZero == null) return null;

            PointCollection plotCoordinates = new PointCollection();
            // lastX starts at pixel 0, so a first point drawn within MinimumPointSpacing pixels of
            // the left edge is dropped as well.
            double lastX = 0;
            int minimumSpacing = MinimumPointSpacing;

            foreach (System.Windows.Point point in prCloudZero)
            {
                double drawX = point2xindex(point.X);
                double drawY = point2yindex(point.Y);

                // Points are kept within one area size beyond each edge, so lines that leave the
                // area still point toward their next point. The spacing test looks only at the x
                // distance, so points stacked at nearly the same x collapse to the first one kept.
                bool skip = drawX > sizeX * 2 || drawX < -sizeX || drawY < -sizeY || drawY > sizeY * 2
                    || minimumSpacing > Math.Abs(drawX - lastX);
                if (skip) continue;

                lastX = drawX;
                plotCoordinates.Add(new System.Windows.Point(drawX, drawY));
            }

            return plotCoordinates;
        }

        /// <summary>
        /// A labelled trace is labelled at the last point of its upper bound, or of its first
        /// result when it has no band; null when nothing is to be labelled or the point is off the
        /// drawing.
        /// </summary>
        private System.Windows.Point? NeededCursorPositionForTrace(TraceWithBounds traceWithBounds)
        {
            if (string.IsNullOrEmpty(traceWithBounds.TraceLabel)) return null;
            PointCollection points = IsGlobalMaxMin(traceWithBounds) ? traceWithBounds.UpperBoundTrace : traceWithBounds.ResultTraces?.FirstOrDefault()?.Trace;
            if (points == null || points.Count == 0) return null;
            // The single last point goes through the same filter, so it also comes back empty when
            // it lies within MinimumPointSpacing pixels of the left edge.
            PointCollection drawn = ConvertToDrawingCoordinates(new PointCollection { points[points.Count - 1] });
            return drawn.Count > 0 ? drawn[0] : (System.Windows.Point?)null;
        }

        private bool IsGlobalMaxMin(TraceWithBounds traceWithBounds)
        {
            // Both bound traces must exist and be non-empty; a null trace makes the lifted
            // comparison false rather than throwing.
            return traceWithBounds.LowerBoundTrace?.Count > 0 && traceWithBounds.UpperBoundTrace?.Count > 0;
        }

        // Generates the bounding box for a trace in traceWithBounds
        private PlotBounds BoundsForTrace(TraceWithBounds traceWithBounds)
        {
            PointCollection maxMin = new PointCollection();
            bool hasGlobalBounds = IsGlobalMaxMin(traceWithBounds);

            if (hasGlobalBounds)
            {
                // Both band edges are merged with the normally scaled results, so the bounds cover
                // the whole band.
                maxMin = new PointCollection(maxMin.Concat(traceWithBounds.LowerBoundTrace));
                maxMin = new PointCollection(maxMin.Concat(traceWithBounds.UpperBoundTrace));
            }

            foreach (var rt in traceWithBounds.ResultTraces)
            {
                // Only traces with the normal scaling mode contribute to the range. Other traces
                // are drawn but can fall outside the view.
                if (rt.TraceScalingMode == TraceScaling.TRACE_SCALING_NORMAL)
                {
                    maxMin = new PointCollection(maxMin.Concat(rt.Trace));
                }
            }

            if (maxMin.Count < 1) return null;

            PlotBounds bounds = new PlotBounds();
            // MinY receives the largest X and MaxX the smallest Y; DataHasChanged reads these
            // fields back in the same crossed way.
            bounds.MinY = maxMin.Max(p => p.X);
            bounds.MinX = maxMin.Min(p => p.X);
            bounds.MaxY = maxMin.Max(p => p.Y);
            bounds.MaxX = maxMin.Min(p => p.Y);
            return bounds;
        }

        #endregion

        #region Convenience/utility methods

        private static double RoundToSignificantDigits(double value, int digits)
        {
            if (value == 0) return 0;

            // scale is the power of ten just above the value's magnitude. For example, 437 gives
            // scale 1000, and 0.437 rounded to 1 digit gives 0.4, so the result is 400; 0.0437
            // gives scale 0.1 and a result of 0.04.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1);
            return scale * Math.Round(value / scale, digits < 0 ? 0 : digits);
        }

        /// <summary>
        /// The largest multiple of the spacing at or below the value: the first grid line.
        /// </summary>
        private static double FlooringMethod(double value, double spacing)
        {
            // Math.Floor rounds toward negative infinity, so negative values move away from zero.
            // For example, -7 with spacing 2 gives -8.
            return Math.Floor(value / spacing) * spacing;
        }

        private static double RoundToResolution(double value, double resolution)
        {
            if (value == 0) return 0;

            // The digit count grows with the value-to-resolution ratio. For example, 123.456 at
            // resolution 0.1 gives round(log10 1234.56) + 1 = 4 digits, which yields 123.5.
            int digits = (int)Math.Round(Math.Log10(Math.Abs(value / resolution))) + 1;
            return RoundToSignificantDigits(value, digits);
        }
        
        #endregion

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Clearing the bindings hides the geometry drawn for the old size until the delayed
            // redraw publishes new lists.
            LinesCollectionInternal = null;
            GraphLabelsCollection = null;
            LabelsCollection = null;

            // The size is taken from the graphItems element, not from the control, so the drawing
            // fills that inner element.
            sizeX = graphItems.ActualWidth;
            sizeY = graphItems.ActualHeight;

            StartRedrawTimer();
        }

        //---------------------------------------------Drawing methods-------------------------------

        #region Plotting statements

        double point2xindex(double point) => Math.Round((point - graphXmin) / ratioX, 0);
        /// <summary>
        /// Y is flipped, so larger values sit higher on screen. For example, with graphYmin 0,
        /// ratioY 0.5 and sizeY 400, a value of 10 maps to pixel 380.
        /// </summary>
        double point2yindex(double point) => Math.Round(sizeY - (point - graphYmin) / ratioY, 0);

        #endregion

        #region convenience methods that check things method  

        // Sets the line type for the chart lines
        private string GetRenderingLineType(TraceType type)
        {
            // The resulting string goes into TracePattern. Dashed traces map to "Dotted", and any
            // other type, including unlisted ones, falls back to "Normal".
            switch (type)
            {
                case TraceType.TRACE_TYPE_LINE:
                    return "Normal";
                case TraceType.TRACE_TYPE_DASHED:
                    return "Dotted";
                default:
                    return "Normal";
            }
        }

        #endregion
    }
}

/*
 * Groups result traces under one label and colour, with upper and lower bound point collections
 * whose properties just read and write their backing fields, with no checks or change
 * notification.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Cascade.ViewModel
{
    public class TraceWithBounds
    {
        public string TraceLabel;
        public string GlobalTraceColor;

        public List<ResultTrace> ResultTraces;

        PointCollection _UpperBoundTrace;
        public PointCollection UpperBoundTrace
        {
            get { return _UpperBoundTrace; }
            set { _UpperBoundTrace = value; }
        }

        /// <summary>
        /// This backing field is public, so the lower bound can also be changed without going
        /// through the property.
        /// </summary>
        public PointCollection _LowerBoundTrace;
        public PointCollection LowerBoundTrace
        {
            get { return _LowerBoundTrace; }
            set { _LowerBoundTrace = value; }
        }
    }
}

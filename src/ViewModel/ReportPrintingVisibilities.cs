using System.ComponentModel;

namespace Cascade.ViewModel
{
    public class ReportPrintingVisibilities
    {
        /// <summary>
        /// Every section starts as Visible, so a new instance prints the full report until a
        /// section is switched off.
        /// </summary>
        private ReportPrintingVisibility _IsVisible_Owner
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Client
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_TestplanPressure
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_TestplanPulseWidth
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_TestplanPulsesPerMinute
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_TestplanFlow
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_TestplanOverflow
            = ReportPrintingVisibility.Visible;

        /// <summary>
        /// Injector1 to Injector4 and Code1 to Code4 each cover one numbered position, four in all.
        /// </summary>
        private ReportPrintingVisibility _IsVisible_Injector1
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Injector2
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Injector3
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Injector4
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Code1
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Code2
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Code3
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_Code4
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_ResultsGraph
            = ReportPrintingVisibility.Visible;

        private ReportPrintingVisibility _IsVisible_OverFlows
            = ReportPrintingVisibility.Visible;

        /// <summary>
        /// The setters here only store the value and raise no PropertyChanged, so a binding reading
        /// these properties does not see later changes unless the whole object is replaced.
        /// </summary>
        public ReportPrintingVisibility IsVisible_Owner
        {
            get { return _IsVisible_Owner; }
            set { _IsVisible_Owner = value; }
        }

        public ReportPrintingVisibility IsVisible_Client
        {
            get { return _IsVisible_Client; }
            set { _IsVisible_Client = value; }
        }

        public ReportPrintingVisibility IsVisible_TestplanPressure
        {
            get { return _IsVisible_TestplanPressure; }
            set { _IsVisible_TestplanPressure = value; }
        }

        public ReportPrintingVisibility IsVisible_TestplanPulseWidth
        {
            get { return _IsVisible_TestplanPulseWidth; }
            set { _IsVisible_TestplanPulseWidth = value; }
        }

        public ReportPrintingVisibility IsVisible_TestplanPulsesPerMinute
        {
            get { return _IsVisible_TestplanPulsesPerMinute; }
            set { _IsVisible_TestplanPulsesPerMinute = value; }
        }

        public ReportPrintingVisibility IsVisible_TestplanFlow
        {
            get { return _IsVisible_TestplanFlow; }
            set { _IsVisible_TestplanFlow = value; }
        }

        public ReportPrintingVisibility IsVisible_TestplanOverflow
        {
            get { return _IsVisible_TestplanOverflow; }
            set { _IsVisible_TestplanOverflow = value; }
        }

        public ReportPrintingVisibility IsVisible_Injector1
        {
            get { return _IsVisible_Injector1; }
            set { _IsVisible_Injector1 = value; }
        }

        public ReportPrintingVisibility IsVisible_Injector2
        {
            get { return _IsVisible_Injector2; }
            set { _IsVisible_Injector2 = value; }
        }

        public ReportPrintingVisibility IsVisible_Injector3
        {
            get { return _IsVisible_Injector3; }
            set { _IsVisible_Injector3 = value; }
        }

        public ReportPrintingVisibility IsVisible_Injector4
        {
            get { return _IsVisible_Injector4; }
            set { _IsVisible_Injector4 = value; }
        }

        public ReportPrintingVisibility IsVisible_Code1
        {
            get { return _IsVisible_Code1; }
            set { _IsVisible_Code1 = value; }
        }

        public ReportPrintingVisibility IsVisible_Code2
        {
            get { return _IsVisible_Code2; }
            set { _IsVisible_Code2 = value; }
        }

        public ReportPrintingVisibility IsVisible_Code3
        {
            get { return _IsVisible_Code3; }
            set { _IsVisible_Code3 = value; }
        }

        public ReportPrintingVisibility IsVisible_Code4
        {
            get { return _IsVisible_Code4; }
            set { _IsVisible_Code4 = value; }
        }

        public ReportPrintingVisibility IsVisible_ResultsGraph
        {
            get { return _IsVisible_ResultsGraph; }
            set { _IsVisible_ResultsGraph = value; }
        }

        public ReportPrintingVisibility IsVisible_OverFlows
        {
            get { return _IsVisible_OverFlows; }
            set { _IsVisible_OverFlows = value; }
        }

        /// <summary>
        /// Declared here, but no interface is listed on the class, so binding picks it up only
        /// through code that subscribes to it directly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given; an
        /// explicit empty string is passed through unchanged.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first so that a subscriber removed on another
            // thread between the null check and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            // With no subscribers nothing is raised and no event arguments are allocated.
            if (handler == null)
                return;

            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/*
 * Groups the on/off settings for the sections of a printed report. There is one
 * ReportPrintingVisibility object each for the owner, the client, five test plan values, four
 * injectors, four codes, the results graph and the overflows, plus a PrintAllTests flag. All
 * seventeen objects are created with the instance, each named after the property that exposes it,
 * and the properties hand out or replace these objects directly. A PropertyChanged event with a
 * protected OnPropertyChanged helper lets derived code announce changes; the property setters here
 * do not call it.
 */
using System.ComponentModel;

namespace Cascade.ViewModel
{
    /// <summary>
    /// A plain holder: it validates and persists nothing itself, so whatever object a setter
    /// receives, null included, is what later readers get.
    /// </summary>
    public class ReportPrintingVisibilities
    {
        /// <summary>
        /// Each section keeps its on/off setting in the registry under its property's name; one
        /// with no stored setting starts from the default of ReportPrintingVisibility.
        /// </summary>
        private ReportPrintingVisibility _IsVisible_Owner
            = new ReportPrintingVisibility(nameof(IsVisible_Owner));

        /// <summary>
        /// nameof fixes each name at compile time, so renaming a property also changes the string
        /// passed to its object's constructor; for example, renaming IsVisible_Client to
        /// IsVisible_Customer would hand over "IsVisible_Customer" instead.
        /// </summary>
        private ReportPrintingVisibility _IsVisible_Client
            = new ReportPrintingVisibility(nameof(IsVisible_Client));

        private ReportPrintingVisibility _IsVisible_TestplanPressure
            = new ReportPrintingVisibility(nameof(IsVisible_TestplanPressure));

        private ReportPrintingVisibility _IsVisible_TestplanPulseWidth
            = new ReportPrintingVisibility(nameof(IsVisible_TestplanPulseWidth));

        private ReportPrintingVisibility _IsVisible_TestplanPulsesPerMinute
            = new ReportPrintingVisibility(nameof(IsVisible_TestplanPulsesPerMinute));

        private ReportPrintingVisibility _IsVisible_TestplanFlow
            = new ReportPrintingVisibility(nameof(IsVisible_TestplanFlow));

        /// <summary>
        /// TestplanOverflow here and OverFlows below are separate objects with separate names, so
        /// each is set on its own.
        /// </summary>
        private ReportPrintingVisibility _IsVisible_TestplanOverflow
            = new ReportPrintingVisibility(nameof(IsVisible_TestplanOverflow));

        /// <summary>
        /// Injectors 1 to 4 and, further down, codes 1 to 4 each get their own object, so each can
        /// be set apart from the others.
        /// </summary>
        private ReportPrintingVisibility _IsVisible_Injector1
            = new ReportPrintingVisibility(nameof(IsVisible_Injector1));

        private ReportPrintingVisibility _IsVisible_Injector2
            = new ReportPrintingVisibility(nameof(IsVisible_Injector2));

        private ReportPrintingVisibility _IsVisible_Injector3
            = new ReportPrintingVisibility(nameof(IsVisible_Injector3));

        private ReportPrintingVisibility _IsVisible_Injector4
            = new ReportPrintingVisibility(nameof(IsVisible_Injector4));

        private ReportPrintingVisibility _IsVisible_Code1
            = new ReportPrintingVisibility(nameof(IsVisible_Code1));

        private ReportPrintingVisibility _IsVisible_Code2
            = new ReportPrintingVisibility(nameof(IsVisible_Code2));

        private ReportPrintingVisibility _IsVisible_Code3
            = new ReportPrintingVisibility(nameof(IsVisible_Code3));

        private ReportPrintingVisibility _IsVisible_Code4
            = new ReportPrintingVisibility(nameof(IsVisible_Code4));

        private ReportPrintingVisibility _IsVisible_ResultsGraph
            = new ReportPrintingVisibility(nameof(IsVisible_ResultsGraph));

        private ReportPrintingVisibility _IsVisible_OverFlows
            = new ReportPrintingVisibility(nameof(IsVisible_OverFlows));

        /// <summary>
        /// Every getter and setter below only reads or writes its backing field, with no check and
        /// no change notification on either side.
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
        /// Prints a copy of every step and result of the plan instead of the plan itself.
        /// </summary>
        public bool PrintAllTests { get; set; }

        /// <summary>
        /// Subscribers attach here; OnPropertyChanged is the only code in this class that raises
        /// it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName lets a property setter call OnPropertyChanged() with no argument and
        /// have the compiler pass that property's name, e.g. "IsVisible_Client"; an explicit
        /// argument overrides it.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local first means a subscriber detaching on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            // With no subscribers there is nothing to notify, so it returns before building event
            // arguments.
            if (handler == null)
                return;

            // Handlers run synchronously on the calling thread, with this instance as sender.
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

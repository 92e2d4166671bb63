/*
 * Holds the data for a test report: header fields such as client, owner, date, injector serials
 * and codes, plus the test plan items and a results graph. Most settable properties raise a change
 * notification when set, so views bound to them refresh. The injector code, manufacturer and type
 * fields, and the first three properties, are plain auto-properties that notify nothing. Save
 * writes only the step-result items of TestPlanItems to a caller's stream as tab-separated text.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel.Report
{
    public class ReportViewModel : ViewModel
    {
        public Model.Testplans.CrManufacturer Manufacturer {get;set;}
        public GraphViewModel ResultsGraphContent {get;set;}
        public ReportPrintingVisibilities PrintingVisibilities { get; set; }

        /// <summary>
        /// Starts Date at the current local date, formatted through DateAsIsoString, so a new
        /// report is dated when it is created.
        /// </summary>
        public ReportViewModel() {
            var date = DateTime.Now;
            Date = date.DateAsIsoString();
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so Save can enumerate it before anything
        /// is assigned. The setter replaces the whole collection and notifies. Adds and removes
        /// within a collection are reported by ObservableCollection itself.
        /// </summary>
        private ObservableCollection<TestPlanItemViewModel> testPlanItems = new ObservableCollection<TestPlanItemViewModel>();
        public ObservableCollection<TestPlanItemViewModel> TestPlanItems {
            get {                
                return testPlanItems;                
            }
            set {
                testPlanItems = value;
                NotifyOfPropertyChange("TestPlanItems");
            }
        }

        /// <summary>
        /// Writes the results among the items as a table (tab-separated text, as a table program
        /// opens it): one line per channel of each result, under a line of column names.
        /// </summary>
        public void Save(Stream stream)
        {
            // Writes UTF-8 without a byte-order mark. The last argument leaves the caller's stream
            // open after the writer is disposed; disposing the writer flushes the buffered text.
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
            {
                writer.WriteLine("Step\tResult\tChannel\tFlow\tFlow in bounds\tOverflow\tOverflow in bounds");
                // Items that are not step results are skipped, and a result with no channels adds
                // no line. A null step or name becomes an empty field in string.Join. Rates use
                // the invariant culture, so 1.5 is written as "1.5" on any locale. The in-bounds
                // flags print as True or False.
                foreach (TestPlanStepResultViewModel result in TestPlanItems.OfType<TestPlanStepResultViewModel>())
                    foreach (FlowChannelMeasurementResult channel in result.Channels)
                        writer.WriteLine(string.Join("\t", result.TestPlanStep?.TestPlanStep?.Name, result.Name, channel.ChannelNumber,
                            channel.FlowRate.ToString(CultureInfo.InvariantCulture), channel.FlowRateInBounds,
                            channel.OverflowRate.ToString(CultureInfo.InvariantCulture), channel.OverflowRateInBounds));
            }
        }

        /// <summary>
        /// Read-only and never notified; it is the program's assembly version, read when bound.
        /// </summary>
        public string SoftwareVersionString { get { return typeof(ReportViewModel).Assembly.GetName().Version.ToString(); } }

        int pageNumber;
        public int PageNumber { get { return pageNumber; } set { pageNumber = value; NotifyOfPropertyChange("PageNumber"); } }

        bool hasHeader;
        public bool HasHeader { get { return hasHeader; } set { hasHeader = value; NotifyOfPropertyChange("HasHeader"); } }

        Client client;
        public Client Client { get { return client; } set { client = value; NotifyOfPropertyChange("ClientName"); } }

        Model.Owner owner;
        public Model.Owner Owner { get { return owner; } set { owner = value; NotifyOfPropertyChange("OwnerName"); } }

        string date;
        public string Date { get { return date; } set { date = value; NotifyOfPropertyChange("Date"); } }

        string injector1Serial;
        public string Injector1Serial { get { return injector1Serial; } set { injector1Serial = value; NotifyOfPropertyChange("Injector1Serial"); } }

        string injector2Serial;
        public string Injector2Serial { get { return injector2Serial; } set { injector2Serial = value; NotifyOfPropertyChange("Injector2Serial"); } }

        string injector3Serial;
        public string Injector3Serial { get { return injector3Serial; } set { injector3Serial = value; NotifyOfPropertyChange("Injector3Serial"); } }

        string injector4Serial;
        public string Injector4Serial { get { return injector4Serial; } set { injector4Serial = value; NotifyOfPropertyChange("Injector4Serial"); } }

        /// <summary>
        /// Setting these after binding does not update a bound view, since they raise no
        /// notification.
        /// </summary>
        public string Injector1Code { get; set; }
        public string Injector2Code { get; set; }
        public string Injector3Code { get; set; }
        public string Injector4Code { get; set; }
        public string InjectorCodeIdentifier { get; set; }
        public string InjectorManufacturer { get; set; }
        public string InjectorTypeNo { get; set; }
        public string InjectorType { get; set; }
    }
}

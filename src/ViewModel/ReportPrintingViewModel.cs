/*
 * Holds the data a report-printing dialog works from: manufacturer, client and owner details, test
 * plan items, a results graph, codes and serials for four injectors, and corrections. The
 * constructor fills in only Visibilities, so every other member stays null until a caller assigns
 * it.
 */
using Cascade.Model.Testplans;
using Cascade.ViewModel.Commands;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Cascade.ViewModel
{
    public class ReportPrintingViewModel : DialogViewModel
    {
        public ReportPrintingVisibilities Visibilities;

        public ReportPrintingViewModel()
        {
            Visibilities = new ReportPrintingVisibilities();
        }

        public Model.Testplans.CrManufacturer Manufacturer { get; set; }
        public IList<TestPlanItemViewModel> ReportItems { get; set; }
        public GraphViewModel ResultsGraphContent { get; set; }
        public Model.Client Client { get; set; }
        public Model.Owner Owner { get; set; }
        /// <summary>
        /// Codes and serials are kept as four separately numbered properties, one per injector,
        /// rather than as a collection.
        /// </summary>
        public string Injector1Code { get; set; }
        public string Injector2Code { get; set; }
        public string Injector3Code { get; set; }
        public string Injector4Code { get; set; }
        public string InjectorCodeIdentifier { get; set; }
        public string Injector1Serial { get; set; }
        public string Injector2Serial { get; set; }
        public string Injector3Serial { get; set; }
        public string Injector4Serial { get; set; }
        public string InjectorTypeNo { get; set; }
        public string InjectorManufacturer { get; set; }
        public List<Correction> Corrections { get; set; }
    }
}

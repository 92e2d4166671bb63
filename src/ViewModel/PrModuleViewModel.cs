using System.Collections.Generic;
using System.Globalization;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Cascade.View;
using Cascade.Model.Coding;

namespace Cascade.ViewModel
{
    public class PrModuleViewModel : CrModuleViewModel
    {
        public override Product GetProduct => base.GetProduct;
        public PrModuleViewModel() 
        { 
        }

        public string FlowTemperatureText { get; private set; }

        private double bridelixFlowBenchTemp;
        /// <summary>
        /// Setting the value also refreshes FlowTemperatureText, so both notifications fire on
        /// every set.
        /// </summary>
        public override double FlowTemperature
        {
            get
            {
                return bridelixFlowBenchTemp;
            }
            set
            {
                bridelixFlowBenchTemp = value;
                OnPropertyChanged(nameof(FlowTemperature));
                CultureInfo culture = CultureInfo.CurrentCulture;
                // One decimal in the user's culture, so 23.456 shows as "23.5", or "23,5" where
                // the comma is the decimal separator.
                FlowTemperatureText = FlowTemperature.ToString("0.0", culture.NumberFormat);
                OnPropertyChanged(nameof(FlowTemperatureText));
            }
        }

        //Opens the test plan selection dialog for the supported manufacturers
        public override async void OpenOrCloseTestPlan(object parameter)
        {
            // Only these makers are offered in the dialog, in this order; Continental's plans are
            // the Siemens branch.
            List<CrManufacturer> manufacturers = new List<CrManufacturer>();
            manufacturers.Add(new CrManufacturerBosch());
            manufacturers.Add(new CrManufacturerBridelix());
            manufacturers.Add(new CrManufacturerValderia());
            manufacturers.Add(new CrManufacturerSiemens());
            // The Petrol user maker: with it the dialog's user-plan and results tabs list Petrol plans.
            manufacturers.Add(new PrManufacturerUser());
            foreach (CrManufacturer maker in manufacturers)
                await maker.GetInjectorsList();

            TestPlanSelectionBaseDialogViewModel dialog = new TestPlanSelectionBaseDialogViewModel(LastSearch, manufacturers);
            dialog.ShowModal = true;
            // Subscribe before assigning DialogViewModel so the close is handled as soon as the
            // dialog is shown.
            dialog.Closed += DialogViewModel_Closed;
            ShowDialog(dialog);
        }
    }
}

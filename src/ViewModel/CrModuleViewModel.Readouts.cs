/*
 * Holds bindable readouts and flags for the module view. Each setter stores its value in a backing
 * field, then raises a change notification under the property's name so bound views refresh.
 * Replacing the test plan item list also notifies HasTestPlanItems and runs the item-change
 * handler.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, IDialogCloseNotifier, GraphInterface, ApplyAdjustments
    {
        public double CurrentPressureTargetReadout
        {
            get { return this.pressureTargetReadout; }
            set
            {
                this.pressureTargetReadout = value;
                NotifyPropertyChanged("CurrentPressureTargetReadout");
            }
        }

        public double CurrentPressurePwmReadout {
            get { return this.pressurePwmReadout; }
            set
            {
                this.pressurePwmReadout = value;
                NotifyPropertyChanged("CurrentPressurePwmReadout");
            }
        }

        public int? CurrentPulseCount
        {
            // A null count reads as 0, so bindings never see null, though setting null still
            // stores null.
            get { return this.pulseCount?? 0; }
            set
            {
                this.pulseCount = value;
                NotifyPropertyChanged("CurrentPulseCount");
            }
        }

        public bool IsEditParametersEnabled
        {
            get { return this.editParametersEnabled; }
            set
            {
                this.editParametersEnabled = value;
                NotifyPropertyChanged("IsEditParametersEnabled");
            }
        }

        public ObservableCollection<TestPlanItemViewModel> TestPlanItems
        {
            get { return this.testPlanItems; }
            set
            {
                this.testPlanItems = value;
                NotifyPropertyChanged("TestPlanItems");
                NotifyPropertyChanged("HasTestPlanItems");
                // A wholly new collection replaces the old one, so the handler is told the items
                // were reset rather than changed one by one.
                OnTestPlanItemsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                OnTestPlanItemsChanged(null, null);
            }
        }
    }
}

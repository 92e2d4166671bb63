/*
 * Exposes five boolean settings of the module view model for data binding, each stored in a
 * private field and announced through PropertyNotifier after the field is set. Three are plain
 * profile flags, while AverageFlow also sets the flow meter's long-average reading and Vacuum also
 * switches the tester's vacuum pump.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.View;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;


using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Task = System.Threading.Tasks.Task;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        public bool IsBoschPiezoProfile
        {
            get
            {
                return boschPiezoState;
            }
            set
            {
                boschPiezoState = value;
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(51488));
            }
        }

        public bool IsPiezoProfile
        {
            get
            {
                return piezoState;
            }
            set
            {
                piezoState = value;
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(51536));
            }
        }

        public bool AverageFlow
        {
            get
            {
                return averageFlowState;
            }
            set
            {
                // Without a tester or flow meter, the whole set is ignored, so the field keeps its
                // old value and no change notification is raised.
                if (crTester?.FlowMeter != null)
                {
                    crTester.FlowMeter.ReadLongAverage = value;
                    averageFlowState = value;
                    PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(53025));
                }
            }
        }

        public bool Vacuum
        {
            get
            {
                return vacuumState;
            }
            set
            {
                // Unlike AverageFlow, the value is stored and announced even when crTester is
                // null, so Vacuum can read true although no pump command was sent.
                crTester?.SetVacuumPumpState(value);
                vacuumState = value;
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(61850));
            }
        }

        public bool IsBridelixProfile
        {
            get
            {
                return bridelixState;
            }
            set
            {
                bridelixState = value;
                PropertyNotifier.RaisePropertyChanged(this, StringTable.rnf(61736));
            }
        }
    }
}

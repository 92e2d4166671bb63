/*
 * Exposes machine status taken from Product's system variables as bindable properties, feeds two
 * frequency gauges, tracks the selected pulse profile and raises a close request when the door
 * reports closed. RefreshSystemStatus has an event-handler signature: it copies the current status
 * values into the properties, raises property-change notifications and then pushes frequency
 * values into the gauges. The DoorClosed setter invokes the handler list that the
 * CloseDialogRequest accessors maintain without locks.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {

        public Cascade.Model.CrPulseProfile CurrentPulseProfile
        {
            get
            {
                return currentPulseProfile;
            }
            set
            {
                currentPulseProfile = value;
                // A null profile is still stored, but the flag updates, notification and step
                // refresh are skipped, so IsPiezoProfile and IsCodingAvailable keep their previous
                // values.
                if (value == null) return;
                IsPiezoProfile = value is Cascade.Model.CrPulseProfileBoschPiezo;
                // Coding is offered only when the profile's type, as an integer, equals the value
                // stored in embedded data.
                IsCodingAvailable = (int)value.PulseProfileType == EmbeddedData.GetInt(9);
                OnPropertyChanged(StringTable.GetString(61810));
                RefreshSteps();
            }
        }

        public bool IsCodingAvailable { get; private set; }
        /// <summary>
        /// Set from the setpoint variable Act_FMC_sp_ms1_Hz, not from the measured Act_FMC_Hz.
        /// </summary>
        public double Frequency_Hz { get; private set; }
        public GaugeViewModel FrequencyGauge { get; } = new GaugeViewModel();
        public GaugeViewModel FrequencySetpointGauge { get; } = new GaugeViewModel();

        /// <summary>
        /// Tells the views that the test plan's steps may have changed.
        /// </summary>
        private void RefreshSteps()
        {
            OnPropertyChanged(nameof(TestPlanItems));
            OnPropertyChanged(nameof(CurrentTestPlanItem));
        }

        public bool SystemReady
        {
            get { return systemReady; }
            private set { systemReady = value; }
        }

        /// <summary>
        /// SMC door closed status
        /// </summary>
        public bool DoorClosed
        {
            get
            {
                return doorClosed;
            }
            private set
            {
                doorClosed = value;
                // The handler is copied to a local first, so a removal on another thread between
                // the check and the call cannot leave a null to invoke.
                EventHandler handler = closeDialogHandler;
                // Only a change to closed raises the request, with this as sender and null event
                // arguments; opening the door raises nothing.
                if (value && handler != null)
                {
                    handler(this, null);
                }
            }
        }

        /// <summary>
        /// SMC power on status
        /// </summary>
        public bool PowerOn 
        {
            get
            {
                return powerOn;
            }
            private set
            {
                powerOn = value;
            }
        }

        /// <summary>
        /// SMC temperatures OK status
        /// </summary>
        public bool TemperaturesOK 
        {
            get
            {
                return temperaturesOk;
            }
            private set
            {
                temperaturesOk = value;
            }
        }

        /// <summary>
        /// SMC oil level OK status
        /// </summary>
        public bool OilLevelOK 
        {
            get
            {
                return oilLevelOk;
            }
            private set
            {
                oilLevelOk = value;
            }
        }

        /// <summary>
        /// SMC motor connection status
        /// </summary>
        public bool MotorConnectionOK 
        {
            get
            {
                return motorConnectionOk;
            }
            private set
            {
                motorConnectionOk = value;
            }
        }

private void RefreshSystemStatus(object sender, System.EventArgs e)
{
    SystemReady = Product.SystemStatusVariables.systemReadyStatus;
    TemperaturesOK = Product.ExtendedSystemVariables.temperatureOK;
    Frequency_Hz = Product.ExtendedSystemVariables.Act_FMC_sp_ms1_Hz;
    OilLevelOK = Product.ExtendedSystemVariables.oilSensor;
    MotorConnectionOK = Product.ExtendedSystemVariables.motorOK;

    // Power counts as on if either flag is set, so mainPowerOn false with systemReady true still
    // gives PowerOn true.
    PowerOn = Product.ExtendedSystemVariables.mainPowerOn | Product.SystemStatusVariables.systemReadyStatus;

    OnPropertyChanged(StringTable.GetString(62192));
    OnPropertyChanged(StringTable.GetString(62295));
    OnPropertyChanged(StringTable.GetString(62280));
    OnPropertyChanged(StringTable.GetString(62649));
    OnPropertyChanged(StringTable.GetString(62212));
    OnPropertyChanged(StringTable.GetString(62227));

    // The setpoint gauge shows only the setpoint, while the main gauge shows the measured
    // frequency against that same setpoint.
    FrequencySetpointGauge.Value = Product.ExtendedSystemVariables.Act_FMC_sp_ms1_Hz;
    FrequencyGauge.Value = Product.SystemStatusVariables.Act_FMC_Hz;
    FrequencyGauge.Setpoint = Product.ExtendedSystemVariables.Act_FMC_sp_ms1_Hz;
}
private async void ShowInformationDialog2(object sender, System.EventArgs e)
{
    InformationDialogViewModel dlg = new InformationDialogViewModel();
    // The event arguments are cast to AdjustmentsChangedEventArgs, and their Location fills the
    // resource format string.
    dlg.Message = string.Format(Cascade.Resources.Strings.InfoText_CyclesUpdate, (e as Cascade.Model.AdjustmentsChangedEventArgs).Location);
    dlg.Title = Cascade.Resources.Strings.InfoCaption;
    ShowDialog(dlg);
}

public event EventHandler CloseDialogRequest
{
    add
    {
        EventHandler current = closeDialogHandler;
        EventHandler previous;
        // Compare-and-swap loop: if another thread replaced the field after it was read,
        // CompareExchange returns the newer list and the loop combines again with that one.
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
            current = Interlocked.CompareExchange(ref closeDialogHandler, combined, previous);
        }
        while (current != previous);
    }
    remove
    {
        EventHandler current = closeDialogHandler;
        EventHandler previous;
        do
        {
            previous = current;
            // Removing a handler that is not in the list leaves the list unchanged, so the
            // exchange still succeeds and the loop ends.
            EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
            current = Interlocked.CompareExchange(ref closeDialogHandler, reduced, previous);
        }
        while (current != previous);
    }
}
    }
}

/*
 * Holds the high and low voltage levels for the view as read-only values. Only code inside this
 * class can change them, and each change raises a property-changed notification so that bound
 * views show the new value.
 */
namespace Cascade.ViewModel
{
	using Cascade.Model.Coding;
	using Cascade.Model.DeviceCommunication;
	using Cascade.Resources;
	
	public partial class CrModuleViewModel : Cascade.ViewModel.TestModuleViewModel, Cascade.ViewModel.GraphInterface, Cascade.ViewModel.ApplyAdjustments, Cascade.ViewModel.IDialogCloseNotifier
	{        
        public double CurrentHighVoltageLevel
        {
            get
            {
                return this.highVoltageLevel;
            }
            // Assign through this setter, not the backing field, or the change notification is
            // skipped and bound views keep the old level.
            private set
            {
                this.highVoltageLevel = value;
                PropertyNotifier.RaisePropertyChanged(this, nameof(CurrentHighVoltageLevel));
                PropertyNotifier.RaisePropertyChanged(this, nameof(CurrentHighVoltageLevel));
            }
        }
        
        public double CurrentLowVoltageLevel
        {
            get
            {
                return this.lowVoltageLevel;
            }
            // Same rule as the high level: assigning the field directly leaves bound views
            // unrefreshed.
            private set
            {
                this.lowVoltageLevel = value;
                PropertyNotifier.RaisePropertyChanged(this, nameof(CurrentLowVoltageLevel));
                PropertyNotifier.RaisePropertyChanged(this, nameof(CurrentLowVoltageLevel));
            }
        }
	}
}

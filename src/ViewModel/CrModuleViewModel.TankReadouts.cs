/*
 * Presents the tank and flow readings, sensor voltages and the active injector's pulse power as
 * bound properties, formatting numbers to two decimals in the current culture. Setting either flow
 * temperature rebuilds one combined "flow / overflow" string and raises notifications for both
 * properties.
 */
using System.Windows.Media.Media3D;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using System.Globalization;
namespace Cascade.ViewModel


{
	public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
	{
		public TemperatureStatusEnum TankStatusEnum
		{
			get => tankStatus;
			set
			{
				tankStatus = value;
				OnPropertyChanged(nameof(TankStatusEnum));
			}
		}

		public double TankTemperature
		{
			get { return tankTemperature; }
			set
			{
				tankTemperature = value;
				OnPropertyChanged(nameof(TankTemperature));
				
			}
		}

		public virtual double FlowTemperature
		{
			get { return flowTemperature; }
			set
			{ 
				flowTemperature = value;
				OnPropertyChanged(nameof(FlowTemperature));
				CultureInfo culture = CultureInfo.CurrentCulture;
				// This is rebuilt in both temperature setters so it reflects whichever value
				// changed last; for example, 12.5 and 13 give "12.50 / 13.00".
				CombinedFlowTemperature = FlowTemperature.ToString("0.00", culture) + " / " + OverFlowTemperature.ToString("0.00", culture);
				OnPropertyChanged(nameof(CombinedFlowTemperature));
			}
		}

		public double OverFlowTemperature
		{
			get { return overFlowTemperature; }
			set
			{
				overFlowTemperature = value;
				CultureInfo culture = CultureInfo.CurrentCulture;
				CombinedFlowTemperature = FlowTemperature.ToString("0.00", culture) + " / " + OverFlowTemperature.ToString("0.00", culture);
				OnPropertyChanged(nameof (OverFlowTemperature));
				OnPropertyChanged(nameof(CombinedFlowTemperature));
			}
		}

		/// <summary>
		/// Setting these voltages raises no change notification, either for themselves or for
		/// CombinedVoltages.
		/// </summary>
		public double TankVoltage { get; set; }
		public double FlowVoltage { get; set; }
		public double OverFlowVoltage { get; set; }
		public double BackupVoltage { get; set; }

		public string CombinedVoltages
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentCulture;
				// For example, voltages 1, 2, 3 and 4 give "1.00 V, 2.00 V / 3.00 V, 4.00 V".
				return $"{TankVoltage.ToString("0.00", culture)} V, {FlowVoltage.ToString("0.00", culture)} V / {OverFlowVoltage.ToString("0.00", culture)} V, {BackupVoltage.ToString("0.00", culture)} V";
			}
		}

		public string PulsePower
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentCulture;
				// With no active injector, this shows "N/A" instead of a percentage.
				if (crTester.ActiveInjector == null)
				{
					return "N/A";
				}
				else
				{
					
					return $"{crTester.ActiveInjector.PulsePower.ToString("0.00", culture)}%";
				}
				
			}
		}

		/// <summary>
		/// This setter raises no notification itself; the temperature setters raise it after
		/// assigning.
		/// </summary>
		public string CombinedFlowTemperature { get => combinedFlowTemperature; set => combinedFlowTemperature = value; }
	}
}

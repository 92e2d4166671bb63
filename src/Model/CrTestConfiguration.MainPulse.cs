/*
 * Holds the main-pulse settings of the test configuration as properties; each setter stores the
 * value in its backing field and then raises a change notification through OnPropertyChanged.
 */
using System.ComponentModel;

namespace Cascade.Model
{
    public partial class CrTestConfiguration : INotifyPropertyChanged
    {
		public int FirstPulseWidth
		{
			get
			{
				return firstPulseWidthValue;
			}
			set
			{
				// No range check is made, so zero or negative widths are stored as given, and the
				// notification fires even when the value is unchanged.
				firstPulseWidthValue = value;
				this.OnPropertyChanged(nameof(FirstPulseWidth));
			}
		}

		public double MainPulseVoltage
		{
			get
			{
				return mainPulseVoltageValue;
			}
			set
			{
				mainPulseVoltageValue = value;
				this.OnPropertyChanged(nameof(MainPulseVoltage));
			}
		}

		public double NegativePulseVoltage
		{
			get
			{
				return negativePulseVoltageValue;
			}
			set
			{
				negativePulseVoltageValue = value;
				this.OnPropertyChanged(nameof(NegativePulseVoltage));
			}
		}

		public double MainPulseCurrent
		{
			get
			{
				// Stored in the hysteresis field, so any other code using that field shares this
				// value.
				return hysteresis;
			}
			set
			{
				hysteresis = value;
				this.OnPropertyChanged(nameof(MainPulseCurrent));
			}
		}

		public int MainPulseMinWidth
		{
			get
			{
				return mainPulseMinWidthValue;
			}
			set
			{
				mainPulseMinWidthValue = value;
				this.OnPropertyChanged(nameof(MainPulseMinWidth));
			}
		}

		public int MainPulseShutdownWidth
		{
			get
			{
				return mainPulseShutdownWidthValue;
			}
			set
			{
				mainPulseShutdownWidthValue = value;
				this.OnPropertyChanged(nameof(MainPulseShutdownWidth));
			}
		}
    }
}

/*
 * Exposes settings as change-notifying properties: each setter stores the value in a backing
 * field, then raises a notification under the property's own name so bound listeners can re-read
 * it.
 */
using System.ComponentModel;
using System.Windows;

namespace Cascade.Model
{
	public partial class CrTestConfiguration:INotifyPropertyChanged {
		public double PulseBIPStopCorrection
		{
			get
			{
				return pulseBipStopCorrection;
			}
			set
			{
				pulseBipStopCorrection = value;
				// The notification comes after the store, so listeners read the new value; the
				// string must match the property name.
				OnPropertyChanged("PulseBIPStopCorrection");
			}
		}
		public Testplans.BIPType PulseBIPType
		{
			get
			{
				return bipType;
			}
			set
			{
				bipType = value;
				OnPropertyChanged("PulseBIPType");
			}
		}

		public double SecondCoilBoostCurrent
		{
			get
			{
				// Stored in the bipFrequency field, so any code using that field shares this
				// value.
				return bipFrequency;
			}
			set
			{
				bipFrequency = value;
				OnPropertyChanged("SecondCoilBoostCurrent");
			}
		}

		public int SecondCoilFirstMaxWidth
		{
			get
			{
				// Stored in the injectionCount field.
				return injectionCount;
			}
			set
			{
				injectionCount = value;
				OnPropertyChanged("SecondCoilFirstMaxWidth");
			}
		}

		public double SecondCoilHighVoltage
		{
			get
			{
				// Stored in the injectionTime field.
				return injectionTime;
			}
			set
			{
				injectionTime = value;
				OnPropertyChanged("SecondCoilHighVoltage");
			}
		}
	}
}

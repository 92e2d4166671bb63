/*
 * Holds the live state of one injector channel: identity, connection and enablement, flow rates,
 * temperatures, piezo and resistance readings, and ISA class detection. Other code writes values
 * through the properties, several of which have internal setters. Each setter stores the value and
 * raises a matching event so listeners can refresh. Some raise only when the value really changes,
 * others on every assignment. Flow readings arrive through SetFlowRates, which clamps the flow
 * rate and queues the raw sample. ISA class detection uses a WPF dispatcher timer that sets
 * ISAClassDetected once a fixed delay has passed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Cascade.Model;

public partial class Injector : IDisposable
{
	public int AdjustedPulseWidth;

	/// <summary>
	/// Cleared when the tester's pulse settings change, so the injector's pulses are applied again.
	/// </summary>
	public bool PulsesApplied;

	public int MDPWidth;

	public double PulsePower;

	public double ResistanceCorrection;

	private double _BIPTime;

	private double _realBIPAngle;

	private double _ResistanceValue;

	private double _PiezoEnergy;

	private double _PiezoVoltage;

	private bool _ISAClassDetected;

	private BoschISAClass _ISAClass;

	private DetectedInjectorTypes _detectedInjectorType;

	private bool _isConnected;

	private bool _isEnabled;

	/// <summary>
	/// Raw, unclamped flow samples in arrival order. SetFlowRates adds one per call, and only
	/// ClearFlows empties the queue.
	/// </summary>
	private Queue<double> _flowRatesList = new Queue<double>();

	private bool _isTestRunning;

	private double _flowTemperature;

	private double _backFlowTemperature;

	private double _overflowTemperature;

	private int? _responseTime;

	private int? _flowPulseCount;

	public event EventHandler ResistanceChanged;

	public double BIPTime
	{
		get
		{
			return this._BIPTime;
		}
		set
		{
			this._BIPTime = value;
		}
	}

	public double realBIPAngle
	{
		get
		{
			return this._realBIPAngle;
		}
		set
		{
			this._realBIPAngle = value;
		}
	}

	public double Resistance
	{
		get
		{
			return this._ResistanceValue;
		}
		set
		{
			// There is no change check, so ResistanceChanged fires on every assignment, even when
			// the value is the same.
			this._ResistanceValue = value;
			EventHandler resistanceChanged = this.ResistanceChanged;
			if (resistanceChanged == null)
			{
				return;
			}
			resistanceChanged(this, EventArgs.Empty);
		}
	}

	public double PiezoEnergy
	{
		get
		{
			return this._PiezoEnergy;
		}
		set
		{
			// The comparison uses the incoming value, not the capped one. With 100 stored,
			// assigning 150 stores 100 again and still raises PiezoEnergyChanged. There is no
			// lower bound.
			if (value != this._PiezoEnergy)
			{
				this._PiezoEnergy = ((value <= 100.0) ? value : 100.0);
				EventHandler piezoEnergyChanged = this.PiezoEnergyChanged;
				if (piezoEnergyChanged == null)
				{
					return;
				}
				piezoEnergyChanged(this, null);
			}
		}
	}

	public double PiezoVoltage
	{
		get
		{
			return this._PiezoVoltage;
		}
		set
		{
			// Listeners are notified after every assignment, including one that leaves the value
			// unchanged.
			if (value != this._PiezoVoltage)
			{
				this._PiezoVoltage = value;
				EventHandler piezoVoltageChanged = this.PiezoVoltageChanged;
				if (piezoVoltageChanged != null)
				{
					piezoVoltageChanged(this, null);
				}
			}
			EventHandler piezoVoltageChanged2 = this.PiezoVoltageChanged;
			if (piezoVoltageChanged2 == null)
			{
				return;
			}
			piezoVoltageChanged2(this, null);
		}
	}

	/// <summary>
	/// Shared by ISAClassDetected and ISAClass, so a handler cannot tell from the event alone which
	/// of the two changed.
	/// </summary>
	public event EventHandler ISAClassChanged;

	public event EventHandler PiezoVoltageChanged;

	public event EventHandler PiezoEnergyChanged;

	public bool ISAClassDetected
	{
		get
		{
			return this._ISAClassDetected;
		}
		set
		{
			if (value == this._ISAClassDetected)
			{
				return;
			}
			this._ISAClassDetected = value;
			EventHandler isaclassChanged = this.ISAClassChanged;
			if (isaclassChanged == null)
			{
				return;
			}
			isaclassChanged(this, null);
		}
	}

	public BoschISAClass ISAClass
	{
		get
		{
			return this._ISAClass;
		}
		set
		{
			if (this._ISAClass == value)
			{
				return;
			}
			this._ISAClass = value;
			EventHandler isaclassChanged = this.ISAClassChanged;
			if (isaclassChanged == null)
			{
				return;
			}
			isaclassChanged(this, null);
		}
	}

	private DispatcherTimer _ISAClassDetectionTimer { get; set; }

	public Injector(string name, string color, int channel)
	{
		this.IDColor = color;
		// IDColor is already set when this throws. A null, empty or whitespace-only name is
		// rejected.
		if (string.IsNullOrWhiteSpace(name))
		{
			throw new ArgumentException();
		}
		this.Name = name;
		// The backing field already defaults to false, so this returns early in the setter and
		// raises no IsEnabledChanged.
		this.IsEnabled = false;
		this.ChannelNumber = channel;
	}

	/// <summary>
	/// Starts the ISA class detection of a Bosch ISA step: the class counts as detected 30 seconds
	/// later. The timer is made on the first start, so an injector made without a running WPF
	/// application (the model tests) never touches the dispatcher.
	/// </summary>
	public void StartISAClassDetection()
	{
		if (this._ISAClassDetectionTimer == null)
		{
			// Application.Current must exist on the first call. Tick then runs on that
			// application's dispatcher thread.
			this._ISAClassDetectionTimer = new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher);
			// Once started, it fires after 30 seconds.
			this._ISAClassDetectionTimer.Interval = new TimeSpan(0, 0, 30);
			this._ISAClassDetectionTimer.Tick += this.ISAClassDetectionTimer_Tick;
		}
		// Setting this back to false raises ISAClassChanged if a previous run had already marked
		// the class as detected.
		this.ISAClassDetected = false;
		this._ISAClassDetectionTimer.Start();
	}

	private void ISAClassDetectionTimer_Tick(object sender, EventArgs e)
	{
		// Stopping on the first tick makes the timer fire only once per StartISAClassDetection
		// call.
		this._ISAClassDetectionTimer.Stop();
		this.ISAClassDetected = true;
	}

	public string IDColor { get; private set; }

	public string Name { get; private set; }

	public int ChannelNumber { get; private set; }

	public HardwareVersion HardwareVersion { get; set; }

	public DetectedInjectorTypes DetectedInjectorType
	{
		get
		{
			return this._detectedInjectorType;
		}
		set
		{
			// This raises IsConnectedChanged rather than an event of its own, and it does so on
			// every assignment.
			this._detectedInjectorType = value;
			this.OnIsConnectedChanged();
		}
	}

	public bool IsConnected
	{
		get
		{
			return this._isConnected;
		}
		set
		{
			if (this._isConnected == value)
			{
				return;
			}
			this._isConnected = value;
			this.OnIsConnectedChanged();
		}
	}

	public event EventHandler IsConnectedChanged;

	protected virtual void OnIsConnectedChanged()
	{
		EventHandler isConnectedChanged = this.IsConnectedChanged;
		if (isConnectedChanged != null)
		{
			isConnectedChanged(this, EventArgs.Empty);
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this._isEnabled;
		}
		internal set
		{
			if (this._isEnabled == value)
			{
				return;
			}
			this._isEnabled = value;
			this.OnIsEnabledChanged();
		}
	}

	public event EventHandler IsEnabledChanged;

	protected virtual void OnIsEnabledChanged()
	{
		EventHandler isEnabledChanged = this.IsEnabledChanged;
		if (isEnabledChanged != null)
		{
			isEnabledChanged(this, EventArgs.Empty);
		}
	}

	public double? FlowRate { get; private set; }

	public double? OverflowRate { get; private set; }

	public bool FlowStable { get; private set; }

	public bool FlowStableFromController { get; private set; }

	public bool OverflowStable { get; private set; }

	public bool FlowValid { get; private set; }

	public bool IsTested { get; set; }

	public bool OverflowValid { get; private set; }

	internal void SetFlowRates(double a, double b, bool c, bool d, bool e, bool f)
	{
		// As an example, if the returned maximum were 50, a of -2 would store 0, a of 70 would
		// store 50, and a of 30 would stay 30.
		int maxFlowRate = EmbeddedData.GetInt(105);
		this.FlowRate = (a < 0.0) ? 0.0 : ((a > maxFlowRate) ? (double)maxFlowRate : a);
		// Unlike the flow rate, the overflow rate is stored without any clamping.
		this.OverflowRate = b;
		this.FlowStable = c;
		this.OverflowStable = d;
		this.FlowValid = e;
		this.OverflowValid = f;
		// The queue receives the unclamped value a, so it can hold samples outside the range
		// stored in FlowRate.
		this.AddFlowRateSample(a);
		this.OnFlowRatesChanged();
	}

	private void AddFlowRateSample(double sample)
	{
		this._flowRatesList.Enqueue(sample);
	}

	public void ClearFlows()
	{
		this._flowRatesList.Clear();
		// Because SetFlowRates enqueues its argument, the queue holds a single 0 sample after this
		// call.
		this.SetFlowRates(0.0, 0.0, false, false, false, false);
	}

	/// <summary>
	/// Least-squares slope of the samples against their index, with the index centred on Count/2.
	/// Example: for 1, 2, 3 the mean is 2, the cross-sum is 2 and the squared-offset sum is 2, so
	/// the slope is 1. Returns 0 for an empty sequence.
	/// </summary>
	private double ComputeSlope(IEnumerable<double> values)
	{
		// The sequence is enumerated several times (Count twice, Average and the loop), so it must
		// yield the same items on each pass.
		if (values.Count() < 1)
		{
			return 0.0;
		}
		double num = 0.0;
		double num3 = 0.0;
		// Integer division, so for 4 samples the centre is 2 and the offsets run -2, -1, 0, 1.
		int num4 = values.Count() / 2;
		double num5 = values.Average();
		int num6 = 0;
		foreach (double num7 in values)
		{
			// Both sums use the same offset of the sample's index.
			num3 += (num7 - num5) * (double)(num6 - num4);
			num += (double)(num6 - num4) * (double)(num6 - num4);
			num6++;
		}
		// With a single sample both sums are 0, so the result is 0/0, which is NaN.
		return num3 / num;
	}

	public event EventHandler FlowRatesChanged;

	protected virtual void OnFlowRatesChanged()
	{
		EventHandler flowRatesChanged = this.FlowRatesChanged;
		if (flowRatesChanged != null)
		{
			flowRatesChanged(this, EventArgs.Empty);
		}
	}

	public bool IsTestRunning
	{
		get
		{
			return this._isTestRunning;
		}
		internal set
		{
			if (this._isTestRunning == value)
			{
				return;
			}
			this._isTestRunning = value;
			this.OnIsTestRunningChanged();
		}
	}

	public event EventHandler IsTestRunningChanged;

	protected virtual void OnIsTestRunningChanged()
	{
		EventHandler isTestRunningChanged = this.IsTestRunningChanged;
		if (isTestRunningChanged != null)
		{
			isTestRunningChanged(this, EventArgs.Empty);
		}
	}

	public double FlowTemperature
	{
		get
		{
			return this._flowTemperature;
		}
		set
		{
			// All three temperature setters raise the shared TemperaturesChanged on every
			// assignment, without a change check.
			this._flowTemperature = value;
			this.OnTemperaturesChanged();
		}
	}

	public double BackFlowTemperature
	{
		get
		{
			return this._backFlowTemperature;
		}
		set
		{
			this._backFlowTemperature = value;
			this.OnTemperaturesChanged();
		}
	}

	public double OverflowTemperature
	{
		get
		{
			return this._overflowTemperature;
		}
		set
		{
			this._overflowTemperature = value;
			this.OnTemperaturesChanged();
		}
	}

	public event EventHandler TemperaturesChanged;

	protected virtual void OnTemperaturesChanged()
	{
		EventHandler temperaturesChanged = this.TemperaturesChanged;
		if (temperaturesChanged != null)
		{
			temperaturesChanged(this, EventArgs.Empty);
		}
	}

	public int? RealPressure { get; internal set; }

	public int? ResponseTime
	{
		get
		{
			return this._responseTime;
		}
		internal set
		{
			// ResponseTimeChanged fires on every assignment, including null or an unchanged value.
			this._responseTime = value;
			this.OnResponseTimeChanged();
		}
	}

	public int? FlowPulseCount
	{
		get
		{
			return this._flowPulseCount;
		}
		set
		{
			// This property raises no event, unlike most other settable properties here.
			this._flowPulseCount = value;
		}
	}

	public event EventHandler MDPChanged;

	protected virtual void OnMDPChanged()
	{
		EventHandler mdpchanged = this.MDPChanged;
		if (mdpchanged != null)
		{
			mdpchanged(this, EventArgs.Empty);
		}
	}

	public event EventHandler ResponseTimeChanged;

	protected virtual void OnResponseTimeChanged()
	{
		EventHandler responseTimeChanged = this.ResponseTimeChanged;
		if (responseTimeChanged != null)
		{
			responseTimeChanged(this, EventArgs.Empty);
		}
	}

	public void Dispose()
	{
		// Only these two events are cleared. Handlers on the other events stay attached after
		// Dispose.
		this.TemperaturesChanged = null;
		this.ResponseTimeChanged = null;
	}
}

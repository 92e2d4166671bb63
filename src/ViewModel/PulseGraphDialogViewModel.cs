/*
 * Backs a dialog that shows a pulse curve and its derivative and reports a value called BIP
 * against the test step's center, window and tolerance. The constructor takes the raw graph from
 * the derivative graph's SourcePulseGraph and puts each graph into its own PulseGraphViewModel. It
 * also subscribes to change events from the derivative graph, the configuration and the module so
 * that computed properties are re-announced. Setters forward the derivative tuning values to the
 * derivative graph, the display range to both graph view models, and the BIP-only flag to the
 * poller.
 */
using System;
using System.ComponentModel;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel;

public class PulseGraphDialogViewModel : DialogViewModel
{
	private PulseGraphViewModel pulseGraphViewModel;

	private PulseGraphViewModel pulseDerivativeGraphViewModel;

	public PulseGraph pulseGraph;

	public PulseDerivativeGraph pulseDerivativeGraph;

	private PulseCurvePoller curvePoller;

	private CrTestConfiguration config;

	private ICrTestPlanStepUIS step;

	private CrPulseProfileBoschUIS pulseProfile;

	private int adcFrequency;

	public int _BIPCenter;

	private bool bipOnly;

	private bool fullPulse;

	private double displayStartTime;

	private double displayStopTime;

	private int polleCurveAveragingWindow;

	private int firstDerivativeWindow;

	private int secondDerivativeWindow;

	private int gaussw;

	private CrUISModuleViewModel moduleViewModel;

	public PulseGraphViewModel PulseGraphViewModel
	{
		get
		{
			return pulseGraphViewModel;
		}
		set
		{
			pulseGraphViewModel = value;
		}
	}

	public PulseGraphViewModel PulseDerivativeGraphViewModel
	{
		get
		{
			return pulseDerivativeGraphViewModel;
		}
		set
		{
			pulseDerivativeGraphViewModel = value;
		}
	}

	public int ADCFrequency
	{
		get
		{
			return adcFrequency;
		}
		set
		{
			adcFrequency = value;
			OnPropertyChanged("ADCFrequency");
		}
	}

	public int BIPCenter
	{
		get
		{
			// The getter reads the step's center, not _BIPCenter, so the setter only triggers
			// notifications.
			return step.BIPTimeCenter;
		}
		set
		{
			_BIPCenter = value;
			OnPropertyChanged("BIPCenter");
			OnPropertyChanged("BIPWindow");
		}
	}

	public string BIPWindow
	{
		get
		{
			// Profiles that do not implement IBipSettings show "-" instead of a range.
			if (moduleViewModel.CurrentPulseProfile is IBipSettings)
			{
				// The lower bound is the center minus the profile's calculation window divided by
				// EmbeddedData.GetInt(4). The upper bound below adds the same amount, and the two
				// are joined with a tab.
				int num = step.BIPTimeCenter - (moduleViewModel.CurrentPulseProfile as IBipSettings).BIPCalulcationWindow / EmbeddedData.GetInt(4);
				string text = num.ToString();
				string text2 = "\t  ";
				num = step.BIPTimeCenter + (moduleViewModel.CurrentPulseProfile as IBipSettings).BIPCalulcationWindow / EmbeddedData.GetInt(4);
				return string.Concat(text, text2, num.ToString());
			}
			return "-";
		}
	}

	public string BIPTolerance
	{
		get
		{
			// Reads the step of the module's current test plan item, not the step passed to the
			// constructor.
			Cascade.Model.Testplans.ICrTestPlanStepUIS iCrTestPlanStepUIS = moduleViewModel.CurrentTestPlanItem?.TestPlanStep as Cascade.Model.Testplans.ICrTestPlanStepUIS;
			// With a center of 100 and a tolerance of 5, the result is "95 .. 105".
			int num = iCrTestPlanStepUIS.BIPTimeCenter - iCrTestPlanStepUIS.BIPTimeTolerance;
			string text = num.ToString();
			string text2 = " .. ";
			num = iCrTestPlanStepUIS.BIPTimeCenter + iCrTestPlanStepUIS.BIPTimeTolerance;
			return text + text2 + num.ToString();
		}
	}

	public bool BIPOnly
	{
		get
		{
			return bipOnly;
		}
		set
		{
			bipOnly = value;
			// Each of the two setters writes the other flag's field directly rather than its
			// property, so setting one does not call the other setter again.
			fullPulse = (bipOnly ? 1 : 0) == EmbeddedData.GetInt(0);
			OnPropertyChanged("BIPOnly");
			// The poller receives the flag so that the data it polls follows the selected mode.
			curvePoller.PolleBIPOnly = BIPOnly;
			OnPropertyChanged("FullPulse");
		}
	}

	public bool FullPulse
	{
		get
		{
			return fullPulse;
		}
		set
		{
			fullPulse = value;
			bipOnly = (fullPulse ? 1 : 0) == EmbeddedData.GetInt(0);
			OnPropertyChanged("FullPulse");
			curvePoller.PolleBIPOnly = BIPOnly;
			OnPropertyChanged("BIPOnly");
		}
	}

	public double BIPValue
	{
		get
		{
			return Math.Round(pulseDerivativeGraph.BIPValue, EmbeddedData.GetInt(0));
		}
	}

	public double Resolution
	{
		get
		{
			return Math.Round(pulseGraph.Resolution, EmbeddedData.GetInt(4));
		}
	}

	public double BIPDelta
	{
		get
		{
			// BIPValue is already rounded, and the difference is rounded again with the same
			// precision.
			return Math.Round(BIPValue - BIPCenter, EmbeddedData.GetInt(0));
		}
	}

	private void UpdateDisplayRange()
	{
		// Both graphs get the same time window, which keeps the curve and its derivative aligned.
		PulseDerivativeGraphViewModel.SetDisplayRange(displayStartTime, displayStopTime);
		PulseGraphViewModel.SetDisplayRange(displayStartTime, displayStopTime);
	}

	public double DisplayStartTime
	{
		get
		{
			return displayStartTime;
		}
		set
		{
			displayStartTime = value;
			OnPropertyChanged("DisplayStartTime");
			UpdateDisplayRange();
		}
	}

	public double DisplayStopTime
	{
		get
		{
			return displayStopTime;
		}
		set
		{
			displayStopTime = value;
			OnPropertyChanged("DisplayStopTime");
			UpdateDisplayRange();
		}
	}

	public int PolleCurveAveragingWindow
	{
		get
		{
			return polleCurveAveragingWindow;
		}
		set
		{
			polleCurveAveragingWindow = value;
			OnPropertyChanged("PolleCurveAveragingWindow");
		}
	}

	public int FirstDerivativeWindow
	{
		get
		{
			return firstDerivativeWindow;
		}
		set
		{
			firstDerivativeWindow = value;
			if (pulseDerivativeGraph != null)
			{
				// The value is forwarded so that the derivative graph uses it in its own
				// computation.
				pulseDerivativeGraph.FirstDerivativeStep = value;
			}
			OnPropertyChanged("FirstDerivativeWindow");
		}
	}

	public int SecondDerivativeWindow
	{
		get
		{
			return secondDerivativeWindow;
		}
		set
		{
			secondDerivativeWindow = value;
			if (pulseDerivativeGraph != null)
			{
				pulseDerivativeGraph.SecondDerivativeStep = value;
			}
			OnPropertyChanged("SecondDerivativeWindow");
		}
	}

	public int Gaussw
	{
		get
		{
			return gaussw;
		}
		set
		{
			gaussw = value;
			if (pulseDerivativeGraph != null)
			{
				pulseDerivativeGraph.gausswidth = value;
			}
			OnPropertyChanged("Gaussw");
		}
	}

	public PulseGraphDialogViewModel(PulseCurvePoller poller, PulseDerivativeGraph deriv, CrTestConfiguration config, ICrTestPlanStepUIS step, CrPulseProfileBoschUIS profile, CrUISModuleViewModel model)
	{
		// The raw graph is taken from the derivative graph, so both views show the same source
		// data.
		pulseGraph = deriv.SourcePulseGraph;
		pulseDerivativeGraph = deriv;
		pulseProfile = profile;
		curvePoller = poller;
		SecondDerivativeWindow = EmbeddedData.GetInt(7);
		PulseGraphViewModel = new PulseGraphViewModel();
		PulseDerivativeGraphViewModel = new PulseGraphViewModel();
		// Each time the derivative graph changes, BIPValue, BIPDelta and BIPCenter are
		// re-announced.
		pulseDerivativeGraph.GraphItemChanged += OnDerivativeGraphChanged;
		// A change to any configuration property refreshes the center and window displays.
		config.PropertyChanged += OnConfigurationPropertyChanged;
		FirstDerivativeWindow = EmbeddedData.GetInt(7);
		moduleViewModel = model;
		Gaussw = EmbeddedData.GetInt(32);
		this.config = config;
		this.step = step;
		PolleCurveAveragingWindow = EmbeddedData.GetInt(20);
		PulseDerivativeGraphViewModel.AddGraph(pulseDerivativeGraph);
		PulseGraphViewModel.AddGraph(pulseGraph);
		// Module changes only re-announce Resolution.
		model.GraphItemChanged += OnModuleChanged;
	}

	private void OnModuleChanged(object sender, System.EventArgs e)
	{
		OnPropertyChanged("Resolution");
	}

	private void OnConfigurationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		OnPropertyChanged("BIPCenter");
		OnPropertyChanged("BIPWindow");
	}

	private void OnDerivativeGraphChanged(object sender, System.EventArgs e)
	{
		OnPropertyChanged("BIPValue");
		OnPropertyChanged("BIPDelta");
		OnPropertyChanged("BIPCenter");
	}
}

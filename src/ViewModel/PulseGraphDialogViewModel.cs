using System.ComponentModel;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel;

/// <summary>
/// Dialog state for the pulse graph and its derivative graph, kept in sync with the poller, the
/// configuration and the module view model.
/// </summary>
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
			PropertyNotifier.uaa(this, "ADCFrequency");
		}
	}

	public int BIPCenter
	{
		get
		{
			// The value is always read from the step, never from _BIPCenter, so the setter's
			// effect is to raise notifications for BIPCenter and the BIPWindow derived from it.
			return bmm.ugg(step);
		}
		set
		{
			_BIPCenter = value;
			PropertyNotifier.uaa(this, "BIPCenter");
			PropertyNotifier.uaa(this, "BIPWindow");
		}
	}

	public string BIPWindow
	{
		get
		{
			// Returns "-" when the module does not provide IBipSettings, so the window text never
			// fails for other modules.
			if (SingletonHolder212.ygt(moduleViewModel) is IBipSettings)
			{
				int num = bmm.ugg(step) - bmn.ugi(SingletonHolder212.ygt(moduleViewModel) as IBipSettings) / EmbeddedData.GetInt(4);
				string text = IndexReference.rwo(ref num);
				string text2 = "\t  ";
				num = bmm.ugg(step) + bmn.ugi(SingletonHolder212.ygt(moduleViewModel) as IBipSettings) / EmbeddedData.GetInt(4);
				return string.Concat(text, text2, IndexReference.rwo(ref num));
			}
			return "-";
		}
	}

	public string BIPTolerance
	{
		get
		{
			// Reads the step from the module view model on each call rather than using the step
			// field.
			Cascade.Model.Testplans.ICrTestPlanStepUIS iCrTestPlanStepUIS = ItemValueReader.ufe(SingletonHolder213.ygv(moduleViewModel)) as Cascade.Model.Testplans.ICrTestPlanStepUIS;
			int num = bmm.ugg(iCrTestPlanStepUIS) - bmt.ugu(iCrTestPlanStepUIS);
			string text = IndexReference.rwo(ref num);
			string text2 = " .. ";
			num = bmm.ugg(iCrTestPlanStepUIS) + bmt.ugu(iCrTestPlanStepUIS);
			return text + text2 + IndexReference.rwo(ref num);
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
			// Each pulse-view setter derives the other flag from its own value and passes it to
			// the poller, then raises notifications for both properties so bound controls stay
			// consistent.
			fullPulse = (bipOnly ? 1 : 0) == EmbeddedData.GetInt(0);
			PropertyNotifier.uaa(this, "BIPOnly");
			curvePoller.PolleBIPOnly = BIPOnly;
			PropertyNotifier.uaa(this, "FullPulse");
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
			PropertyNotifier.uaa(this, "FullPulse");
			curvePoller.PolleBIPOnly = BIPOnly;
			PropertyNotifier.uaa(this, "BIPOnly");
		}
	}

	public double BIPValue
	{
		get
		{
			return DoubleRounding.slm(SingletonHolder215.ygz(pulseDerivativeGraph), EmbeddedData.GetInt(0));
		}
	}

	public double Resolution
	{
		get
		{
			return DoubleRounding.slm(InstanceHolder078.uvc(pulseGraph), EmbeddedData.GetInt(4));
		}
	}

	public double BIPDelta
	{
		get
		{
			return DoubleRounding.slm(SingletonHolder216.yhb(this) - SingletonHolder217.yhd(this), EmbeddedData.GetInt(0));
		}
	}

	private void UpdateDisplayRange()
	{
		// Both graphs get the same range. Each bound is applied as soon as it is set, so a range
		// with start after stop can reach the graphs between two edits.
		InstanceHolder037.ury(SingletonHolder219.yhh(this), displayStartTime, displayStopTime);
		InstanceHolder037.ury(SingletonHolder218.yhf(this), displayStartTime, displayStopTime);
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
			PropertyNotifier.uaa(this, "DisplayStartTime");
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
			PropertyNotifier.uaa(this, "DisplayStopTime");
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
			PropertyNotifier.uaa(this, "PolleCurveAveragingWindow");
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
			// The null check covers calls made before a derivative graph is attached; the field
			// alone still keeps the value.
			if (pulseDerivativeGraph != null)
			{
				pulseDerivativeGraph.FirstDerivativeStep = value;
			}
			PropertyNotifier.uaa(this, "FirstDerivativeWindow");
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
			PropertyNotifier.uaa(this, "SecondDerivativeWindow");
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
			PropertyNotifier.uaa(this, "Gaussw");
		}
	}

	public PulseGraphDialogViewModel(PulseCurvePoller poller, PulseDerivativeGraph deriv, CrTestConfiguration config, ICrTestPlanStepUIS step, CrPulseProfileBoschUIS profile, CrUISModuleViewModel model)
	{
		// Both graph fields are assigned before the remaining setup steps, which read them or pass
		// them on.
		pulseGraph = deriv.SourcePulseGraph;
		pulseDerivativeGraph = deriv;
		pulseProfile = profile;
		curvePoller = poller;
		SingletonHolder224.yhr(this, EmbeddedData.GetInt(7));
		SingletonHolder228.yhz(this, InstanceHolder059.utq());
		// Changes in the derivative graph refresh the detected BIP value, the delta and the
		// center.
		SingletonHolder226.yhv(pulseDerivativeGraph, OnDerivativeGraphChanged);
		// Configuration changes can move the BIP center, so the center and its window are
		// refreshed.
		blh.udw(config, OnConfigurationPropertyChanged);
		SingletonHolder223.yhp(this, EmbeddedData.GetInt(7));
		moduleViewModel = model;
		SingletonHolder225.yht(this, EmbeddedData.GetInt(32));
		this.config = config;
		this.step = step;
		SingletonHolder222.yhn(this, EmbeddedData.GetInt(20));
		InstanceHolder061.utu(SingletonHolder219.yhh(this), pulseDerivativeGraph);
		InstanceHolder061.utu(SingletonHolder218.yhf(this), pulseGraph);
		// Module changes can alter the time resolution, so it is refreshed.
		SingletonHolder221.yhl(model, OnModuleChanged);
		SingletonHolder227.yhx(this, InstanceHolder059.utq());
	}

	private void OnModuleChanged(object sender, System.EventArgs e)
	{
		PropertyNotifier.uaa(this, "Resolution");
	}

	private void OnConfigurationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		PropertyNotifier.uaa(this, "BIPCenter");
		PropertyNotifier.uaa(this, "BIPWindow");
	}

	private void OnDerivativeGraphChanged(object sender, System.EventArgs e)
	{
		PropertyNotifier.uaa(this, "BIPValue");
		PropertyNotifier.uaa(this, "BIPDelta");
		PropertyNotifier.uaa(this, "BIPCenter");
	}
}

/*
 * Searches for a pulse width that brings the active injector's measured flow to a step's nominal
 * flow. RunStepAsync waits for the tester to reach the required test type and for flow to settle,
 * then arms the search. After that, each flow-meter reading arrives through OnMeasurementTick, and
 * once enough readings have passed, CheckResults evaluates the current width. The first evaluation
 * records a baseline flow at an offset width, the second sizes the step from how flow responded,
 * and later ones halve the step while moving toward the target. When the search ends,
 * ApplyToInjectorsAsync copies the result to every enabled injector.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Testplans;

internal sealed partial class FlowCalibrator
{
    public FlowCalibrator(CrTester tester)
    {
        this.tester = tester;
        // Each flow reading of the tester's flow meter is one measurement tick.
        tester.FlowMeter.FlowRatesChanged += this.OnMeasurementTick;
    }

    /// <summary>
    /// Start width of the step; it is the centre of the allowed band and the width restored after
    /// the baseline reading.
    /// </summary>
    private Int32 baselinePulseWidth;

    private Double targetFlow;

    /// <summary>
    /// Current increment added to or subtracted from pulseWidth; unsigned halving truncates, e.g.
    /// 40, 20, 10, 5, 2.
    /// </summary>
    private UInt32 stepSize;

    /// <summary>
    /// Either +1 or -1 once set; it keeps its last value when a reading equals the target.
    /// </summary>
    private Int32 direction;

    public Int32 pulseWidth;

    private UInt32 tickCount;

    private CrTester tester;

    private CrTestPlanStep step;

    private Boolean awaitingBaseline;

    /// <summary>
    /// Set after the baseline reading so that the next evaluation sizes stepSize from the measured
    /// flow response instead of halving it.
    /// </summary>
    private Boolean estimateStep;

    public Boolean TestActive;

    private Double baselineFlow;

    public event EventHandler TestStarted;

    public event EventHandler TestFinished;

    private void OnMeasurementTick(Object sender, EventArgs e)
    {
        if (!this.TestActive)
        {
            return;
        }
        this.tickCount += 1u;
        // A reading is evaluated only after the count passes the threshold, and CheckResults
        // resets the count, so readings just after a width change are skipped.
        Boolean settled = this.tickCount > (UInt32)EmbeddedData.GetInt(7);
        if (settled)
        {
            this.CheckResults();
        }
    }

    public void RefreshTestActive()
    {
        this.TestActive = false;
    }

    public async Task RunStepAsync(Int32 startPulseWidth, CrTestPlanStep step, CancellationToken cancellationToken)
    {
        this.tester.HandleFlowRatesChangeLocally = false;
        try
        {
            await Task.Delay(EmbeddedData.GetInt(105), cancellationToken);
        }
        catch (TaskCanceledException)
        {
            return;
        }
        this.tester.ResetFlowMeasurement();
        // Polls until the test type is zero or one of the listed values; only the first listed
        // value lets the step continue, as checked below.
        while (this.tester.TestType != EmbeddedData.GetInt(55)
            && this.tester.TestType != 0
            && this.tester.TestType != EmbeddedData.GetInt(68)
            && this.tester.TestType != EmbeddedData.GetInt(38)
            && this.tester.TestType != EmbeddedData.GetInt(99))
        {
            try
            {
                await Task.Delay(EmbeddedData.GetInt(58), cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return;
            }
        }
        if (this.tester.TestType != EmbeddedData.GetInt(55))
        {
            return;
        }
        this.pulseWidth = startPulseWidth;
        this.baselinePulseWidth = startPulseWidth;
        // The search starts from an offset width, so the baseline flow measured here can later be
        // compared with the flow at the start width.
        this.pulseWidth += EmbeddedData.GetInt(128);
        EventHandler eventHandler = this.TestFinished;
        if (eventHandler != null)
        {
            eventHandler(this, null);
        }
        Int32 waitCount = 0;
        try
        {
            while (!this.tester.ActiveInjector.FlowStable && waitCount < EmbeddedData.GetInt(32))
            {
                await Task.Delay(EmbeddedData.GetInt(58), cancellationToken);
                waitCount++;
            }
        }
        catch (TaskCanceledException)
        {
            return;
        }
        foreach (Injector injector in this.tester.Injectors.Where(i => i.IsEnabled))
        {
            injector.AdjustedPulseWidth = 0;
        }
        // From here on, each flow reading counts toward an evaluation.
        this.TestActive = true;
        this.awaitingBaseline = true;
        this.targetFlow = step.NominalFlow;
        this.stepSize = (UInt32)EmbeddedData.GetInt(143);
        this.step = step;
    }

    private async void CheckResults()
    {
        Double? flow = this.tester.ActiveInjector.FlowRate;
        Double deviation = Math.Abs(flow.Value - this.targetFlow);
        this.tickCount = 0u;
        // Stops when the step has shrunk below the threshold or the flow is within tolerance,
        // keeping the current width.
        if (this.stepSize < (UInt32)EmbeddedData.GetInt(11) || deviation <= EmbeddedData.GetDouble(78))
        {
            this.tester.ActiveInjector.AdjustedPulseWidth = this.pulseWidth;
            this.ApplyToInjectorsAsync();
            return;
        }
        if (this.awaitingBaseline)
        {
            this.baselineFlow = this.tester.ActiveInjector.FlowRate.Value;
            this.pulseWidth = this.baselinePulseWidth;
            EventHandler eventHandler = this.TestFinished;
            if (eventHandler != null)
            {
                eventHandler(this, null);
            }
            this.awaitingBaseline = false;
            this.estimateStep = true;
            return;
        }
        if (this.estimateStep)
        {
            // Flow difference between the offset width and the start width.
            Double flowChange = this.baselineFlow - this.tester.ActiveInjector.FlowRate.Value;
            Double currentDeviation = Math.Abs(this.tester.ActiveInjector.FlowRate.Value - this.targetFlow);
            // The ratio of flow change to remaining deviation scales the correction; e.g. a change
            // of 2 against a deviation of 4 gives 0.5, which doubles the constant.
            Double correction = EmbeddedData.GetDouble(79) / (flowChange / currentDeviation);
            // Exponents run from the largest down to 0, so stepSize becomes the largest power
            // below the correction; if none is below it, stepSize stays unchanged.
            for (Int32 exponent = EmbeddedData.GetInt(55); exponent > -1; exponent--)
            {
                UInt32 candidate = (UInt32)Math.Pow(EmbeddedData.GetDouble(1), exponent);
                if (correction > candidate)
                {
                    this.stepSize = candidate;
                    break;
                }
            }
            this.estimateStep = false;
        }
        else
        {
            this.stepSize /= 2u;
        }
        Double? measuredFlow = this.tester.ActiveInjector.FlowRate;
        if (measuredFlow > this.targetFlow)
        {
            this.direction = -1;
        }
        else if (this.tester.ActiveInjector.FlowRate < this.targetFlow)
        {
            this.direction = 1;
        }
        this.pulseWidth += (Int32)this.stepSize * this.direction;
        // A width outside the band around the start width ends the search, and the last width
        // inside the band is the one applied.
        if (this.pulseWidth > this.baselinePulseWidth + EmbeddedData.GetInt(144) || this.pulseWidth < this.baselinePulseWidth - EmbeddedData.GetInt(144))
        {
            this.tester.ActiveInjector.AdjustedPulseWidth = this.pulseWidth - (Int32)this.stepSize * this.direction;
            await this.ApplyToInjectorsAsync();
        }
        else
        {
            // Inside the band, the new width stays in pulseWidth and the next settled reading
            // evaluates it.
            EventHandler eventHandler2 = this.TestFinished;
            if (eventHandler2 != null)
            {
                eventHandler2(this, null);
            }
        }
    }

    /// <summary>
    /// Ends the search: the width found for the active injector goes to every selected injector,
    /// and the tester runs on with it.
    /// </summary>
    private async Task ApplyToInjectorsAsync()
    {
        // Clearing the flag first stops further readings from triggering evaluations.
        this.TestActive = false;
        foreach (Injector injector in this.tester.Injectors.Where(i => i.IsEnabled))
        {
            injector.AdjustedPulseWidth = this.tester.ActiveInjector.AdjustedPulseWidth;
        }
        EventHandler eventHandler = this.TestStarted;
        if (eventHandler != null)
        {
            eventHandler(this, null);
        }
    }
}

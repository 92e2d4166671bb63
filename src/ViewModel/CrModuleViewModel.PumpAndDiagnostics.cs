using Cascade.Model;
using Cascade.Model.Testplans;
using System.Threading;
using System.Threading.Tasks;

namespace Cascade.ViewModel
{
  public partial class CrModuleViewModel : TestModuleViewModel
  {
    /// <summary>How the pump runs for the corner flow (XTRIM) of the current step.</summary>
    private CrPumpSettings PumpSettings { get; set; } = new CrPumpSettings();

    private bool IsPressureConfigured { get; set; }

    private bool IsCornerFlowActive { get; set; }

    private bool IsDiagnosticsRunning { get; set; }

    private bool UseValderiaWidthOffsets { get; set; }

    /// <summary>
    /// On, the pump is regulated to pressure for the step; off, it keeps the mode its settings name.
    /// </summary>
    private void ConfigurePressure(bool configure)
    {
      this.IsPressureConfigured = configure;
      if (configure)
        this.PumpSettings.PumpMode = CrPumpMode.Pressure;
    }

    private void ResetPumpSettings()
    {
      this.PumpSettings = new CrPumpSettings();
    }

    private Task StopDiagnosticsAsync()
    {
      this.IsDiagnosticsRunning = false;
      return Task.CompletedTask;
    }

    /// <summary>
    /// Steps that measure on their own (temperature check, Bosch ISA, Valderia) mark the layout
    /// loaded here, as the other steps do after their corner flow is set.
    /// </summary>
    private Task ConfigureTestplanStepDependency()
    {
      this.isLayoutLoaded = true;
      return Task.CompletedTask;
    }

    private async Task InjectorDEPLChangedAsync()
    {
      // Cancelling before replacing the source stops work started for the previous step; tokens
      // handed out earlier stay tied to the cancelled source.
      this.cancellationSource.Cancel();
      this.cancellationSource = new CancellationTokenSource();
      // Temperature checks return before diagnostics are stopped, so running diagnostics carry on
      // through this step.
      if (this.crTester.CurrentStep is CrTestPlanStepTemperatureCheck)
      {
        this.crTester.HandleFlowRatesChangeLocally = true;
        await this.ConfigureTestplanStepDependency();
        return;
      }
      if (this.IsDiagnosticsRunning)
        await this.StopDiagnosticsAsync();
      // Bosch ISA and both Valderia measurement steps turn off local flow-rate handling; every other
      // step turns it on.
      if (this.crTester.CurrentStep is CrTestPlanStepBoschISA)
      {
        this.crTester.HandleFlowRatesChangeLocally = false;
        await this.ConfigureTestplanStepDependency();
      }
      else if (this.crTester.CurrentStep is Cascade.Model.Testplans.Valderia.CrTestPlanStepValderiaMeasureWidth)
      {
        this.UseValderiaWidthOffsets = false;
        this.crTester.HandleFlowRatesChangeLocally = false;
        await this.ConfigureTestplanStepDependency();
      }
      else if (this.crTester.CurrentStep is Cascade.Model.Testplans.Valderia.CrTestPlanStepValderiaMeasureMDP)
      {
        this.UseValderiaWidthOffsets = false;
        this.crTester.HandleFlowRatesChangeLocally = false;
        await this.ConfigureTestplanStepDependency();
      }
      else
      {
        this.crTester.HandleFlowRatesChangeLocally = true;
        if (this.PumpSettings.PumpMode == CrPumpMode.Pwm)
        {
          // In PWM pump mode, pressure is configured only for this part number when the injector
          // is not a Bridelix C4i.
          if (this.CurrentInjector.PartNumber == "186785212" && this.CurrentInjector is CrInjectorBridelixC4i == false)
            this.ConfigurePressure(true);
          else
            this.ConfigurePressure(false);
        }
        // A petrol 6 bar pulse profile configures pressure even when the PWM branch has just
        // turned it off.
        if (this.CurrentInjector.PulseProfile is PrPulseProfilePetrol6bar)
          this.ConfigurePressure(true);
        CrTester.CommandErrorResult p = await this.crTester.SetCornerFlowStateAsync(this.PumpSettings, false);
        if (p != CrTester.CommandErrorResult.NoError)
        {
          InformationDialogViewModel dialogViewModel = new InformationDialogViewModel();
          // The error code is appended directly to the message key text.
          dialogViewModel.Message = "I25R_MessageBox_Error_FlowCornerState" + p.ToString();
          this.RefreshView(this);
          this.ShowDialog(dialogViewModel);
        }
        else
          this.isLayoutLoaded = true;
      }
      // The layout is marked loaded on every path that reaches here, including after a corner-flow
      // error.
      this.isLayoutLoaded = true;
    }

    private async Task WriteXTRIMFlowConfigureParameterAsync()
    {
      this.IsCornerFlowActive = true;
      await this.crTester.SetCornerFlowStateAsync(this.PumpSettings, false);
    }

    private async Task ResetCornerFlowAsync()
    {
      this.IsCornerFlowActive = false;
    }

    /// <summary>
    /// Async void: exceptions from the awaited stop are not returned to the caller.
    /// </summary>
    private async void StopActiveTests(object context)
    {
      if (this.IsPressureConfigured)
      {
        this.ConfigurePressure(false);
        this.ResetPumpSettings();
      }
      await this.crTester.StopTestAsync();
      // Stopping diagnostics is not awaited, so the tester stops below may run before it finishes.
      if (this.IsDiagnosticsRunning)
        _ = this.StopDiagnosticsAsync();
      if (this.injectorData != null && this.injectorData.TestActive)
        this.injectorData.RefreshTestActive();
      if (this.mdpTester != null && this.mdpTester.TestActive)
        this.mdpTester.StopDetection();
    }
  }
}

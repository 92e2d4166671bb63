using Cascade.Model;
using Cascade.Model.Testplans;
using System.Threading;
using System.Threading.Tasks;

namespace Cascade.ViewModel
{
  public partial class CrModuleViewModel : TestModuleViewModel
  {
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
          if (this.TestPlan.PartNumber == "186785212" && this.CurrentInjector is CrInjectorBridelixC4i == false)
            this.ConfigurePressure(true);
          else
            this.ConfigurePressure(false);
        }
        // A petrol 6 bar pulse profile configures pressure even when the PWM branch has just
        // turned it off.
        if (this.CurrentInjector.PulseProfile is PrPulseProfilePetrol6bar)
          this.ConfigurePressure(true);
        CommandErrorResult p = await this.crTester.SetCornerFlowStateAsync(this.PumpSettings, false);
        if (p != CommandErrorResult.NoError)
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
        this.injectorData.StopTest();
      if (this.mdpTester != null && this.mdpTester.TestActive)
        this.mdpTester.StopTest();
    }
  }
}

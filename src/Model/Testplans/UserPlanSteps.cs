namespace Cascade.Model.Testplans
{
    // The step kinds a user plan is edited with (TestPlanEditViewModel.StepTypes); each keeps the
    // values of a CrTestPlanStep and is told apart by its kind. ToString gives the kind's name for
    // the editor's list.
    public class StepNoDelta : CrTestPlanStep { public override string ToString() => "No delta"; }
    public class StepMeasureFlowOpen : CrTestPlanStep { public override string ToString() => "Flow, open"; }
    public class StepMeasureFlowClosed : CrTestPlanStep { public override string ToString() => "Flow, closed"; }
    public class StepToComeBack : CrTestPlanStep { public override string ToString() => "Come back"; }
    public class StepLeakage : CrTestPlanStep { public override string ToString() => "Leakage"; }
    public class StepLeakageVacuum : CrTestPlanStep { public override string ToString() => "Leakage, vacuum"; }
    public class StepCoding : CrTestPlanStep { public override string ToString() => "Coding"; }
    public class StepMeasureRamp : CrTestPlanStep { public override string ToString() => "Ramp"; }
}

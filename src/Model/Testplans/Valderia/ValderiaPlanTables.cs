namespace Cascade.Model.Testplans.Valderia
{
    // The tables of the Valderia plans in the factory database, by the names of their columns.

    public class TestPlans
    {
        public uint TestPlanID { get; set; }
    }

    public class Tests
    {
        public int TestID { get; set; }
        public int TestCodeID { get; set; }
        public int MethodID { get; set; }
        public uint TestPlanID { get; set; }
    }

    public class TestCodes
    {
        public int TestCodeID { get; set; }
        public string Code { get; set; }
        public string Units { get; set; }
    }

    public class Methods
    {
        public int MethodID { get; set; }
        public string MethodName { get; set; }
    }

    public class TestSteps
    {
        public int TestStepID { get; set; }
        public int TestID { get; set; }
        public string Description { get; set; }
        public double MeasureLower { get; set; }
        public double MeasureLowerStat { get; set; }
        public double MeasureUpper { get; set; }
        public double MeasureUpperStat { get; set; }
        public double Repeat { get; set; }
        public double Duration { get; set; }
        public double DurationStat { get; set; }
        public double InjectionDwell { get; set; }
        public double InjectionDwellStat { get; set; }
        public double SOI { get; set; }
        public double SOIStat { get; set; }
        public int Pulse2 { get; set; }
    }
}

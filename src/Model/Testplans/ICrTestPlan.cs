/*
 * Defines the kinds of test plan and a test plan contract that exposes its record ID, its kind and
 * its steps.
 */
namespace Cascade.Model.Testplans
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public enum TestPlanType
	{
		TESTPLAN_TYPE_CODING,
		TESTPLAN_TYPE_CHECK,
		TESTPLAN_TYPE_VALDERIA_DLWR,
		TESTPLAN_INVALID,
		TESTPLAN_TYPE_UIS,
		Petrol6Bar,
	}

    
    /// <summary>
    /// Sum type of UIS, Piezo (for common rail)
    /// </summary>
    public interface ICrTestPlan
    {
        uint DataRecordID { get; set; }
        TestPlanType TestPlanType { get; set; }

        /// <summary>
        /// Steps has no setter, but it returns a List, so callers can still change its contents;
        /// GetTestPlanSteps returns the steps asynchronously.
        /// </summary>
        List<CrTestPlanStep> Steps { get; }
        Task<List<CrTestPlanStep>> GetTestPlanSteps();
    }
}

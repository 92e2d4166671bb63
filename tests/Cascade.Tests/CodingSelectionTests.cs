using System.Collections.Generic;
using Cascade.Model.Coding;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.Valderia;
using Xunit;

namespace Cascade.Tests
{
    public class CodingSelectionTests
    {
        [Fact]
        public void CodingPicksTheCodeOfTheInjectorAndItsPlan()
        {
            var coding = new Coding();

            // The code type is read from whatever injector was assigned last.
            coding.InjectorForCoding = new CrInjectorBridelix();
            Assert.Equal(CodeType.BRIDELIX_C2I, coding.CodeType);

            // A Valderia plan codes ValderiaIDW when it is a DLW plan or measures widths, else ValderiaID.
            var valderia = new CrInjectorValderia { Testplan = new CrTestPlanValderiaOtherDLW() };
            coding.InjectorForCoding = valderia;
            Assert.Equal(CodeType.VALDERIA_IDW, coding.CodeType);

            valderia.Testplan = new CrTestPlanValderiaOther { Steps = new List<CrTestPlanStep> { new CrTestPlanStepValderiaMeasureWidth() } };
            // The injector is assigned again after its plan changes, so the code type is read
            // against the new plan.
            coding.InjectorForCoding = valderia;
            Assert.Equal(CodeType.VALDERIA_IDW, coding.CodeType);

            // A plain measure step, in a plan that is not a DLW plan, gives ValderiaID.
            valderia.Testplan = new CrTestPlanValderiaOther { Steps = new List<CrTestPlanStep> { new CrTestPlanStepMeasure() } };
            coding.InjectorForCoding = valderia;
            Assert.Equal(CodeType.VALDERIA_ID, coding.CodeType);
        }
    }
}

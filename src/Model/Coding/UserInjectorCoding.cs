/*
 * Codes a user-defined injector whose code is always "User", for any channel or result; both
 * result checks drop one step type from the plan before deferring to the base class.
 */
using System.Collections.Generic;

namespace Cascade.Model.Coding
{
    public class UserInjectorCoding : CodingBase, ICoding
    {
        public Testplans.CrInjectorUser injector;
        public override string CodeIdentifierString => "User";
        public override CodeType CodeType { get => CodeType.USER; }

        public override string GetCode(int Channel, int resultNo) => "User";

        override public Testplans.ICrInjector InjectorForCoding
        {
            get => injector;
            // The cast leaves null in the field when the value is not a CrInjectorUser.
            set => this.injector = value as Testplans.CrInjectorUser;
        }

        public UserInjectorCoding()
        {
            injector = new Testplans.CrInjectorUser();
        }

        public UserInjectorCoding(Testplans.CrInjectorUser injector)
        {
            this.injector = injector;
        }

        public override bool AreAllResultsMeasured(int channel, Testplans.CrTestPlan plan)
        {
            // Copies the steps that fail the type test, in order, into a new plan for the base
            // check, leaving the caller's step list unchanged; if every step is excluded, the base
            // sees an empty list.
            Testplans.CrTestPlanBosch plan2 = new Testplans.CrTestPlanBosch();
            plan2.Steps = new List<Testplans.CrTestPlanStep>();

            bool bosch= false;
            foreach (var stepra in plan.Steps)
            {
                bosch = stepra is Testplans.CrTestPlanStepBoschISA;
                if (!bosch)
                    plan2.Steps.Add(stepra);
            }
            return base.AreAllResultsMeasured(channel, plan2);
        }
        public override bool AreResultsValid(int channel, Testplans.CrTestPlan plan)
        {
            // Same filter as AreAllResultsMeasured, so both checks judge the same steps.
            Testplans.CrTestPlanBosch plan2 = new Testplans.CrTestPlanBosch();
            plan2.Steps = new List<Testplans.CrTestPlanStep>();
            
            bool bosch= false;
            foreach (var stepra in plan.Steps)
            {
                bosch = stepra is Testplans.CrTestPlanStepBoschISA;
                if (!bosch)
                    plan2.Steps.Add(stepra);
            }

            return base.AreResultsValid(channel, plan2);
                
            }
    }
}

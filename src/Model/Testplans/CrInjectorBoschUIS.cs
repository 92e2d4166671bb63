/*
 * Defines a Bosch UIS injector that builds its test-plan list from database queries.
 * GetTestplansList returns the list from InjectorTableReader.adnp when that is non-null. Otherwise
 * it runs up to two independent query blocks, each gated by a string check on InjectorInfo.adpp.
 * Each block creates one plan when its query returns rows and passes its list to
 * InjectorTestplanAssigner.adod. The method then returns adnp again, so the result reflects those
 * assignments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Cascade.Model.Testplans
{
    public class CrInjectorBoschUIS : CrInjector
    {
        private string identificatorExtender;
        private string referenceInjectorName;
        private List<string> referencedInjectorsList;
        private BIPType pulseBIPType;

        public string IdentificatorExtender
        {
            get => identificatorExtender;
            set => identificatorExtender = value;
        }

        public string ReferenceInjectorName
        {
            get => referenceInjectorName;
            set => referenceInjectorName = value;
        }

        public List<string> ReferencedInjectorsList
        {
            get => referencedInjectorsList;
            set => referencedInjectorsList = value;
        }

        public BIPType PulseBIPType
        {
            get => pulseBIPType;
            set => pulseBIPType = value;
        }

        /// <summary>
        /// Both helpers are called on every construction, each with a StringTable entry.
        /// </summary>
        public CrInjectorBoschUIS()
        {
            ErrorReporter2.adnl(this, StringTable.rnf(410));
            InjectorPropertyWriter.adnn(this, StringTable.rnf(91));
        }

        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // A non-null result here skips all queries; adnp is then called a second time for the
            // return value.
            if (InjectorTableReader.adnp(this) != null)
            {
                return InjectorTableReader.adnp(this);
            }

            // This block runs only when umq returns false for the injector info and this table
            // string.
            if (!StringMatcher.umq(InjectorInfo.adpp(this), StringTable.rnf(62941)))
            {
                CrInjectorBoschUIS crInjectorBoschUis = this;
                // Slots 3 and 4 are left null at first. The formatted identifier and a closing
                // string fill them before InstanceHolder384.vsr builds the query text.
                string[] obj = new string[5]
                {
                    StringTable.rnf(62927),
                    ConnectionTextProvider.adnr(this),
                    StringTable.rnf(62780),
                    null,
                    null
                };
                uint num = IdentifierProvider.adpl(this);
                // The identifier is copied into a local because xhb takes it by ref.
                obj[3] = IdFormatter.xhb(ref num);
                obj[4] = StringTable.rnf(62765);
                DataTable dataTable = await TableLoader.abid(QueryBuilder.abib(crInjectorBoschUis, InstanceHolder384.vsr(obj)));
                // With identifier 1, the first table is discarded and replaced by the result of a
                // differently built query.
                if (IdentifierProvider.adpl(this) == 1)
                {
                    dataTable = await TableLoader.abid(QueryBuilder.abib(this, QueryTextBuilder.shd(StringTable.rnf(62927), ConnectionTextProvider.adnr(this), StringTable.rnf(62748))));
                }

                List<CrTestPlan> testPlans = TestplanListFactory.adnt();
                // Only a table with at least one row adds a plan. With zero rows the empty list is
                // still assigned below.
                if (RowCounter.abwf(RowCollectionProvider.abcz(dataTable)) > 0)
                {
                    CrTestPlanBoschUIS crTestPlanBoschUis = TestplanFactory.adsz();
                    TestPlanTypeSetter.adnx(crTestPlanBoschUis, (TestPlanType)EmbeddedData.GetInt(1));
                    TestplanIdSetter.adnz(crTestPlanBoschUis, IdentifierProvider.adpl(this));
                    PlanCollector.adob(testPlans, crTestPlanBoschUis);
                }

                InjectorTestplanAssigner.adod(this, testPlans);
            }

            // This check does not depend on the first block, so both blocks can run and both lists
            // are passed to the assigner in turn.
            if (!StringMatcher.umq(InjectorInfo.adpp(this), StringTable.rnf(62839)))
            {
                CrInjectorBoschUIS crInjectorBoschUis2 = this;
                string obj2 = StringTable.rnf(63166);
                uint num = IdentifierProvider.adpl(this);
                DataTable dataTable2 = await TableLoader.abid(QueryBuilder.abib(crInjectorBoschUis2, QueryTextBuilder.shd(obj2, IdFormatter.xhb(ref num), StringTable.rnf(62765))));
                List<CrTestPlan> dlnTestPlans = TestplanListFactory.adnt();
                if (RowCounter.abwf(RowCollectionProvider.abcz(dataTable2)) > 0)
                {
                    CrTestPlanBoschUISDLN crTestPlanBoschUisDln = DlnTestplanFactory.adtb();
                    TestPlanTypeSetter.adnx(crTestPlanBoschUisDln, (TestPlanType)EmbeddedData.GetInt(1));
                    TestplanIdSetter.adnz(crTestPlanBoschUisDln, IdentifierProvider.adpl(this));
                    PlanCollector.adob(dlnTestPlans, crTestPlanBoschUisDln);
                }

                InjectorTestplanAssigner.adod(this, dlnTestPlans);
            }

            return InjectorTableReader.adnp(this);
        }

        /// <summary>
        /// Maps value minus 151 to a fixed offset. For example, 157 gives 6 and returns -30, and
        /// 151 gives 0 and returns -22. Unlisted inputs such as 152 return -1.
        /// </summary>
        internal static int SelectOffset(int value)
        {
            int num = value;
            return (num - 151) switch
            {
                6 => -30,
                4 => -28,
                2 => -20,
                5 => -21,
                0 => -22,
                _ => -1,
            };
        }
    }
}

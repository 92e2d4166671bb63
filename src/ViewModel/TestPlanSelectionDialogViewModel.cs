using System.Collections.Generic;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// The test plan selection of a module: factory plans, user plans and saved results.
    /// </summary>
    public class TestPlanSelectionDialogViewModel : TestPlanSelectionBaseDialogViewModel
    {
        /// <summary>
        /// No UIS or petrol manufacturer among the visible ones: the common rail plans.
        /// </summary>
        public TestPlanSelectionDialogViewModel(LastSearchObject lastsearch)
            : this(lastsearch, new List<CrManufacturer>())
        {
        }

        public TestPlanSelectionDialogViewModel(LastSearchObject lastsearch, List<CrManufacturer> visible_manufacturers)
            : base(lastsearch, visible_manufacturers)
        {
        }
    }
}

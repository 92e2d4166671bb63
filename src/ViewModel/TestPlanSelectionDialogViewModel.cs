using System.Collections.Generic;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// The test plan selection of a module: factory plans, user plans and saved results.
    /// </summary>
    public class TestPlanSelectionDialogViewModel : TestPlanSelectionBaseDialogViewModel
    {
        public TestPlanSelectionDialogViewModel(LastSearchObject lastsearch, List<CrManufacturer> visible_manufacturers)
            : base(lastsearch, visible_manufacturers)
        {
        }
    }
}

/*
 * Keeps step results numbered in sequence as they are appended.
 */
using System.Linq;

namespace Cascade.Model.Testplans
{
    public class ResultsList : System.Collections.Generic.List<CrTestPlanStepResult>
    {
        public void AddNext(CrTestPlanStepResult item)
        {
            // Numbers the item one above the highest existing number, e.g. 1 and 4 give 5; an
            // empty list increments the item's own number.
            bool hasResults = base.Count > 0;
            uint number = item.ResultNumber;
            if (hasResults)
            {
                number = this.Max(result => result.ResultNumber);
            }
            item.ResultNumber = number + 1u;
            base.Add(item);
        }
    }
}

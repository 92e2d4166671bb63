/*
 * Holds a CorrectionsObject: creates one from an optional ID, loads one asynchronously by ID,
 * updates its ID, and handles and raises change events.
 */
using System;
using System.Threading.Tasks;
using Cascade.Model.Testplans;

namespace Cascade.Model.Testplans
{
    public interface ICorrectionsTargetInterface
    {
        CorrectionsObject CorrectionsObject { get; set; }
        void CorrectionsObjectChangedHandler(object sender, EventArgs e);
        event EventHandler CorrectionsObjectChangedEvent;
        void CreateCorrectionObject(uint? correction_object_id);
        Task LoadCorrectionObject(uint correction_object_id);
        void UpdateCorrectionsID(uint id);
    }
}

using System;
using System.Data;
using Cascade.Resources;

namespace Cascade.Model.Testplans
{
    /// <summary>
    /// The application (calibration file) row a new-series Bosch step refers to by its index.
    /// </summary>
    public class ApplicationTypeBosch
    {
        public int Index { get; set; }

        public string FileName { get; set; }

        public int EventId { get; set; }

        public ApplicationTypeBosch()
        {
        }

        public ApplicationTypeBosch(DataRow row, int eventId)
        {
            Index = Convert.ToInt32(row[Strings.Index]);
            FileName = Convert.ToString(row["FileName"]);
            EventId = eventId;
        }
    }
}

using System.Collections.Generic;
using Cascade.Model.Coding.Valderia;
using Xunit;

namespace Cascade.Tests
{
    public class CodingTests
    {
        [Fact]
        public void ValderiaCodeCarriesEachMeasuredDeviationAndReadsBack()
        {
            var encoder = new ValderiaMeasureContext { CodeType = ValderiaCodeType.VALDERIA_TYPE4_16 };
            var record = new MeasurementBuffer { Status = 1, Values = new List<double> { 2, -3 } };
            string code = encoder.FormatCode(record, false);
            var changed = new MeasurementBuffer { Status = 1, Values = new List<double> { 2, -4 } };

            Assert.NotEqual(code, encoder.FormatCode(changed, false));
            Assert.Equal(new List<double> { 2, -3 }, encoder.ParseCode(code).Values.GetRange(0, 2));
        }
    }
}

/*
 * Piezo pulse settings: an integer charge time and a double voltage.
 */
namespace Cascade.Model.Testplans
{

	public interface ICrPulseProfilePiezo
	{
		int TChargePiezo { get; set; }
		double UPiezo { get; set; }

	}
}

/*
 * Second-pulse settings for a 4-pin UIS pulse profile: the voltages and currents are doubles, and
 * the beginning time is an int.
 */
namespace Cascade.Model.Testplans
{

	public interface ICrPulseProfile4pinUIS
	{
		double second_low_voltage { get; set; }

		double second_high_voltage { get; set; }

		double second_boost_current { get; set; }

		double second_first_current { get; set; }

		double second_hold_current { get; set; }

		int second_beginning_time { get; set; }
	}
}

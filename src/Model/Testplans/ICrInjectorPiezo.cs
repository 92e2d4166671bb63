/*
 * Holds a BoschISAClass for each injector channel, reachable through four fixed properties or by
 * an integer channel number.
 */
namespace Cascade.Model.Testplans
{

	public interface ICrInjectorPiezo
	{
		BoschISAClass Injector1ISAClass { get; set; }

		BoschISAClass Injector2ISAClass { get; set; }

		BoschISAClass Injector3ISAClass { get; set; }

		BoschISAClass Injector4ISAClass { get; set; }

		BoschISAClass ISAClass(int channel);
		void SetISAClass(int channel, BoschISAClass ISAClass);
	}
}

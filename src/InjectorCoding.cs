/*
 * Exposes the injector held for coding through a property that reads and replaces it.
 */
using Cascade.Model.Coding;
using Cascade.Model.Testplans;

internal sealed class InjectorCoding : CodingBase, ICoding
{
	protected ICrInjector Injector;

	public override ICrInjector InjectorForCoding
	{
		get { return Injector; }
		set { Injector = value; }
	}

	public InjectorCoding()
	{
	}
}

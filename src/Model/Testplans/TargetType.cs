/*
 * Marks a target as either user or factory, with two values.
 */
namespace Cascade.Model.Testplans
{
	public enum TargetType
	{
		TARGET_TYPE_USER,
		TARGET_TYPE_FACTORY,
	}

}

/*
 * Pairs an injector name with a reference ID in two public fields.
 */
namespace Cascade.Model.Testplans.Valderia
{
    public class CrValderiaReference
    {
        public string InjectorName;
        public int ReferenceID;
    }
}

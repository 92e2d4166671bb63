/*
 * The idle, running and error states of an injector test.
 */
namespace Cascade.Model.DeviceCommunication
{
    public enum InjectorTestState
    {
            Idle, Running,
            Error        
    }
}

/*
 * Declares a sealed command type that adds no members to its DeviceCommand base.
 */
using Cascade.Model;

internal sealed class InitializationCommand : DeviceCommand
{
}

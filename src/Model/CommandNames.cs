/*
 * Holds command names as compile-time string constants; at present only the activation command.
 */
namespace Cascade.Model
{
    public static class CommandNames
    {
        public const string Activate = "activation";
    }
}

namespace Cascade.Model
{
    /// <summary>
    /// The switch PulseCurvePoller.Poll asks before it requests a curve. Nothing in the program
    /// turns it off: the pulse graphs start and stop their pollers by registering them with the
    /// communicator, so every registered poll is let through.
    /// </summary>
    public static class ValveResponsePoller
    {
        public static bool EnableBIPonly() => true;
    }
}

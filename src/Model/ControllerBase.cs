namespace Cascade.Model
{
    /// <summary>
    /// The four injector channels of the tester, as the controller numbers them.
    /// </summary>
    public static class ControllerBase
    {
        public const int Channel1 = 1;
        public const int Channel2 = 2;
        public const int Channel3 = 3;
        public const int Channel4 = 4;
    }
}

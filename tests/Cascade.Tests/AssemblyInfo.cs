using Xunit;

// The program keeps process-wide state (user folders, database paths, the device link's timers):
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

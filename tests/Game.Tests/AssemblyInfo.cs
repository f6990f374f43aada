using Xunit;

// The engine stand-in is one static, single-threaded world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

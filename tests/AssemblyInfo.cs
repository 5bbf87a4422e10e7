using Xunit;

// The tests share the registry and the simulator's files, so they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

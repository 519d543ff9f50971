using Xunit;

// The tests share the process-wide view Controller, FactoryManager and the one service stand-in, so
// they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

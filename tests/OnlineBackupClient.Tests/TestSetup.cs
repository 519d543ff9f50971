using Xunit;

// The tests share the client's static state (settings engines, the web service connection, the
// view controller) and the one service stand-in, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

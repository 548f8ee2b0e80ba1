using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

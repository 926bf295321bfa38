using Xunit;

// The engine stand-in runs one frame loop for the whole process, so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

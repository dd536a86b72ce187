using Xunit;

// The tests share Unity's static state (objects, frames, resources), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

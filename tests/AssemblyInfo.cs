using Xunit;

// Windows Forms under Mono keeps one display connection: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests share the static stand-in engine, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

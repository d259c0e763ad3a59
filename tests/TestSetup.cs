// The host stand-in is one process-wide session, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

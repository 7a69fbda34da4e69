using Xunit;

// WebServiceManager is a singleton whose events stay subscribed, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

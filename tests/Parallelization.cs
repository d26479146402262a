using Xunit;

// The test classes share process-wide settings: HttpClient.ProxyAddress (the website stand-in), HouseGlobal.CurrentUser
// (the user folder, database and logs) and the managers' singletons. A class can join only one collection, and the
// posting tests need both the proxy and the user, so the collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

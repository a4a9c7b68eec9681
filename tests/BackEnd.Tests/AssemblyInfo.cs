// The programs under test show forms and message boxes and share the AF store folder: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

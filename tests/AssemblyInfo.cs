// The program's singletons (Util, FileDAO, SequenceDAO, settings) are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

using Xunit;

// The tests share the core's process-wide state (SettingsManager.Instance, ProcessingEngine.PluginInstance), so
// their classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

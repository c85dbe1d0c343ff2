using System.Reflection;
using MelvaTec;
using MelvaTec.Modules;

[assembly: AssemblyTitle("MelvaTec")]
[assembly: AssemblyProduct("MelvaTec")]
// The build number counts days since 2000-01-01 and the revision two-second steps of that day.
[assembly: AssemblyVersion("1.0.*")]

// The modules ModuleManager creates at start (CoreModule is named by ModuleManager itself).
[assembly: Module(typeof(LicensingModule))]
[assembly: Module(typeof(ContextModule))]
[assembly: Module(typeof(UserSettings))]
[assembly: Module(typeof(ShowCacheModule))]
[assembly: Module(typeof(ViewingModule))]
[assembly: Module(typeof(ChannelInfoModule))]
[assembly: Module(typeof(DataInputModule))]
[assembly: Module(typeof(RecordingModule))]
[assembly: Module(typeof(ErrorHandlingModule))]
[assembly: Module(typeof(DebugModule))]

// The guide-data gatherers the user can add.
[assembly: Gatherer(typeof(MelvaTec.Modules.Gatherers.XmlTvGatherer))]
[assembly: Gatherer(typeof(MelvaTec.Modules.Gatherers.D1Gatherer))]
[assembly: Gatherer(typeof(MelvaTec.Modules.Gatherers.EpgGatherer))]
[assembly: Gatherer(typeof(MelvaTec.Modules.Gatherers.DummyGatherer))]

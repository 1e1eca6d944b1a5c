// Stand-in for Android's launcher: starts the app as a tap on its icon would, then stays until stopped.
using System.Reflection;
using System.Threading;

Android.App.Launcher.Start(Assembly.Load("BelteNo.Droid"));
Thread.Sleep(Timeout.Infinite);

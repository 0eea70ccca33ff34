// The browser plug-in's part: creates BelviNo.App, raises Startup and pumps the dispatcher until
// the main window has closed.
Headless.Host.Run(() => new BelviNo.App());
return 0;

// AndroidHost: a console program that does Android's part when the app is launched, and no more,
// on the plain Android stand-in (stubs/Mono.Android): its ActivityThread.Main makes this thread the
// app's main thread and the application context, creates MainActivity and calls its OnCreate, and
// runs the main loop. Each page that becomes current is printed. It ends on Ctrl+C or end of input.
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Torbelix.Automation.Client.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

Platform.CurrentPageChanged += (sender, page) =>
{
    // From the outermost page in, e.g. "NavigationPage > HubListPage".
    var chain = new[] { page }.Concat(Ancestors(page)).Reverse().Select(p => p.GetType().Name);
    Console.WriteLine("Current page: " + string.Join(" > ", chain));
};
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    Looper.MainLooper.Quit();
};
new Thread(() =>
{
    while (Console.ReadLine() != null) { }
    Looper.MainLooper.Quit();
}) { IsBackground = true }.Start();

ActivityThread.Main(typeof(MainActivity));

static System.Collections.Generic.IEnumerable<Page> Ancestors(Element element)
{
    for (var parent = element.Parent; parent is Page page; parent = parent.Parent)
        yield return page;
}

// Stand-in for the phone: starts the app on the console device (Device.cs) and takes its commands
// from standard input, one a line, writing the screen after each. `help` lists the commands.
using System;
using Brivaza.Host;

var phone = new Phone(Console.Out);
// Loads the app's assembly before the platform starts, so DependencyService finds its [Dependency] classes.
var app = typeof(Brivaza.App);
phone.Start(() => new Brivaza.App());
Console.Write(phone.Show());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    if (line.Trim() == "help") Console.WriteLine(Phone.Help);
    else if (!phone.Run(line)) break;
}

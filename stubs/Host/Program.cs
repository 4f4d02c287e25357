// Stand-in for the browser plug-in that loads VideoGif: it starts VideoGif.App, runs the dispatcher and
// passes on the commands read from standard input, one a line (see README); --oob runs it out of browser.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;

bool quit = false;
BrowserHost.Start(new VideoGif.App(), args.Contains("--oob"));
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tree": BrowserHost.Tree(); break;
            case "click": BrowserHost.Click(words[1]); break;
            case "type": BrowserHost.Type(words[1], string.Join(" ", words.Skip(2))); break;
            case "enter": BrowserHost.Enter(words[1]); break;
            case "focus": BrowserHost.Focus(words[1]); break;
            case "files": BrowserHost.Files(words.Skip(1).ToArray()); break;
            case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture))); break;
        }
    }
    Deployment.Current.Dispatcher.BeginInvoke(() => quit = true);
}) { IsBackground = true }.Start();
BrowserHost.Run(() => quit, double.MaxValue);
BrowserHost.Exit();

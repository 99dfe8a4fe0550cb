// The start: does the phone's part. It starts the app, opens its first page, then reads one command
// a line from standard input (see README.md) until input ends or the back key leaves the app.
using System;
using System.Globalization;
using System.Linq;
using PhoneStubs;
using ScoreHelper;

PhoneHost phone = PhoneHost.Start(() => new App());
string line;
while (!phone.Closed && (line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    Console.WriteLine("> " + line.Trim());
    string Arg(int i) => i < words.Length ? words[i] : throw new FormatException("missing argument " + i + " of " + words[0]);
    double Number(int i) => double.Parse(Arg(i), CultureInfo.InvariantCulture);
    try
    {
        switch (words[0])
        {
            case "tap": phone.Tap(Arg(1)); break;
            case "bar": phone.Bar(line.Trim().Substring(3).Trim()); break;
            case "type": phone.Type(Arg(1), string.Join(" ", words.Skip(2))); break;
            case "key": phone.Key(Arg(1), (int)Number(2)); break;
            case "select": phone.Select(Arg(1), (int)Number(2)); break;
            case "drag": phone.Drag(Arg(1), words.Skip(2).ToArray()); break;
            case "touch": phone.Touch(Arg(1), Number(2), Number(3)); break;
            case "swipe": phone.Swipe(Arg(1), Number(2), words.Length > 3 && words[3] == "slow"); break;
            case "back": phone.Back(); break;
            case "show": Console.Write(phone.Show()); break;
            default: Console.WriteLine("! unknown command " + words[0]); break;
        }
    }
    catch (Exception e) when (e is InvalidOperationException || e is FormatException)
    {
        Console.WriteLine("! " + e.Message);
    }
}
if (phone.Closed)
    Console.WriteLine("[the app is left]");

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
    string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    Console.WriteLine("> " + line.Trim());
    try
    {
        string rest = line.Trim().Substring(words[0].Length).Trim();
        double Number(int i) => double.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "tap": phone.Tap(rest); break;
            case "bar": phone.Bar(rest); break;
            case "type": phone.Type(words[1], words.Length > 2 ? words[2] : ""); break;
            case "key": phone.Key(words[1], (int)Number(2)); break;
            case "select": phone.Select(words[1], (int)Number(2)); break;
            case "drag": phone.Drag(words[1], rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray()); break;
            case "touch": words = rest.Split(' '); phone.Touch(words[0], Number(1), Number(2)); break;
            case "swipe": phone.Swipe(words[1], Number(2)); break;
            case "back": phone.Back(); break;
            case "show": Console.Write(phone.Show()); break;
            default: Console.WriteLine("! unknown command " + words[0]); break;
        }
    }
    catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("! " + e.Message);
    }
}
if (phone.Closed)
    Console.WriteLine("[the app is left]");

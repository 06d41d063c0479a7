// The start: runs the app in the phone's stand-in, its store in the folder that the command line
// names or in the user's local data folder, and reads the host's commands from standard input.
using System;
using System.IO;

var folder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LocalizalosApp");
Phone.Current.Start(folder);
Console.WriteLine(Phone.Current.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    try
    {
        Console.WriteLine(Phone.Current.Run(line));
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}

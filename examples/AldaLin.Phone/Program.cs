// Does Android's part for AldaLin and no more: launches MainActivity on the phone stand-in as the launcher
// would, then reads the device's commands from standard input, one a line, and prints what each shows.
using System;
using AldaLin.Droid;
using Phone;

using (var handset = new Handset())
{
    handset.Launch<MainActivity>();
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        line = line.Trim();
        if (line.Length == 0)
        {
            continue;
        }
        Console.WriteLine("> " + line);
        var output = handset.Run(line);
        if (output.Length > 0)
        {
            Console.WriteLine(output);
        }
    }
}

using System;
using UnityEngine;

// The start: loads scene 0 and reads typed commands, one a line, until input ends.
Commands.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Commands.Run(line);
    }
    catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
    {
        Debug.output("cannot do \"" + line.Trim() + "\": " + e.Message);
    }
}

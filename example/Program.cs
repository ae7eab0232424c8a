/*
 * Runs stdin lines as host commands until input ends or quit, printing argument errors.
 */
using System;
using UnityEngine;

Host.Start();
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    try { Host.Execute(line); }
    catch (Exception e) when (e is ArgumentException || e is FormatException) { Console.WriteLine(e.Message); }
}

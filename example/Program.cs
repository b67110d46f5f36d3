using System;
using System.IO;
using UnityEngine;

// Starts the game on the scene the example builds; the first argument names the data folder.
var scene = new Scene(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
Console.Write(scene.Screen());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    scene.Command(line);
    Console.Write(scene.Screen());
}
PlayerLoop.Quit();

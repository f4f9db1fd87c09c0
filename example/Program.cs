// The host's part, as Unity does it: create the first scene's root GameObject (again when the game reloads the scene)
// and run the player loop.
// usage: dotnet run --project example -- [seconds]   (default 10)
using System.Globalization;
using AllaVex;
using UnityEngine;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
PlayerLoopHost.LoadFirstScene(() => new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>());
PlayerLoopHost.Run(seconds);

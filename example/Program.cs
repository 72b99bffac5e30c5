/*
 * Starts the game: builds the scene, runs its first frame, then plays the commands typed on
 * standard input, one a line, and prints the state after each: a button's name clicks it, "space"
 * presses Space for a frame, "touch" touches the screen for two frames, "esc" presses Escape, and
 * a number runs that many frames. It ends at the end of input, on Quit or when a scene is loaded.
 * An argument N runs Editor mode with level N placed in the scene.
 */
using System;
using UnityEngine;

GameScene scene = new GameScene(args.Length > 0 ? int.Parse(args[0]) : 0);
scene.Frames(1);
Console.WriteLine(scene.State());
string line;
while (!Application.quitRequested && Application.loadedLevel == null && (line = Console.ReadLine()) != null)
{
	line = line.Trim();
	if (line == "space")
	{
		scene.Press(KeyCode.Space);
	}
	else if (line == "esc")
	{
		scene.Press(KeyCode.Escape);
	}
	else if (line == "touch")
	{
		scene.TouchScreen();
	}
	else if (int.TryParse(line, out int frames))
	{
		scene.Frames(frames);
	}
	else if (!scene.Click(line))
	{
		Console.WriteLine(line + " is not a button on screen");
	}
	Console.WriteLine(scene.State());
}

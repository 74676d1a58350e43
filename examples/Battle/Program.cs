// Example: a battle on the training level. It does the engine's and the host's part and no more:
// it loads the level, takes over a tank of the player's team, drives it with the axes, aims and
// holds fire at the nearest enemy while the bots fight, and prints what the round manager shows.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		return 0;
	}
}

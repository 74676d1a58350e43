// The loader scene's objects, as the level holds them: the SimpleLoader component with the status
// label, the progress rotor and the Repeat, Exit and update-prompt objects it turns on and off.
using UnityEngine;

public static class LoaderScene
{
	public static SimpleLoader Build()
	{
		SimpleLoader loader = new GameObject("Loader").AddComponent<SimpleLoader>();
		loader.Status = new GameObject("Status").AddComponent<UILabel>();
		loader.ProgressRotor = new GameObject("ProgressRotor");
		loader.RepeatButton = Hidden("RepeatButton");
		loader.ExitButton = Hidden("ExitButton");
		loader.ExitButton.AddComponent<ExitGameButtonClick>();
		loader.UpdateGame = Hidden("UpdateGame");
		return loader;
	}

	static GameObject Hidden(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}
}

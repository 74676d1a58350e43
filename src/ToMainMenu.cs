using UnityEngine;

/// <ru>
/// Скрипт обрабатывающий события предатействующие возврашению з битвы в главное меню
/// </ru>
/// <en>
/// Скрипт обрабатывающий события предатействующие возврашению з битвы в главное меню
/// </en>

public class ToMainMenu : MonoBehaviour 
{

	private void OnClick() 
	{
		// Loads the scene named SimpleLoader by name, so it must be in the build settings under
		// exactly that name.
		Application.LoadLevel("SimpleLoader");
	}

}

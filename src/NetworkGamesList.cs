using UnityEngine;

/// <summary>
/// The list that holds the battle buttons of the server list: it hands the scene's panels, labels,
/// bar and theme to each of its buttons (each NetworkClick whose ListController it is).
/// </summary>
public class NetworkGamesList : MonoBehaviour {
	public UIPanel PopupPanel;
	public UILabel PopupStatus;
	public UILabel Status;
	public UIProgressBar LoadingProgress;
	public AudioSource Theme;
	public UIPanel GUIPanel;
	public UIPanel ProgressPanel;

	void Start ()
	{
		foreach (NetworkClick Button in FindObjectsOfType<NetworkClick>())
		{
			if (Button.ListController != this)
				continue;
			Button.PopupPanel = PopupPanel;
			Button.PopupStatus = PopupStatus;
			Button.Status = Status;
			Button.LoadingProgress = LoadingProgress;
			Button.Theme = Theme;
			Button.GUIPanel = GUIPanel;
			Button.ProgressPanel = ProgressPanel;
		}
	}
}

using UnityEngine;

public class ShowMenuClick : MonoBehaviour {
	public StartScript StartScript;
	// Use this for initialization
	void Start () {
		// Needs an object named GameRoundManager with a StartScript. This replaces any value set
		// in the inspector.
		StartScript = GameObject.Find("GameRoundManager").GetComponent<StartScript>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnClick() {
		StartScript.StartMenu();
	}
}

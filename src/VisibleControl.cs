using UnityEngine;

public class VisibleControl : MonoBehaviour {

	private Camera cam;
	public float Distance;
	// Use this for initialization

	private bool visible=true;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (cam == null){
			// Requires a scene object named "Main Camera".
			cam = GameObject.Find("Main Camera").GetComponent<Camera>();
		}
		// Touches the renderer only when the state flips. The object is shown while closer than
		// Distance.
		if(visible!=(Vector3.Distance(cam.transform.position,gameObject.transform.position)<Distance)){
			visible=!visible;
			gameObject.renderer.enabled=visible;
		}

	}
}

using UnityEngine;

public class SetDestForAgent : MonoBehaviour {
	private NavMeshAgent agent;	
	public Transform Target;
	// Use this for initialization
	void Start () {
		agent=GetComponent<NavMeshAgent>();
		// The destination is taken once from Target's position at start. Later moves of Target are
		// not followed.
		agent.SetDestination(Target.position);
	}
	
	// Update is called once per frame
	void Update () {
	}
}

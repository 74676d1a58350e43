using UnityEngine;

public class LocalizeUILabel : MonoBehaviour
{
	public string LocalizeKey;
	// Use this for initialization
	void Start () 
	{
		// The key must exist in Localize.Locales, otherwise the lookup throws and the label keeps
		// its text.
		this.GetComponent<UILabel>().text = Localize.Locales[LocalizeKey];
	}
}

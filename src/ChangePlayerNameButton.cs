/*
 * Submits the name input and posts it with the device id to the server, showing a progress panel
 * and disabling the button while it waits. On success the SimpleLoader scene is reloaded; on error
 * the panel and button are restored and a localized connection-error message is shown.
 */
using UnityEngine;
using System.Collections;

public class ChangePlayerNameButton : MonoBehaviour {

	public  UIPanel ProgressPanel;
	public UILabel StatusLabel;
	public GameObject StatusPanel;
	public UIInput Input;
	
	public bool ChangeByGold;
	
	void OnClick ()
	{
		// Submit runs before Input.value is read in the coroutine, so the posted name is the
		// submitted text.
		Input.Submit();
        ProgressPanel.enabled=true;
        // Disabling the button prevents a second request until this one finishes.
        this.gameObject.GetComponent<UIButton>().isEnabled=false;
		StartCoroutine("ChangeName");
	}
	
	private IEnumerator ChangeName()
	{
		WWWForm form = new WWWForm();
		form.AddField ("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
		form.AddField ("NewUserName", Input.value);
        WWW www = new WWW("http://dallatra.example/ChangeUserName.aspx", form);
        yield return www;
        if(www.error == null)
        {
			Application.LoadLevel("SimpleLoader");
        }
        else
        {
			ProgressPanel.enabled=false;
			this.gameObject.GetComponent<UIButton>().isEnabled=true;
			StatusLabel.text = Localize.Locales["ErrorLoadingGameProfileHavingProblemsConnectingToInternet"];
        	StatusPanel.SetActive(true);
        }
	}
}

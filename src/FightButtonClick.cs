using UnityEngine;

public class FightButtonClick : MonoBehaviour
{
    StartScript StartScript;
    public GameObject UnitTypeSelector;

    void Update () {
 
	}
	
    /// <summary>
    /// NGUI sends OnClick to this component when its widget is clicked: back into the battle with
    /// the player's unit.
    /// </summary>
    void OnClick()
    {
        if (StartScript == null)
            StartScript = GameObject.Find("GameRoundManager").GetComponent<StartScript>();
        StartScript.StartLocalPlayer(StartScript.LocalPlayer.GetComponent<UnitAbstract>().UnitType);
        UnitTypeSelector.SetActive(false);
    }
}

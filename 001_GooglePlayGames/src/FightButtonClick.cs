using UnityEngine;

public class FightButtonClick : MonoBehaviour
{
    StartScript StartScript;
    public GameObject UnitTypeSelector;

    void Update () {
 
	}
	
    /// <summary>
    /// NGUI sends OnClick to this component when its widget is clicked.
    /// </summary>
    void OnClick()
    {
    }
}

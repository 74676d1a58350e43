/*
 * Quits the application when its NGUI widget receives a click.
 */
using UnityEngine;

public class ExitGameButtonClick : MonoBehaviour {
    void OnClick()
    {
        Application.Quit();
    }
}

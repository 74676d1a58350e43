using UnityEngine;
using System.Globalization;

public class FlagList : MonoBehaviour {
    public GameObject Prefab;
    /// <summary>
    /// NGUI UITable, which lays out its child objects in rows and columns.
    /// </summary>
    public UITable Table;
    private RegionInfo _country;
    private string _ISO;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
	}
}

using UnityEngine;

/// <summary>
/// Despite its name, this is a MonoBehaviour, not a Command.
/// </summary>
public class UpdateBuildingsUnlockDataCommand : MonoBehaviour
{
    // Use this for initialization
    void Start () {
	
    }
	
    // Update is called once per frame
    void Update () {
	
    }
}

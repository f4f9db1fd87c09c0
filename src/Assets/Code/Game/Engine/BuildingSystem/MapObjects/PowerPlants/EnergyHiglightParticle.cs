/*
 * A MonoBehaviour with empty Start and Update hooks, so attaching it adds no behaviour of its own.
 */
using UnityEngine;

public class EnergyHiglightParticle : MonoBehaviour {

	void Start () 
	{
	
	}
	
	void Update ()
	{
	    
	}
}

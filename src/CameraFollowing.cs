/*
 * Each frame, places this camera 50 units behind the assigned player transform, and does nothing
 * until one is set.
 */
using UnityEngine;

public class CameraFollowing : MonoBehaviour {
    public Transform playerTrans = null;

	void Start () 
    {
	
	}

	void Update () 
    {
        if (this.playerTrans != null)
        {
			this.transform.position = this.playerTrans.position + new Vector3(0,0,-50);
        }
	}
}

/*
 * A trigger-enter handler that takes no action on any collider.
 */
using UnityEngine;

public class Fort_zh01 : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
        
    
	}
}

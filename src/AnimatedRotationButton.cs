/*
 * Either spins the object about Z by rotateSpeed degrees each frame, or rocks it sinusoidally by
 * up to ±rotationAmmount degrees around rotationOffset, advancing the phase by rotateSpeed radians
 * each frame.
 */
using UnityEngine;

public class AnimatedRotationButton : MonoBehaviour {
    public float rotationOffset;
    private float phase;
    public float rotationAmmount = 10;
    public float rotateSpeed = 0.1f;
    public bool fullRotation = false;
    	void Start () {
		
	}
	
	void Update () {
        if (fullRotation == true) {
            transform.Rotate(new Vector3(0, 0, -rotateSpeed));
        }
        else {
            float rotationAdj = Mathf.Sin(phase);
            transform.localRotation = Quaternion.Euler(0,0, rotationAdj * rotationAmmount + rotationOffset);
            phase += rotateSpeed;
        }
	}
}

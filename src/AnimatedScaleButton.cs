/*
 * Pulses the object's scale each frame as normalScale plus sin(phase)·scaleAmmount, so the
 * defaults swing between 0.95 and 1.05, with Y mirrored when flipY is set. The speed is per frame,
 * not per second.
 */
using UnityEngine;

public class AnimatedScaleButton : MonoBehaviour {
    private float phase;
    public float scaleAmmount = 0.05f;
    public float scaleSpeed = 0.125f;
    public bool flipY = false;
    public float normalScale = 1f;
    	void Start () {
		
	}
	
	void Update () {
        float scaleAdj = Mathf.Sin(phase) * scaleAmmount;
        float flipAmmount = 1f;
        if (flipY == true) {
            flipAmmount = -1f;
        }
		transform.localScale = new Vector3(normalScale + scaleAdj, (normalScale + scaleAdj) * flipAmmount, 1);
        phase += scaleSpeed;
	}
}

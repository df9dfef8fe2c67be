using UnityEngine;

public class AutoDisableParticleSystem : MonoBehaviour {

    ParticleSystem ps;
    
	// Use this for initialization
	void Start () {
        if (!ps) {
            ps = GetComponent<ParticleSystem>();
        }
	}

    void OnEnable() {

    }

    void TurnOff() {
       
    }
	
	// Update is called once per frame
	void Update () {
        if (!ps.IsAlive()) {
            gameObject.SetActive(false);
        }
	}
}

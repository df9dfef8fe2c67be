/*
 * Opens the Heyzap mediation test suite when HeyZapTestCheck runs after a touch has been held for
 * at least three seconds. Update adds time only while the first touch is neither beginning nor
 * ending, and each check resets the timer.
 */
using UnityEngine;

public class HeyZapTestSuite : MonoBehaviour 
{
    float touchTime;

	// Use this for initialization
	void Start () 
    {
        touchTime = 0f;
	}

    public void HeyZapTestCheck()
    {
        Debug.Log("touch time = " + touchTime);

        if (touchTime >= 3f)
        {        
            GameObject.Find("Main").GetComponent<AdManager>().initHeyZap();
	          Heyzap.HeyzapAds.ShowMediationTestSuite();
        }

        touchTime = 0f;
    }
	
	// Update is called once per frame
    void Update()
    {

        if (Input.touchCount > 0)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                touchTime = 0f;
            }
            else
            {
                touchTime += Time.deltaTime;
            }
        }
    }
}

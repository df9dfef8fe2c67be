/*
 * Pops up a combo label near the jump position when a combo of two or more jumps is reported.
 * Update grows the label along a sine curve, then fades it and deactivates it. OnJumpAdded resets
 * the state that Update consumes, so a new combo restarts the pop even mid-fade.
 */
using UnityEngine;
using TMPro;

public class JumpComboText : MonoBehaviour {

    float SCALE_SPEED = 0.05f;
    float NORMAL_SCALE = 2.5f;
    
    float scale = 0f;
    float dt = 0f;

    bool paused = false;

    TextMeshProUGUI text;

	// Use this for initialization
	void Start () 
    {
        
	}

    void Awake()
    {
        EventManager.Instance.AddListener<GameEventType.AddedComboEvent>(OnJumpAdded);

        text = GetComponent<TextMeshProUGUI>();

        gameObject.SetActive(false);
    }

    void OnJumpAdded(GameEventType.AddedComboEvent e)
    {
        if (e.jumpCombo > 1)
        {
            gameObject.SetActive(true);
            
            if (e.jumpCombo == 2)
            {
                text.text = LocalizationManager.DoubleJump;
            }
            else if (e.jumpCombo == 3)
            {
                text.text = LocalizationManager.TripleJump;
            }
            else if (e.jumpCombo == 4)
            {
                text.text = LocalizationManager.QuadrupleJump;
            }
            else
            {
                text.text = LocalizationManager.SuperJump;
                SocialManager.checkForAchievement("SUPER_JUMP_ACHIEVEMENT_ID");
            }

            text.color = new Color(1f, 1f, 1f, 0.5f);

            Vector3 tangent = e.pos.normalized;

            // Rotates the unit direction 90 degrees so the label sits one unit outward and one
            // unit sideways.
            tangent = new Vector3(-tangent.y, tangent.x);

            transform.localPosition = (e.pos + e.pos.normalized * 1f + tangent * 1f);

            transform.localScale = new Vector2(0.001f, 0.001f);

            // Larger combos pop bigger: a combo of 2 gives 2.5, 3 gives 3.25, and 5 gives 4.75.
            NORMAL_SCALE = 2.5f + 0.75f * (e.jumpCombo - 2);

            scale = 0f;
            dt = 0f;
            paused = false;

        }
    }

	// Update is called once per frame
	void Update ()
	{
        float scale = 0f;

		if (!paused)
		{
			scale = Mathf.Sin(dt) * NORMAL_SCALE;

			transform.localScale = new Vector3(scale, scale, 1f);

			// Unscaled time keeps the pop running when the time scale is zero. dt grows by 3 per
			// second, so the sine peaks near 0.52 s and the pop stops after about 0.67 s, once dt
			// exceeds 2.
			dt += SCALE_SPEED * Time.unscaledDeltaTime * 60f;
		}
		else
		{
			if (text.color.a > 0f)
			{
				// Fading by 0.02 per frame hides the label from 0.5 alpha in about 25 frames.
				text.color = new Color(1f, 1f, 1f, text.color.a - 0.02f);

				if (text.color.a <= 0f)
				{
					gameObject.SetActive(false);
				}
			}
		}

        if (dt > 2f)
        {
            paused = true;
        }
	}
}

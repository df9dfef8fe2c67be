using UnityEngine;

public class InnerCircleRedLogic : MonoBehaviour
{
    float timeLeft = 0f;
    public GameObject InnerCircle;
    float alpha;
    float pulsePhase;

    SpriteRenderer sprite;

	 // Use this for initialization
	 void Start()
	 {
        // The listener is added before the object deactivates itself, so a later alert can switch
        // it back on.
        EventManager.Instance.AddListener<GameEventType.SpawnSpikesAlert>(OnSpikeAlert);

        sprite = gameObject.GetComponent<SpriteRenderer>();

        gameObject.SetActive(false);
	 }

    void OnSpikeAlert(GameEventType.SpawnSpikesAlert e)
    {
        pulsePhase = 0f;
        alpha = 0f;
        // Keeps pulsing for 0.75 seconds after the spikes are due.
        timeLeft = e.timeUntilSpawn + 0.75f; // some padding
        gameObject.SetActive(true);
    }

	 // Update is called once per frame
	 void Update()
	 {
        // Stays aligned with the spinning inner circle.
        transform.rotation = InnerCircle.transform.rotation;

        timeLeft -= Time.deltaTime;

        if (timeLeft > 0f)
        {
            // Sine of pulsePhase in radians, mapped to an alpha from 0 to 1. With pulsePhase growing
            // 10 per second, one pulse lasts about 0.63 seconds.
            alpha = ExtensionMethods.convertToRange(Mathf.Sin(pulsePhase), -1f, 1f, 0f, 1f);

            pulsePhase += Time.deltaTime * 10f;

            if (pulsePhase > 360f)
                pulsePhase -= 360f;

            sprite.color = new Color(1f, 1f, 1f, alpha);
        }
        else
        {
            // Fades 0.1 per frame, so from full alpha it is hidden after about 10 frames.
            alpha -= 0.1f;

            if (alpha < 0f)
            {
                alpha = 0f;
            }

            sprite.color = new Color(1f, 1f, 1f, alpha);

            if (timeLeft < 0f && alpha <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
	 }
}

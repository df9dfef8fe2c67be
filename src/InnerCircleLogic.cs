/*
 * Spins the inner circle at a constant rate and updates the multiplier label from game events. The
 * label appears when a game starts and shows the score multiplier after each completed loop. Each
 * collected coin resets the circle to a near-zero scale.
 */
using UnityEngine;
using TMPro;

public class InnerCircleLogic : MonoBehaviour
{
    public GameObject multiplierText;
    
    Player player;
    
    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Player>();
        
        EventManager.Instance.AddListener<GameEventType.CollectedCoin>(OnCollectedCoin);
        EventManager.Instance.AddListener<GameEventType.GameStartedEvent>(OnGameStarted);
        EventManager.Instance.AddListener<GameEventType.CompletedLoopEvent>(OnCompletedLoop);
    }

    void OnCompletedLoop(GameEventType.CompletedLoopEvent e)
    {
        multiplierText.GetComponent<TextMeshProUGUI>().text = "x" + e.scoreMultiplier.ToString();
    }

    void OnGameStarted(GameEventType.GameStartedEvent e)
    {
        multiplierText.SetActive(true);
    }

    void OnCollectedCoin(GameEventType.CollectedCoin e)
    {
        transform.localScale = new Vector3(0.001f, 0.001f, 1f);
        
        if (transform.localScale.x < 0f)
        {
            transform.localScale = new Vector3(0.001f, 0.001f, 1f);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Turns 60 degrees per second clockwise, independent of frame rate.
        transform.Rotate(new Vector3(0f, 0f, -1f * Time.deltaTime * 60f));
    }
}

using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour
{
    [SerializeField]
    public Text scoreText;
    [SerializeField]
    private Text timerText;
    [SerializeField]
    private Text targetText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshed every frame from GameManager's static fields, so a change from any script
        // shows on the next frame.
        scoreText.text = GameManager.currentScore.ToString();
        timerText.text = GameManager.currentTime.ToString();
        targetText.text = GameManager.currentTargetName;
    }
}

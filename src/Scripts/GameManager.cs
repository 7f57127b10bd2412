using UnityEngine;

/// <summary>
/// Shared game state lives in static fields that other scripts read and write directly.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static int currentScore;
    public static int currentTime;
    public static int currentTargetId;
    public static string currentTargetName;
    public static int selectedTargetId;

    public static int selectedMusic;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}

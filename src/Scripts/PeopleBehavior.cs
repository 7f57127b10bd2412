/*
 * Runs a round of the crowd game. Six spawner coroutines walk random people and celebrities across
 * the screen, a countdown drives GameManager.currentTime, and a random celebrity index in
 * GameManager.currentTargetId is the target. Update plays low-time alerts and, at zero, end music
 * and moves the phone panel to the center; ResetGame restarts the round and sends the panel back.
 * Static CurrentCelebrities and aPersonIsSelected are shared with Person, which removes itself
 * from the list and takes the selection lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PeopleBehavior : MonoBehaviour
{
    [SerializeField]
    private GameObject spawners;

    [SerializeField]
    private GameObject leftTopSpawner;

    /// <summary>
    /// Spawn attempts per spawner coroutine; with six spawners, up to six times this many people.
    /// </summary>
    [SerializeField]
    private int population;

    [SerializeField]
    private int Timer;

    /// <summary>
    /// A list index here is the id stored in GameManager.currentTargetId and used to fetch the
    /// reference sprite.
    /// </summary>
    [SerializeField]
    private List<PeopleTable> celebrities;

    [SerializeField]
    private List<PeopleTable> people;

    [SerializeField] 
    private AnimationCurve phoneToCornerCurve;

    [SerializeField]
    private GameObject phonePanel;

    [SerializeField] 
    private Image referenceImage;

    [SerializeField] 
    private AudioClip LowTime;

    [SerializeField]
    private AudioClip photoFlip;

    [SerializeField]
    private AudioClip timeOut;

    [SerializeField]
    private AudioClip endMusic;

    [SerializeField]
    private List <AudioClip> backgroundMusics;



    /// <summary>
    /// Panel's local position at scene start; the phone animations move by minus or plus this
    /// vector, so a centered panel sits at its parent's origin.
    /// </summary>
    private Vector3 phoneStartPosition;

    /// <summary>
    /// Celebrity prefabs currently walking, so each celebrity appears at most once at a time;
    /// Person.OnDestroy removes entries.
    /// </summary>
    public static List<Person> CurrentCelebrities = new List<Person>();

    private AudioSource backgroundMusic;

    private AudioSource soundManager;

    private List<GameObject> spawner = new List<GameObject>();

    /// <summary>
    /// True while one person is stopped for scoring, blocking other selections.
    /// </summary>
    public static bool aPersonIsSelected = false;

    bool lowTimeAlarm = false;

    // Start is called before the first frame update
    void Start()
    {
        GetSpawners();
        StartSpawners();
        SelectRandomTarget();
        StartCoroutine(StartTimer());
        phoneStartPosition = phonePanel.transform.localPosition;
        backgroundMusic = GetComponent<AudioSource>();
        soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<AudioSource>();
        // -1 matches no clip index, so the first random pick is always accepted.
        GameManager.selectedMusic = -1;
        RandomBackgroundMusic();
    }

    /// <summary>
    /// Order must match the Add order in GetSpawners, because a value cast to int indexes the
    /// spawner list.
    /// </summary>
    private enum Spawners
    {
        LeftTop, 
        LeftMid,
        LeftBot,
        RightTop,
        RightMid,
        RightBot
    }

    bool isWhoButtonPressed = false;


    /// <summary>
    /// Ignores presses while the previous show-and-hide sequence is still running.
    /// </summary>
    public void WhoButton()
    {
        if (!isWhoButtonPressed)
        {
            StartCoroutine(WhoButtonPressed());
        }
    }

    IEnumerator WhoButtonPressed()
    {
        isWhoButtonPressed = true;
        // Shows the target's sprite while the phone is raised for 2.5 seconds, then hides it and
        // lowers the phone; the flag clears 1.5 seconds later.
        referenceImage.sprite = celebrities[GameManager.currentTargetId].referenceImage;
        referenceImage.color = new Color(255,255,255, 255);
        StartCoroutine(PhoneToCenterAnimation());
        yield return new WaitForSeconds(2.5f);
        referenceImage.color = new Color(255, 255, 255, 0);
        StartCoroutine(PhoneToCornerAnimation());
        yield return new WaitForSeconds(1.5f);
        isWhoButtonPressed = false;
    }

    


    /// <summary>
    /// Rerolls by recursion until the index differs from GameManager.selectedMusic, so a reset
    /// never replays the same track.
    /// </summary>
    private void RandomBackgroundMusic()
    {
        int randomInt = Random.Range(0, backgroundMusics.Count);
        if (randomInt != GameManager.selectedMusic)
        {
            GameManager.selectedMusic = randomInt;
            backgroundMusic.Stop();
            backgroundMusic.clip = backgroundMusics[randomInt];
            backgroundMusic.Play();
        }
        else
        {
            RandomBackgroundMusic();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Setting -1 makes this block run on one frame only; StartTimer has already stopped at 0.
        if(GameManager.currentTime == 0)
        {
            backgroundMusic.Stop();
            backgroundMusic.clip = endMusic;
            backgroundMusic.Play();
            soundManager.PlayOneShot(timeOut);
            StartCoroutine(PhoneToCenterAnimation());
            GameManager.currentTime = -1;
        }

        if(GameManager.currentTime == 10 || GameManager.currentTime == 5)
        {
            // Time stays at 10 or 5 for a whole second, so the isPlaying check keeps the alert
            // from stacking every frame.
            if (!soundManager.isPlaying)
            {
                soundManager.PlayOneShot(LowTime);
            }
        }
       
    }

    /// <summary>
    /// Zeroes the score, picks a new target and track, restarts the countdown and moves the phone
    /// back from the center.
    /// </summary>
    public void ResetGame()
    {
        GameManager.currentScore = 0;
        SelectRandomTarget();
        RandomBackgroundMusic();
        StartCoroutine(StartTimer());
        StartCoroutine(PhoneToCornerAnimation());
    }

    /// <summary>
    /// Rerolls until the index differs from the current target, so a correct pick always leads to a
    /// different celebrity.
    /// </summary>
    public void SelectRandomTarget()
    {
        int randomInt = Random.Range(0, celebrities.Count);
        if (randomInt != GameManager.currentTargetId)
        {
            GameManager.currentTargetId = randomInt;
            GameManager.currentTargetName = celebrities[randomInt].name;
        }
        else
        {
            SelectRandomTarget();
        }
    }

    IEnumerator StartTimer()
    {
        GameManager.currentTime = Timer;

        while (GameManager.currentTime > 0)
        {
            yield return new WaitForSeconds(1);
            GameManager.currentTime--;
        }

    }

    /// <summary>
    /// For population rounds: waits 1.7–2.5 seconds, then with 20% chance tries a celebrity,
    /// otherwise spawns a weighted-random person, walking in the given direction at speed 0.9–3.
    /// </summary>
    IEnumerator SpawnPerson(Spawners position, Person.Direction direction)
    {
        for(int i = 0; i < population; i++)
        {
            yield return new WaitForSeconds(Random.Range(1.7f, 2.5f));
            List<PeopleTable> personTable;
            //select by random is celebrity or not
            if(Random.value < 0.2)
            {
                personTable = celebrities;
            }
            else
            {
                personTable = people;
            }

            if(personTable == people)
            {
                //instanciate person
                Person person = Instantiate(people[RandomWeightedInt(people)].person, spawner[(int)position].transform);
                person.transform.position = spawner[(int)position].transform.position;
                person.direction = direction;
                person.speed = Random.Range(0.9f, 3f);

            }
            else if(personTable == celebrities)
            {
                int randomId = RandomWeightedInt(celebrities);

                Person person = celebrities[randomId].person;

                // A celebrity already on screen is skipped, so this round spawns nobody.
                if (!CurrentCelebrities.Contains(person))
                {
                    CurrentCelebrities.Add(person);

                    // The id is set on the prefab before cloning, so the instance carries its list
                    // index, the key Person.OnDestroy searches by.
                    person.id = randomId;
                    person = Instantiate(person, spawner[(int)position].transform);
                    person.transform.position = spawner[(int)position].transform.position;
                    person.direction = direction;
                    person.speed = Random.Range(0.9f, 3f);

                    Debug.Log(CurrentCelebrities.Count);
                }
                
            }
            
        }
        
    }

    /// <summary>
    /// Subtracts each rate from a random value in [0, sum] until it fits. Example with rates 10,
    /// 30, 60 and a roll of 35: 35 &gt; 10, so 25 remains, 25 ≤ 30, returns 1. An empty list
    /// returns 0.
    /// </summary>
    int RandomWeightedInt<T>(List<T> list) where T : RateTable
    {
        float sumRate = 0f;
        for (int x = 0; x < list.Count; x++)
            sumRate += list[x].rate;
        float randomDecimal = Random.Range(0, sumRate);
        for (int y = 0; y < list.Count; y++)
        {
            if (randomDecimal <= list[y].rate)
                return y;
            randomDecimal -= list[y].rate;
        }
        return 0;
    }

    void StartSpawners()
    {
        StartCoroutine(SpawnPerson(Spawners.LeftTop, Person.Direction.Right));
        StartCoroutine(SpawnPerson(Spawners.LeftMid, Person.Direction.Right));
        StartCoroutine(SpawnPerson(Spawners.LeftBot, Person.Direction.Right));

        StartCoroutine(SpawnPerson(Spawners.RightTop, Person.Direction.Left));
        StartCoroutine(SpawnPerson(Spawners.RightMid, Person.Direction.Left));
        StartCoroutine(SpawnPerson(Spawners.RightBot, Person.Direction.Left));
    }

    void GetSpawners()
    {
        spawner.Add(spawners.transform.Find("LeftTop").gameObject);
        spawner.Add(spawners.transform.Find("LeftMid").gameObject);
        spawner.Add(spawners.transform.Find("LeftBot").gameObject);

        spawner.Add(spawners.transform.Find("RightTop").gameObject);
        spawner.Add(spawners.transform.Find("RightMid").gameObject);
        spawner.Add(spawners.transform.Find("RightBot").gameObject);
    }

    IEnumerator PhoneToCornerAnimation()
    {
        // Adds curve offset times the start position to the current position, so from the centered
        // origin the panel returns toward its start corner.
        Vector3 phoneActualPosition = phonePanel.transform.localPosition;
        Vector3 endPosition = phoneStartPosition;

        //animation
        for (int i = 0; i < 40; i++)
        {
            float offset = phoneToCornerCurve.Evaluate(i / 40f);
            phonePanel.transform.localPosition = phoneActualPosition + new Vector3(offset * endPosition.x, offset * endPosition.y, 0);
            yield return null;
        }
    }

    IEnumerator PhoneToCenterAnimation()
    {
        Vector3 phoneActualPosition = phonePanel.transform.localPosition;
        // Moving by minus the start position brings the panel to its parent's origin; start (300,
        // 200) plus 1 × (-300, -200) gives (0, 0).
        Vector3 endPosition = -phoneStartPosition;

        Debug.Log(phonePanel.transform.position + " " + phonePanel.transform.localPosition);
        //animation
        for (int i = 0; i < 40; i++)
        {
            float offset = phoneToCornerCurve.Evaluate(i / 40f);
            phonePanel.transform.localPosition = phoneActualPosition + new Vector3(offset * endPosition.x, offset * endPosition.y, 0);
            yield return null;
        }
    }
}

/*
 * Builds the whole scene in code and then drives it from typed lines. The scene holds a score and
 * sound manager, a canvas with three texts and a phone panel holding a reference image, a crowd
 * object with six spawner lanes and hidden prefab rows, a hand, and two edge colliders. Private
 * fields of the behaviours are filled by reflection through Set, since Set looks up only
 * non-public instance fields. Main steps one frame, prints, and then for each input line calls Do
 * and prints again. Do keeps the person last hovered in over, so that the next click can send it
 * OnMouseExit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The host's part: builds the scene that the Unity editor would have saved, runs frames and turns typed lines into the player's input.
public class Game
{
    /// <summary>
    /// Length in seconds of every simulated frame. wait N runs Math.Round(N / 0.02) frames, so wait
    /// 0.1 runs 5 frames.
    /// </summary>
    public const float Frame = 0.02f;

    public PeopleBehavior people;
    public Text score, timer, target;
    public Transform phone, hand;
    public Image reference;
    public List<PeopleTable> celebrities, walkers;
    /// <summary>
    /// The person that last got OnMouseOver from a click. It is kept across calls to Do.
    /// </summary>
    Person over;

    public static void Main()
    {
        Game game = new Game();
        // One frame runs before the first print, so that each behaviour's Start and Update have
        // run once.
        Engine.Step(Frame);
        game.Print();
        string line;
        // Reading stops at end of input, when ReadLine returns null.
        while ((line = Console.ReadLine()) != null)
        {
            game.Do(line);
            game.Print();
        }
    }

    public Game()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        GameObject sound = new GameObject("SoundManager") { tag = "SoundManager" };
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.correctPerson = Clip("correct", 1);
        soundManager.failure = Clip("failure", 1);
        sound.AddComponent<AudioSource>();

        Transform canvas = new GameObject("Canvas").transform;
        CanvasManager canvasManager = canvas.gameObject.AddComponent<CanvasManager>();
        canvasManager.scoreText = score = Place("Score", canvas, 0, 0).AddComponent<Text>();
        // These two go through Set because they are non-public fields; scoreText is assigned
        // directly.
        Set(canvasManager, "timerText", timer = Place("Timer", canvas, 0, 0).AddComponent<Text>());
        Set(canvasManager, "targetText", target = Place("Target", canvas, 0, 0).AddComponent<Text>());
        phone = Place("Phone", canvas, 300, -200).transform;
        reference = Place("Reference", phone, 0, 0).AddComponent<Image>();

        GameObject crowd = new GameObject("People");
        people = crowd.AddComponent<PeopleBehavior>();
        crowd.AddComponent<AudioSource>();
        GameObject spawners = Place("Spawners", crowd.transform, 0, 0);
        string[] lanes = { "LeftTop", "LeftMid", "LeftBot", "RightTop", "RightMid", "RightBot" };
        // Lanes 0 to 2 sit at x = -10 and lanes 3 to 5 at x = 10. y is 3 - 3 * (i % 3), so Top,
        // Mid and Bot get y = 3, 0 and -3.
        for (int i = 0; i < lanes.Length; i++)
            Place(lanes[i], spawners.transform, i < 3 ? -10 : 10, 3 - 3 * (i % 3));
        Transform prefabs = new GameObject("Prefabs").transform;
        // The inactive parent keeps every prefab row out of FindObjectsOfType, so rows never
        // start, update or collide.
        prefabs.gameObject.SetActive(false);
        celebrities = new List<PeopleTable> { Row("Marilyn Monroe", 50, prefabs), Row("Elvis Presley", 30, prefabs), Row("Albert Einstein", 20, prefabs) };
        walkers = new List<PeopleTable> { Row("Tourist", 60, prefabs), Row("Jogger", 30, prefabs), Row("Busker", 10, prefabs) };
        Set(people, "spawners", spawners);
        Set(people, "population", 30);
        Set(people, "Timer", 60);
        Set(people, "celebrities", celebrities);
        Set(people, "people", walkers);
        Set(people, "phoneToCornerCurve", AnimationCurve.Linear(0, 0, 0.75f, 1));
        Set(people, "phonePanel", phone.gameObject);
        Set(people, "referenceImage", reference);
        Set(people, "LowTime", Clip("low time", 2));
        Set(people, "timeOut", Clip("time out", 2));
        Set(people, "endMusic", Clip("end music", 30));
        Set(people, "backgroundMusics", new List<AudioClip> { Clip("city music", 120), Clip("jazz music", 120), Clip("pop music", 120) });

        // The hand sits at y = -3, the height of the bottom lanes, with a default 1 by 1 collider.
        GameObject handObject = Place("Hand", null, 0, -3);
        handObject.tag = "Hand";
        Set(handObject.AddComponent<HandBehaviour>(), "speed", 20f);
        handObject.AddComponent<Collider2D>();
        hand = handObject.transform;
        // Edges at x = -12 and 12 lie two units past the spawners and are 10 high. A 2-high person
        // at lane y = 3 still overlaps them: 3 * 2 = 6 is less than 10 + 2.
        foreach (int x in new[] { -12, 12 })
        {
            GameObject edge = Place(x < 0 ? "LeftEdge" : "RightEdge", null, x, 0);
            edge.AddComponent<DestroyOnCollition>();
            edge.AddComponent<Collider2D>().height = 10;
        }
    }

    static GameObject Place(string name, Transform parent, float x, float y)
    {
        GameObject placed = new GameObject(name, parent);
        placed.transform.localPosition = new Vector3(x, y, 0);
        return placed;
    }

    static PeopleTable Row(string name, float rate, Transform prefabs)
    {
        GameObject prefab = Place(name, prefabs, 0, 0);
        // A scale of 2 is the size a person goes back to after zooming. The collider stays 1 wide
        // and 2 high, since the engine does not scale it.
        prefab.transform.localScale = new Vector3(2, 2, 1);
        prefab.AddComponent<Collider2D>().height = 2;
        prefab.AddComponent<OnHandCollision>();
        return new PeopleTable { name = name, rate = rate, person = prefab.AddComponent<Person>(), referenceImage = new Sprite { name = name } };
    }

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Only non-public instance fields are found. A public or misspelt field makes GetField return
    /// null, and the call throws NullReferenceException.
    /// </summary>
    static void Set(object behaviour, string field, object value) => behaviour.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(behaviour, value);

    /// <summary>
    /// Active persons come in the engine's creation order. Print's numbers and click N both index
    /// this array, counting from 1.
    /// </summary>
    public static Person[] Persons() => UnityEngine.Object.FindObjectsOfType<Person>();

    public void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float number = 0;
        // A number must parse in invariant culture, with a dot as decimal mark. "wait 1.5" becomes
        // the key "wait N", one word stays as it is, and anything else becomes "" and falls to
        // default.
        bool numbered = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        switch (words.Length == 1 ? words[0] : numbered ? words[0] + " N" : "")
        {
            case "wait N":
                // A zero or negative wait steps no frames.
                for (int i = 0; i < Math.Round(number / Frame); i++)
                    Engine.Step(Frame);
                break;
            case "click N":
                Person[] persons = Persons();
                // A fraction is truncated after this check, so click 2.7 picks person 2, while 0.5
                // is rejected.
                if (number < 1 || number > persons.Length)
                {
                    Console.WriteLine("No person " + words[1] + " on screen.");
                    break;
                }
                // The previous person gets OnMouseExit only if it is still on screen; a destroyed
                // one is skipped.
                if (over != null && Array.IndexOf(persons, over) >= 0)
                    over.gameObject.SendMessage("OnMouseExit");
                over = persons[(int)number - 1];
                // Each click sends Over and then Down once, not every frame.
                over.gameObject.SendMessage("OnMouseOver");
                over.gameObject.SendMessage("OnMouseDown");
                break;
            case "mouse N":
                // The axis keeps this value every frame until the next mouse line; mouse 0 stops
                // it.
                Input.SetAxis("Mouse X", number);
                break;
            case "who":
                people.WhoButton();
                break;
            case "reset":
                people.ResetGame();
                break;
            default:
                Console.WriteLine("Cannot read \"" + line + "\": type wait S, click N, mouse DX, who or reset.");
                break;
        }
    }

    public void Print()
    {
        Console.WriteLine("Score " + score.text + " | Time " + timer.text + " | Target " + target.text);
        // The sprite's name shows only while the image alpha is above zero.
        Console.WriteLine("Phone at " + phone.localPosition + (reference.color.a > 0 ? " showing " + reference.sprite.name : ""));
        Console.WriteLine("Hand turned " + hand.localEulerAngles.z.ToString("F1") + " degrees");
        Person[] persons = Persons();
        for (int i = 0; i < persons.Length; i++)
            Console.WriteLine((i + 1) + ". " + persons[i].gameObject.name + " at " + persons[i].transform.position + (persons[i].transform.position.z < 0 ? " zoomed" : ""));
    }
}

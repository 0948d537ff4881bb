// The engine's part for the example: builds the party level out of the game's own classes and wires
// it as a level designer would in the editor. Missing art is a plain box with a MeshRenderer.
using UnityEngine;
using UnityEngine.UI;

public static class Level
{
    /// <summary>
    /// Used as bit indexes: the pointer mask below is 1 &lt;&lt; 8 | 1 &lt;&lt; 10 | 1 &lt;&lt; 11
    /// = 3328. Layer 0, which Finished uses, is in no mask built here.
    /// </summary>
    public const int BearLayer = 8, GroundLayer = 10, TaskLayer = 11;

    /// <summary>Loads a new scene holding the level and returns its LevelController.</summary>
    public static LevelController Build()
    {
        // Clears the earlier scene and resets time, input and the quit flag, so Build can run
        // again.
        EngineHost.NewScene();
        // A slab centred at y = -0.5 and 1 thick, so its top is at y = 0.
        Thing<BoxCollider>("Ground", new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40), GroundLayer);
        // bears[0] is the bear the follow camera tracks at start.
        Bear[] bears = { MakeBear("Papa Bear", new Vector3(-2, 0, -4)), MakeBear("Mama Bear", new Vector3(0, 0, -4)), MakeBear("Baby Bear", new Vector3(2, 0, -4)) };
        Bear goldilocks = MakeBear("Goldilocks", new Vector3(6, 0, 10));
        // Starts inactive; the time-up listeners turn each bear to face her.
        goldilocks.gameObject.SetActive(false);

        CakeFrosting cake = Task<CakeFrosting>("Cake", new Vector3(0, 0.5f, 3), "Frost the cake", "frosting");
        cake.ps = cake.gameObject.AddComponent<ParticleSystem>();
        // Sits on the cake, whose 0.8 box spans y 0.1 to 0.9; the inactive Flames box sits 0.6
        // higher, at y = 1.85.
        Candle candles = Finished(Task<Candle>("Candles", new Vector3(0, 1.25f, 3), "Light the candles", "lighting"), "Flames");
        cake.candles = candles.gameObject;
        candles.gameObject.SetActive(false);
        GameObject cakeWP = new GameObject("Cake Waypoint");
        cakeWP.transform.position = new Vector3(0, 0, 5);

        var balloons = new Interactable[3];
        for (int i = 0; i < 3; i++)
        {
            // mesh is false, so the balloon's renderer is the SkinnedMeshRenderer added below, and
            // it is not registered with CamOccluder here.
            GameObject o = Thing<CapsuleCollider>("Balloon " + (i + 1), new Vector3(-5, 0.5f, 2 * i), Vector3.one, TaskLayer, false);
            Balloon balloon = o.AddComponent<Balloon>();
            balloon.interactionTitle = "Inflate the balloon";
            balloon.actionDescriptor = "inflating";
            balloon.skinnedMeshRenderer = o.AddComponent<SkinnedMeshRenderer>();
            balloon.rb = o.AddComponent<Rigidbody>();
            balloon.capsule = o.GetComponent<CapsuleCollider>();
            // Balloon 1 is (1, 0, 0.3), balloon 2 is (1, 0.3, 0.3) and balloon 3 is (1, 0.6, 0.3).
            balloon.color = new Color(1, 0.3f * i, 0.3f);
            balloons[i] = balloon;
        }

        var rig = new GameObject("Camera Rig");
        FollowCam followCam = rig.AddComponent<FollowCam>();
        followCam.target = bears[0].transform;
        followCam.zoomInOffset = new Vector3(0, 8, -8);
        followCam.zoomOutOffset = new Vector3(0, 11, -10);
        followCam.zoomInAngle = new Vector3(45, 0, 0);
        followCam.zoomOutAngle = new Vector3(50, 0, 0);
        followCam.velocityFactor = new Vector3(0.3f, 0, 0.3f);
        followCam.checkLayerMask = 1 << TaskLayer;
        // Papa Bear at (-2, 0, -4) plus (0, 8, -8) puts the rig at (-2, 8, -12); the 45 degree
        // pitch aims it along (0, -0.71, 0.71), which reaches y = 0 at the bear's z = -4.
        rig.transform.position = followCam.target.position + followCam.zoomInOffset;
        rig.transform.rotation = Quaternion.Euler(followCam.zoomInAngle);
        var mainCamera = new GameObject("Main Camera");
        mainCamera.transform.parent = rig.transform;
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CamOccluder>();
        ScreenShake shake = mainCamera.AddComponent<ScreenShake>();

        var orbitRig = new GameObject("Orbit Rig");
        orbitRig.transform.position = cake.transform.position;
        // The orbit rig sits on the cake, pitched 30 degrees, and its camera is held 10 units back
        // along the rig's local -z.
        orbitRig.transform.rotation = Quaternion.Euler(new Vector3(30, 0, 0));
        var orbitCamera = new GameObject("Orbit Camera");
        orbitCamera.transform.parent = orbitRig.transform;
        orbitCamera.transform.localPosition = new Vector3(0, 0, -10);
        OrbitCamera orbit = orbitRig.AddComponent<OrbitCamera>();
        orbit.pivot = orbitRig.transform;
        orbit.camTran = orbitCamera.transform;
        orbit.target = cake.transform;
        orbit.cam = orbitCamera.AddComponent<Camera>();

        LevelController level = new GameObject("Level").AddComponent<LevelController>();
        level.bears = bears;
        level.goldilocks = goldilocks;
        level.followCam = followCam;
        level.cakeWP = cakeWP.transform;
        level.pointerLayerMask = 1 << BearLayer | 1 << GroundLayer | 1 << TaskLayer;
        level.cakes = new Interactable[] { cake };
        level.candles = new Interactable[] { candles };
        level.balloons = balloons;
        level.gifts = new Interactable[] { Chore("Gift 1", new Vector3(4, 0.5f, 0), "Move the gift to the table", "moving"), Chore("Gift 2", new Vector3(4, 0.5f, 2), "Move the gift to the table", "moving") };
        level.wordWalls = new Interactable[] { Chore("Wall Decorations", new Vector3(0, 1.5f, 8), "Hang the decorations", "hanging") };
        level.partyHats = new Interactable[3];
        for (int i = 0; i < 3; i++)
            level.partyHats[i] = Chore("Party Hat " + (i + 1), new Vector3(2 * i - 2, 0.5f, 6), "Hide the party hat", "hiding");
        level.mouseText = UI("Mouse Text", "");
        level.toDoListText = UI("To Do List", "");
        level.nameTitle = UI("Name Title", "");
        level.actionDescriptor = UI("Action Descriptor", "is the selected bear");
        level.countdownText = UI("Countdown", "");
        level.instructionTextFader = UI("Instructions", "Click a task to start it; Tab or the right button for the next bear").gameObject.AddComponent<UIAlphaFader>();
        // Disabled so the instructions stay visible; once it is enabled, its Update drops the
        // text's alpha to 0 over fadeDuration seconds, and PrintScreen then stops showing the
        // text.
        level.instructionTextFader.enabled = false;

        level.timesUpEvent = new UnityEngine.Events.UnityEvent();
        // bear and waypoint are declared in each iteration, so each listener captures its own
        // pair; a captured i would read 3 after the loop, past the array's end.
        for (int i = 0; i < bears.Length; i++)
        {
            Bear bear = bears[i];
            var waypoint = new GameObject(bear.name + " Waypoint");
            waypoint.transform.position = new Vector3(2 * i - 2, 0, 1);
            level.timesUpEvent.AddListener(() => bear.WalkToWaypoint(waypoint.transform));
            level.timesUpEvent.AddListener(() => bear.FaceTarget(goldilocks.transform));
            level.timesUpEvent.AddListener(() => bear.Speak("Surprise!|Happy birthday!"));
        }
        // Added last, so the shake runs after the walk, face and speak listeners of all three
        // bears.
        level.timesUpEvent.AddListener(() => shake.SetMinScreenShake(0.5f));
        return level;
    }

    static GameObject Thing<TCollider>(string name, Vector3 position, Vector3 scale, int layer, bool mesh = true) where TCollider : Collider
    {
        var o = new GameObject(name) { layer = layer };
        o.transform.position = position;
        o.transform.localScale = scale;
        o.AddComponent<TCollider>();
        if (mesh)
            CamOccluder.AddOccludee(o.AddComponent<MeshRenderer>());
        return o;
    }

    static Bear MakeBear(string name, Vector3 position)
    {
        GameObject o = Thing<CapsuleCollider>(name, position, Vector3.one, BearLayer);
        Bear bear = o.AddComponent<Bear>();
        bear.anim = o.AddComponent<Animator>();
        // Each bear's speech bubble is its own inactive UI object.
        bear.speechBubble = UI(name + " Speech", "");
        bear.speechBubble.gameObject.SetActive(false);
        return bear;
    }

    static T Task<T>(string name, Vector3 position, string title, string descriptor) where T : Interactable
    {
        // Every task is a 0.8 box on the task layer, which is inside the pointer mask.
        T task = Thing<BoxCollider>(name, position, Vector3.one * 0.8f, TaskLayer).AddComponent<T>();
        task.interactionTitle = title;
        task.actionDescriptor = descriptor;
        return task;
    }

    /// <summary>A Candle shows its finished object, inactive till then, just above it.</summary>
    static Candle Finished(Candle task, string doneName)
    {
        // The done object is not parented to its task and sits on layer 0, outside the pointer and
        // follow camera masks.
        task.ps = Thing<BoxCollider>(doneName, task.transform.position + Vector3.up * 0.6f, Vector3.one * 0.4f, 0);
        task.ps.SetActive(false);
        return task;
    }

    /// <summary>
    /// Gifts, decorations and hats reuse Candle, and their done objects get names such as "Gift 1
    /// Done".
    /// </summary>
    static Candle Chore(string name, Vector3 position, string title, string descriptor) => Finished(Task<Candle>(name, position, title, descriptor), name + " Done");

    static Text UI(string name, string text)
    {
        // The RectTransform is asked for at creation because Text.rectTransform casts the
        // transform to RectTransform.
        Text t = new GameObject(name, typeof(RectTransform)).AddComponent<Text>();
        t.text = text;
        return t;
    }
}

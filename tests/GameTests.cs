using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing the game does, each on a fresh level driven through the stand-in.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets a level of its own. Tests also
    /// share engine-wide state such as input, the main camera and the object list, which is why
    /// parallel runs are turned off for the assembly.
    /// </summary>
    LevelController level = Level.Build();

    /// <summary>
    /// One frame runs before any test body, so the level has updated once before the first
    /// assertion.
    /// </summary>
    public GameTests() => Frame();

    static void Frame() => EngineHost.Frame(FrameTime);

    static void RunUntil(Func<bool> done)
    {
        // The cap of 600 frames stops a condition that never comes true from hanging the run. The
        // assertion below then fails the test.
        for (int i = 0; i < 600 && !done(); i++)
            Frame();
        Assert.True(done());
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static void Point(Vector3 world) => Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));

    static Interactable StartTask(string name)
    {
        Interactable task = Find<Interactable>(name);
        Point(task.transform.position);
        Click("Fire1");
        // A click only queues the task while the bear walks over, so this waits until the work has
        // actually begun.
        RunUntil(() => task.interacting);
        return task;
    }

    [Fact]
    public void StartShowsFirstBearCountdownAndEmptyToDoList()
    {
        Assert.Equal("Papa Bear", level.nameTitle.text);
        Assert.Equal("60", level.countdownText.text);
        Assert.Equal(new[] { "decorate cake (0/1)", "move gifts to table (0/2)", "hang decorations on wall (0/1)", "inflate balloons (0/3)", "light candles (0/1)", "hide (0/3)" },
            level.toDoListText.text.Split('\n'));
        foreach (GameObject o in EngineHost.objects)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(o.transform.position);
            // Only active bears and tasks must be visible. A z of zero or less would put the point
            // behind the camera.
            if (o.activeSelf && (o.layer == Level.BearLayer || o.layer == Level.TaskLayer))
                Assert.True(p.z > 0 && p.x > 0 && p.x < Screen.width && p.y > 0 && p.y < Screen.height, o.name);
        }
    }

    [Fact]
    public void TabShiftTabFire2AndClickSelectBears()
    {
        Tap(KeyCode.Tab, false);
        Assert.Equal("Mama Bear", level.nameTitle.text);
        Tap(KeyCode.Tab, true);
        // From Mama, stepping back twice wraps past Papa to Baby.
        Tap(KeyCode.Tab, true);
        Assert.Equal("Baby Bear", level.nameTitle.text);
        Click("Fire2");
        Assert.Equal("Papa Bear", level.nameTitle.text);
        Wait(3);
        Point(level.bears[1].transform.position);
        Click("Fire1");
        Assert.Equal("Mama Bear", level.nameTitle.text);
        Assert.Same(level.bears[1].transform, level.followCam.target);
    }

    [Fact]
    public void HoldingFire1OnGroundWalksThereButNotFromATaskOrWhenBusy()
    {
        Bear papa = level.bears[0];
        var ground = new Vector3(-2, 0, 0);
        Point(ground);
        Click("Fire1");
        Wait(3);
        // The bear stops about 1.5 units short of the clicked point.
        Assert.InRange(Vector3.Distance(papa.transform.position, ground), 1.4f, 1.6f);

        Interactable gift = Find<Interactable>("Gift 1");
        Point(gift.transform.position);
        Input.SetButton("Fire1", true);
        Frame();
        // Dragging onto the ground while Fire1 is still held must not replace the task picked on
        // the press.
        Point(new Vector3(-4, 0, -2));
        Frame();
        Assert.Same(gift, papa.queuedInteractable);
        Input.SetButton("Fire1", false);
        RunUntil(() => gift.interacting);
        // Clicking and holding on the ground during a task must not pull the bear away from it.
        Point(new Vector3(-4, 0, -2));
        Click("Fire1");
        Input.SetButton("Fire1", true);
        Wait(1);
        Assert.Same(gift, papa.interactingWith);
    }

    [Fact]
    public void HoverShowsTaskTitleInWhiteAndHidesElsewhere()
    {
        Interactable gift = Find<Interactable>("Gift 1");
        Point(gift.transform.position);
        Frame();
        Assert.True(level.mouseText.enabled);
        Assert.Equal(gift.interactionTitle, level.mouseText.text);
        Assert.Equal(Color.white, level.mouseText.color);
        Point(new Vector3(0, 0, -2));
        Frame();
        Assert.False(level.mouseText.enabled);
    }

    [Fact]
    public void TaskShowsDotsCompletesAndCountsAndWalkingAwayKeepsProgress()
    {
        Bear papa = level.bears[0];
        Point(Find<Interactable>("Gift 1").transform.position);
        Click("Fire1");
        Point(Find<Interactable>("Balloon 2").transform.position);
        Frame();
        Assert.Equal("[ moving ]", level.mouseText.text);
        Interactable balloon = StartTask("Balloon 1");
        Wait(2.5f);
        Assert.Equal("[ inflating... ]", level.mouseText.text);
        Assert.Equal(Color.cyan, level.mouseText.color);
        Wait(4);
        Assert.True(balloon.completed);
        // A finished task drops to layer 0, so clicking it again queues nothing.
        Assert.Equal(0, balloon.gameObject.layer);
        Assert.Contains("inflate balloons (1/3)", level.toDoListText.text);
        Point(balloon.transform.position);
        Click("Fire1");
        Assert.Null(papa.queuedInteractable);

        Wait(3);
        Interactable second = StartTask("Balloon 2");
        Wait(2);
        // Walking off stops the task but keeps the progress. The range allows for frame steps
        // around 2 seconds.
        papa.WalkToPoint(new Vector3(0, 0, -4));
        Assert.False(second.interacting);
        Wait(1);
        Assert.InRange(second.interactionDuration, 1.9f, 2.2f);
    }

    [Fact]
    public void BalloonInflatesThenFloatsUp()
    {
        Balloon balloon = (Balloon)StartTask("Balloon 1");
        RunUntil(() => balloon.interactionDuration >= 3f);
        Assert.InRange(balloon.skinnedMeshRenderer.GetBlendShapeWeight(0), 37f, 37.5f);
        Assert.InRange(balloon.transform.localScale.x, 3f, 3.02f);
        Assert.InRange(balloon.capsule.radius, 0.15f, 0.151f);
        Assert.InRange(balloon.capsule.height, 0.45f, 0.453f);
        Assert.InRange(balloon.color.a, 0.873f, 0.875f);
        // By now the balloon has been released: gravity is off, the shape weight is reset and it
        // has risen.
        Wait(30);
        Assert.False(balloon.rb.useGravity);
        Assert.Equal(0f, balloon.skinnedMeshRenderer.GetBlendShapeWeight(0));
        Assert.InRange(balloon.transform.position.y, 8.3f, 9.6f);
    }

    [Fact]
    public void CakeEmitsOnlyWhileFrostingAndShowsCandles()
    {
        CakeFrosting cake = Find<CakeFrosting>("Cake");
        Assert.False(cake.ps.emission.enabled);
        StartTask("Cake");
        Frame();
        Assert.True(cake.ps.emission.enabled);
        Wait(6);
        Assert.False(cake.ps.emission.enabled);
        Assert.True(cake.candles.activeSelf);
    }

    [Fact]
    public void CandlesDoneShowFlames()
    {
        StartTask("Cake");
        Wait(6);
        Candle candles = (Candle)StartTask("Candles");
        Assert.False(candles.ps.activeSelf);
        Wait(6);
        Assert.True(candles.ps.activeSelf);
    }

    [Fact]
    public void ToDoListGreysFinishedAndEmptyLists()
    {
        StartTask("Cake");
        Wait(6);
        Assert.StartsWith("<color=#33333388>decorate cake (1/1)</color>\nmove gifts to table (0/2)", level.toDoListText.text);
        // An empty list reads 0/0 and counts as finished, so it is greyed.
        level.gifts = new Interactable[0];
        level.UpdateToDoListText();
        Assert.Contains("<color=#33333388>move gifts to table (0/0)</color>", level.toDoListText.text);
    }

    [Fact]
    public void TimesUpBringsGoldilocksAndEndsTheRound()
    {
        Wait(1.5f);
        // About 58.5 seconds remain at this point, and the text shows 59.
        Assert.Equal("59", level.countdownText.text);
        Wait(59);
        Assert.Equal("Goldilocks is here!", level.countdownText.text);
        Assert.True(level.gameOver);
        Assert.True(level.goldilocks.gameObject.activeSelf);
        Assert.False(level.nameTitle.enabled);
        Assert.False(level.mouseText.enabled);
        Assert.Same(level.goldilocks.transform, level.followCam.target);
        float before = Vector3.Distance(level.goldilocks.transform.position, level.cakeWP.position);
        Wait(1);
        Assert.True(Vector3.Distance(level.goldilocks.transform.position, level.cakeWP.position) < before - 3f);
        foreach (Bear bear in level.bears)
            Assert.Equal("Surprise!\nHappy birthday!", bear.speechBubble.text);
        // Once the round is over, Tab no longer changes the selected bear.
        Tap(KeyCode.Tab, false);
        Assert.Equal(0, level.bearIndex);
    }

    [Fact]
    public void InstructionsFadeOnlyAfterBothATaskAndNextBear()
    {
        Text instructions = Find<Text>("Instructions");
        StartTask("Gift 1");
        Wait(2);
        Assert.Equal(1f, instructions.color.a);
        Tap(KeyCode.Tab, false);
        Wait(2);
        Assert.Equal(0f, instructions.color.a);

        // A fresh level checks the other order: Tab on its own must not fade the instructions.
        level = Level.Build();
        instructions = Find<Text>("Instructions");
        Frame();
        Tap(KeyCode.Tab, false);
        Wait(2);
        Assert.Equal(1f, instructions.color.a);
    }

    [Fact]
    public void FollowCamKeepsOffsetAndZoomsOutWhenSomethingIsBehind()
    {
        Transform rig = level.followCam.transform;
        Bear papa = level.bears[0];
        Wait(1);
        // The offset is compared to two decimal places.
        Assert.Equal(0f, Vector3.Distance(rig.position, papa.transform.position + level.followCam.zoomInOffset), 2);
        // Putting the gift at the obstruction check point makes something block the view.
        Find<Transform>("Gift 1").position = papa.transform.position + level.followCam.obstructionCheckOffset;
        Wait(3);
        Assert.True(rig.position.y > papa.transform.position.y + level.followCam.zoomInOffset.y + 1f);
    }

    [Fact]
    public void OrbitCameraTurnsWithAxesAndHoldsPitch()
    {
        OrbitCamera orbit = Find<OrbitCamera>("Orbit Rig");
        Input.SetAxis("Horizontal", 1);
        Wait(1);
        Assert.InRange(orbit.transform.rotation.eulerAngles.y, 60f, 130f);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", -1);
        Wait(3);
        // Pitch holds at 15 degrees however long the axis is pushed down, and at 45 degrees when
        // pushed up.
        Assert.Equal(15f, orbit.transform.rotation.eulerAngles.x, 1);
        Input.SetAxis("Vertical", 1);
        Wait(5);
        Assert.Equal(45f, orbit.transform.rotation.eulerAngles.x, 1);
        Vector3 toPivot = (orbit.pivot.position - orbit.camTran.position).normalized;
        // The camera's forward vector must point at the pivot.
        Assert.True(Vector3.Distance(orbit.camTran.rotation * new Vector3(0, 0, 1), toPivot) < 0.01f);
    }

    [Fact]
    public void ScreenShakeAddsRaisesDecaysAndRecentres()
    {
        ScreenShake shake = Find<ScreenShake>("Main Camera");
        // Additions sum to 2, and a minimum of 1 leaves that unchanged. A minimum of 3 only raises
        // it.
        shake.AddScreenShake(1);
        shake.AddScreenShake(1);
        shake.SetMinScreenShake(1);
        Assert.Equal(2f, shake.shake);
        shake.SetMinScreenShake(3);
        Assert.Equal(3f, shake.shake);
        Frame();
        Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
        Wait(2);
        Assert.Equal(0f, shake.shake);
        // Once the shake decays to zero, the camera returns to its local origin.
        Assert.Equal(Vector3.zero, shake.transform.localPosition);
    }

    [Fact]
    public void CamOccluderHidesRenderersOffTheFootprint()
    {
        MeshRenderer wall = Find<MeshRenderer>("Wall Decorations"), hat = Find<MeshRenderer>("Party Hat 1");
        wall.transform.position = hat.transform.position = new Vector3(-2, 0, -30);
        // The hat is removed from the occludees, so it stays enabled even off the footprint.
        CamOccluder.RemoveOccludee(hat);
        Wait(0.6f);
        Assert.False(wall.enabled);
        Assert.True(hat.enabled);
        wall.transform.position = new Vector3(-2, 0, 0);
        Wait(0.6f);
        Assert.True(wall.enabled);
        wall.transform.position = new Vector3(-2, 0, -12);
        Wait(0.6f);
        Assert.False(wall.enabled);
        // Doubling the bounds in x and z brings z of -12 back inside the footprint.
        Find<CamOccluder>("Main Camera").cameraBoundsScale = new Vector3(2, 1, 2);
        Wait(0.6f);
        Assert.True(wall.enabled);
    }

    [Fact]
    public void SpeakBreaksLinesAndSitsOverTheHead()
    {
        Bear papa = level.bears[0];
        papa.Speak("Surprise!|Happy birthday!");
        Assert.True(papa.speechBubble.gameObject.activeSelf);
        Assert.Equal("Surprise!\nHappy birthday!", papa.speechBubble.text);
        Assert.Equal(Camera.main.WorldToScreenPoint(papa.transform.position + papa.speechBubbleOffset), papa.speechBubble.rectTransform.position);
    }

    [Fact]
    public void FaceTargetTurnsForASecondAndIKFollowsTheTask()
    {
        Bear papa = level.bears[0];
        papa.FaceTarget(Find<Transform>("Gift 1"));
        Wait(1.2f);
        float yaw = papa.transform.rotation.eulerAngles.y;
        Assert.InRange(yaw, 45f, 56.3f);
        Wait(1);
        // The turn lasts about a second and then the yaw holds.
        Assert.Equal(yaw, papa.transform.rotation.eulerAngles.y);

        Interactable gift = StartTask("Gift 1");
        Wait(2);
        float weight = papa.anim.GetIKPositionWeight(AvatarIKGoal.LeftHand);
        Assert.InRange(weight, 0.8f, 0.9f);
        Assert.Equal(gift.transform.position, papa.anim.GetIKPosition(AvatarIKGoal.RightHand));
        Wait(5);
        // Later in the task the left-hand weight is lower than it was mid-task.
        Assert.True(papa.anim.GetIKPositionWeight(AvatarIKGoal.LeftHand) < weight);
    }

    [Fact]
    public void QuitEndsTheExampleLoop()
    {
        // Because quit comes first, the loop ends before the Tab line is read, and Papa stays
        // selected.
        Console.SetIn(new StringReader("quit\nkey Tab\n"));
        Program.Main();
        Assert.True(Application.quitRequested);
        Assert.Equal("Papa Bear", LevelController.instance.nameTitle.text);
    }
}

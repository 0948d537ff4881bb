/*
 * Runs one timed level. It tracks which bear the player controls, turns mouse hover and clicks
 * into bear orders, and keeps the to-do list and countdown text current. At time-up it hands the
 * scene to the goldilocks bear. Each Update handles the pointer first, then bear-switching input,
 * then the action label, then the timer. Once gameOver is set, Update does nothing further.
 * Interactables call UpdateToDoListText through the static instance when they finish.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelController : MonoBehaviour
{
    public static LevelController instance = null;
    public Bear[] bears;
    public int bearIndex;
    public Bear selectedBear;
    public Camera mainCamera;
    public Transform camTran;
    public FollowCam followCam;
    public Text mouseText;
    public void OnEnable()
    {
        // The most recently enabled controller becomes the instance that
        // Interactable.InteractionFinished calls.
        instance = this;
    }

    public void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    float startTime;
    float endTime;
    public bool timerStarted;
    public Bear goldilocks;
    public UnityEvent timesUpEvent;
    public Interactable[] cakes;
    public Interactable[] gifts;
    public Interactable[] wordWalls;
    public Interactable[] balloons;
    public Interactable[] candles;
    public Interactable[] partyHats;
    /// <summary>
    /// A single builder is reused; setting Length to 0 clears it before each rebuild.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    public Text toDoListText;

    public void UpdateToDoListText()
    {
        sb.Length = 0;

        AppendToDoLine(cakes, "decorate cake");
        AppendToDoLine(gifts, "move gifts to table");
        AppendToDoLine(wordWalls, "hang decorations on wall");
        AppendToDoLine(balloons, "inflate balloons");
        AppendToDoLine(candles, "light candles");
        AppendToDoLine(partyHats, "hide");

        string r = sb.ToString();
        // The UI text is reassigned only when the built string differs.
        if (toDoListText.text != r)
        {
            toDoListText.text = r;
        }
    }

    /// <summary>
    /// Appends a line such as "inflate balloons (2/3)". A line whose items are all completed is
    /// wrapped in a rich-text color tag; an empty array gives 0/0 and counts as done.
    /// </summary>
    void AppendToDoLine(Interactable[] items, string text)
    {
        int completedCount = 0;
        for (int i = 0; i < items.Length; ++i)
        {
            if (items[i].completed)
            {
                completedCount++;
            }
        }
        // A newline is added only between lines, so the first line has none before it.
        if (sb.Length > 0)
        {
            sb.Append("\n");
        }

        if (completedCount == items.Length)
        {
            sb.Append("<color=#33333388>");
        }

        sb.Append(text);
        sb.Append(" ("); sb.Append(completedCount.ToString()); sb.Append("/");sb.Append(items.Length.ToString());sb.Append(")");

        if (completedCount == items.Length)
        {
            sb.Append("</color>");
        }
    }

    void Start()
    {
        mainCamera = Camera.main;
        camTran = mainCamera.transform;
        UpdateSelectedBear();
        StartTimer();
        UpdateToDoListText();
    }

    public float duration = 60f;
    int lastTimeLeft = -1;
    public void StartTimer()
    {
        startTime = Time.time;
        // The deadline is fixed when the timer starts; with the default duration, the level ends
        // 60 seconds after Start.
        endTime = startTime + duration;
        timerStarted = true;
    }

    public Text nameTitle;
    public Text actionDescriptor;

    public void UpdateSelectedBear()
    {
        // bearIndex must be a valid index into bears, and NextBear, PrevBear and HandlePointerBear
        // keep it so.
        selectedBear = bears[bearIndex];
        followCam.target = selectedBear.transform;
        nameTitle.text = selectedBear.name;
        UpdateActionTitle();
    }

    float nextUpdateActionTitleTime;
    string lastActionText;

    public void UpdateActionTitle()
    {
        // A queued action shows its descriptor. lastActionText caches it so the string is rebuilt
        // only when it changes or after a hover has cleared the cache.
        if (selectedBear.queuedInteractable)
        {
            if (lastActionText != selectedBear.queuedInteractable.actionDescriptor)
            {
                lastActionText = selectedBear.queuedInteractable.actionDescriptor;
                mouseText.text = "[ " + lastActionText + " ]";
            }
            mouseText.color = Color.cyan;
            mouseText.rectTransform.position = Input.mousePosition;
            mouseText.enabled = true;
        }
        else if (selectedBear.interactingWith)
        {
            lastActionText = selectedBear.interactingWith.actionDescriptor;
            // One dot is added per started second; 2.3 seconds of progress rounds up to 3 dots.
            int i = Mathf.CeilToInt(selectedBear.interactingWith.interactionDuration);
            for (int j = 0; j < i; ++j)
            {
                lastActionText = lastActionText + ".";
            }
            mouseText.rectTransform.position = Input.mousePosition;
            mouseText.text = "[ " + lastActionText + " ]";
            mouseText.color = Color.cyan;
            mouseText.enabled = true;
        }
        else
        {
            // With no action, mouseText keeps whatever HandlePointer set this frame.
            lastActionText = string.Empty;
        }
    }

    public int totalEvilTime = 5;
    public bool gameOver;
    public UIAlphaFader instructionTextFader;

    bool instructionTextHidden = false;
    bool interacted = false;
    bool nextBeared = false;
    public Text countdownText;
    private void Update()
    {
        if (gameOver)
            return;


        // HandlePointer hides mouseText first, so the label shows only if something this frame
        // turns it back on.
        HandlePointer();

        // The right button and Tab both move to the next bear; Shift with Tab moves back.
        if (Input.GetButtonDown("Fire2"))
        {
            NextBear();
        }

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                PrevBear();
            }else
            {
                NextBear();
            }
        }

        //update action tag
        UpdateActionTitle();

        //timer
        if (timerStarted)
        {
            float t = endTime - Time.time;
            // Rounding up means the display shows 1 until the time is fully gone, then TimesUp's text.
            int timeLeft = Mathf.CeilToInt(t);
            // TimesUp sets gameOver, so the early return stops it from running again on later
            // frames.
            if (timeLeft <= 0)
            {
                timeLeft = 0;
                TimesUp();
            }
            else if (timeLeft != lastTimeLeft)
            {
                lastTimeLeft = timeLeft;
                // The countdown text is rewritten only when the whole-second value changes.
                countdownText.text = timeLeft.ToString();
            }
        }

        //hide instruction text
        if (!instructionTextHidden && interacted && nextBeared)
        {
            instructionTextHidden = true;
            instructionTextFader.enabled = true;
        }
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    public void TimesUp()
    {
        // Hides the HUD texts, activates goldilocks, sends it to cakeWP and points the follow
        // camera at it before invoking timesUpEvent.
        gameOver = true;
        nameTitle.enabled = false;
        actionDescriptor.enabled = false;
        countdownText.text = "Goldilocks is here!";
        mouseText.enabled = false;
        goldilocks.gameObject.SetActive(true);
        goldilocks.WalkToPoint(cakeWP.position);
        followCam.SetTarget(goldilocks.transform);
        timesUpEvent.Invoke();
    }

    //what's under the mouse?
    public LayerMask pointerLayerMask;
    public Transform cakeWP;
    public bool lastMouseDownGround;
    void HandlePointer()
    {
        RaycastHit hit;
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);

        mouseText.enabled = false;

        // Casts up to 100 units from the mouse. The hit object's layer picks the handler: 10 goes
        // to ground, 11 to interactable and 8 to bear, and any other layer is ignored.
        if (Physics.Raycast(ray, out hit, 100f, pointerLayerMask))
        {
            switch (hit.transform.gameObject.layer)
            {
                case 10:
                    HandlePointerGround(hit);
                    break;
                case 11:
                    HandlePointerInteractable(hit);
                    break;
                case 8:
                    HandlePointerBear(hit);
                    break;
            }
        }
    }

    void HandlePointerBear(RaycastHit hit)
    {
        //is bear
        if (Input.GetButtonDown("Fire1"))
        {
            lastMouseDownGround = false;
            // The clicked bear is found by searching bears; a bear that is not in the array is not
            // selected.
            Bear bear = hit.transform.GetComponent<Bear>();

            if (bear != null)
            {
                if (bear != selectedBear)
                {
                    for (int i = 0; i < bears.Length; ++i)
                    {
                        if (bears[i] == bear)
                        {
                            bearIndex = i;
                            UpdateSelectedBear();
                            break;
                        }
                    }
                }
            }
        }
    }

    void HandlePointerInteractable(RaycastHit hit)
    {
        // A busy bear ignores hover and clicks on interactables, and the hover label stays hidden.
        if (selectedBear.interactingWith != null)
        {
            //cancel out all interactions if our bear is busy >.>
            return;
        }

        mouseText.rectTransform.position = Input.mousePosition;

        // Anything on the interactable layer needs an Interactable component, since it is used
        // without a null check.
        Interactable interactable = hit.transform.GetComponent<Interactable>();

        // An object already being worked on shows no title and cannot be queued.
        if (!interactable.interacting)
        {
            if (mouseText.text != interactable.interactionTitle)
            {
                mouseText.text = interactable.interactionTitle;
                // The hover replaced the text, so a queued action's label is written again.
                lastActionText = null;
            }
            mouseText.color = Color.white;
            mouseText.enabled = true;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            lastMouseDownGround = false;

            if (!interactable.interacting)
            {
                selectedBear.QueueInteraction(interactable);
                interacted = true;
            }
            // Refreshing immediately shows the queued action's label on the same frame as the
            // click.
            UpdateActionTitle();
        }
    }

    void HandlePointerGround(RaycastHit hit)
    {
        if (selectedBear.interactingWith != null)
        {
            return;
        }

        //is ground
        if (Input.GetButtonDown("Fire1"))
        {
            // A press that starts on the ground arms dragging; presses on a bear or interactable
            // clear it, so a drag that starts there and moves onto the ground does not walk the
            // bear.
            lastMouseDownGround = true;
        }

        if (Input.GetButton("Fire1") && lastMouseDownGround)
        {
            // Runs every frame while the button is held, and each call also cancels any queued
            // interaction through WalkToPoint.
            selectedBear.WalkToPoint(hit.point);
            UpdateActionTitle();
        }
    }

    public void NextBear()
    {
        bearIndex++;
        // Wraps around; with 3 bears, index 2 becomes 0.
        bearIndex = bearIndex % bears.Length;
        UpdateSelectedBear();
        nextBeared = true;
    }

    public void PrevBear()
    {        
        bearIndex--;
        // Adding Length keeps the value non-negative, because C# % keeps the sign; index 0 becomes
        // -1 and then 2.
        bearIndex = (bearIndex + bears.Length) % bears.Length;
        UpdateSelectedBear();
    }
}

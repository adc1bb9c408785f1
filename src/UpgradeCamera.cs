/*
 * Runs the upgrade laboratory scene: it resets the time settings, shows the coin count, and lets
 * the player spin the rocket about the world Y axis by dragging. While dragging, the rocket turns
 * by the horizontal mouse movement since the last frame. On release, that last movement becomes a
 * spin that dies out within SlowDownTime seconds. On a first visit, intro hints are queued and
 * swiping, UI buttons and part upgrades stay blocked until the nested listener hears that the
 * queue has finished.
 */
using UnityEngine;

public class UpgradeCamera : MonoBehaviour {

	private Vector2 firstPressPos;
	private Vector2 currentSwipe;
    private float toPosX;
	private bool isDragging = false;
    private bool swipeBlock = false;

    private Global global;
    private Transform rocket;
    private float slowDownTime = 0;
    private float rotateFactor = 0;
	private static float SlowDownTime = 5;

    private ComboHit popUp;
	
	private void Start () 
	{
        Time.fixedDeltaTime = 0.02f;
        Time.timeScale = 1;

	    global = GameObject.Find("Global").GetComponent<Global>();
        rocket = GameObject.Find("Rocket").transform;
        GameObject.Find("Ui Camera/Coins/Value").GetComponent<tk2dTextMesh>().text = global.UserData.Coins.ToString();

        popUp = GameObject.Find("Ui Camera/InfoPopUp").GetComponent<ComboHit>();
        if (global.UserData.ShowHintLaboratoryIntro())
        {
            popUp.SetListener(new PopUpListener(this));
            popUp.Duration = 4;
            popUp.QueuedPopUp("Welcome\nat the\nlaboratory", 0.5f);
            popUp.QueuedPopUp("This is the\nplace where\nall upgrades\nare done");
            popUp.QueuedPopUp("To start\nworking on\nyour rocket");
            popUp.QueuedPopUp("Launch\nthis prototype\ninto the sky");
            popUp.QueuedPopUp("And collect\nsome coins");

            // Swiping and the UI stay blocked until PopUpListener.OnQueuedPopUpFinished clears
            // both.
            swipeBlock = true;
            BlockUi(true);
        }
	}

    private void Update()
    {
        if (swipeBlock)
            return;

        if (slowDownTime > 0)
        {
            slowDownTime = Mathf.Max(0, slowDownTime - Time.deltaTime);
            // Each frame multiplies the factor by the remaining fraction of the slow-down time, so
            // the spin shrinks faster than linearly. Example: with 2.5 of 5 seconds left, that
            // frame halves it.
            rotateFactor = Mathf.Lerp(0, rotateFactor, slowDownTime / SlowDownTime);
            // A rightward swipe gives a positive factor and turns the rocket by negative degrees.
            // The 200 scale means one full screen width of movement in a frame turns it 200
            // degrees.
            rocket.Rotate(0, -rotateFactor * 200, 0, Space.World);
        }

        // track a single touch as a direction control.
        if (Input.GetMouseButtonDown(0))
        {
            isDragging = false;
            firstPressPos = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            // firstPressPos is reset below on every frame, so currentSwipe holds only this frame's
            // movement, not the whole drag.
            currentSwipe = (Vector2)Input.mousePosition - firstPressPos;
            float turnValue = currentSwipe.x / Screen.width;
            // Once a drag has begun, frames with no movement keep it going, so IsDragging stays
            // true until the next press.
            if (turnValue != 0 || isDragging)
            {
                isDragging = true;
                rocket.Rotate(0, -turnValue * 200, 0, Space.World);
            }
            firstPressPos = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            slowDownTime = SlowDownTime;
            // Uses the last frame's movement, so holding still before release leaves no spin.
            rotateFactor = currentSwipe.x / Screen.width;
        }
    }

    private class PopUpListener : ComboHit.Listener
    {
        private UpgradeCamera cam;

        public PopUpListener(UpgradeCamera camera)
        {
            cam = camera;
        }

        public void OnPop(string text) {}

        public void OnOut(string text) {}

        public void OnQueuedPopUpFinished()
        {
            cam.swipeBlock = false;
            cam.BlockUi(false);
        }
    }

    public bool IsDragging
    {
        get { return isDragging; }
    }

    public void BlockSwiping(bool block)
    {
        swipeBlock = block;
    }

    public bool IsSwipingBlocked
    {
        get { return swipeBlock; }
    }

    /// <summary>
    /// The true argument also blocks inactive UI buttons, but only active PartUpgrade components
    /// under Rocket/Meshes are found.
    /// </summary>
    public void BlockUi(bool block)
    {
        ButtonBase[] panels = GameObject.Find("Ui Camera").GetComponentsInChildren<ButtonBase>(true);
        foreach (var panel in panels)
        {
            panel.blocked = block;
        }
        PartUpgrade[] parts = GameObject.Find("Rocket/Meshes").GetComponentsInChildren<PartUpgrade>();
        foreach (var part in parts)
        {
            part.blocked = block;
        }
    }
}

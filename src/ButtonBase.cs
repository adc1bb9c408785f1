using UnityEngine;

/// <summary>
/// Base of every button: a press starts on OnMouseDown, fires the action on OnMouseUp and drags
/// every frame in between; presses are ignored while blocked.
/// </summary>
public class ButtonBase : MonoBehaviour {
	public bool blocked;
	protected GameObject button;
	bool pressed;

	void Awake() {
		button = gameObject;
	}

	void OnMouseDown() {
		if(blocked)
			return;
		pressed = true;
	}

	void OnMouseUp() {
		if(!pressed)
			return;
		pressed = false;
		if(!blocked)
			ExecuteButtonAction();
	}

	void OnMouseExit() {
		if(!pressed)
			return;
		pressed = false;
		OnMouseExitAction();
	}

	protected void Update() {
		if(pressed && !blocked)
			ExecuteDragAction();
	}

	protected virtual void ExecuteButtonAction() {
	}

	protected virtual void ExecuteDragAction() {
	}

	protected virtual void OnMouseExitAction() {
	}
}

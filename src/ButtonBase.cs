using UnityEngine;

/// <summary>
/// Base of every button: a press starts on OnMouseDown, fires the action on OnMouseUp and drags
/// on every OnMouseDrag in between; presses are ignored while blocked.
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

	// The engine sends OnMouseDrag only while the press that began here lasts, and not to a
	// hidden button.
	void OnMouseDrag() {
		if(pressed && !blocked)
			ExecuteDragAction();
	}

	// MenuSelector.Update calls it.
	protected void Update() {
	}

	protected virtual void ExecuteButtonAction() {
	}

	protected virtual void ExecuteDragAction() {
	}

	protected virtual void OnMouseExitAction() {
	}
}

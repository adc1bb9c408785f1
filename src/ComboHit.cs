using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pop-up text over the game: queued pop-ups play in order, each after its delay, and stay for the
/// Duration in force when they were queued. Also counts hits in a row as the combo counter.
/// </summary>
public class ComboHit : MonoBehaviour
{
	public interface Listener
	{
		void OnPop(string text);
		void OnOut(string text);
		void OnQueuedPopUpFinished();
	}

	private class Entry
	{
		public string text;
		public float delay;
		public float duration;
	}

	private float duration = 1.2f;
	private Queue<Entry> queue = new Queue<Entry>();
	private string shown;
	private bool shownFromQueue;
	private float showTime;
	private Listener listener;
	private int combo;
	private float comboTime;

	public float Duration
	{
		set { duration = value; }
	}

	void Update()
	{
		comboTime = Mathf.Max(0, comboTime - Time.deltaTime);

		if (shown != null)
		{
			showTime -= Time.deltaTime;
			if (showTime <= 0)
				Hide();
			return;
		}

		if (queue.Count != 0)
		{
			Entry next = queue.Peek();
			next.delay -= Time.deltaTime;
			if (next.delay <= 0)
			{
				queue.Dequeue();
				Show(next.text, next.duration, true);
			}
		}
	}

	void Show(string text, float time, bool fromQueue)
	{
		shown = text;
		shownFromQueue = fromQueue;
		showTime = time;
		GetComponent<tk2dTextMesh>().text = text;
		if (listener != null)
			listener.OnPop(text);
	}

	void Hide()
	{
		string text = shown;
		bool fromQueue = shownFromQueue;
		shown = null;
		GetComponent<tk2dTextMesh>().text = "";
		if (listener != null)
		{
			listener.OnOut(text);
			// Only the end of a queued run releases what waited for the queue.
			if (fromQueue && queue.Count == 0)
				listener.OnQueuedPopUpFinished();
		}
	}

	public void QueuedPopUp(string text, float delay = 0)
	{
		Entry entry = new Entry();
		entry.text = text;
		entry.delay = delay;
		entry.duration = duration;
		queue.Enqueue(entry);
	}

	public void PopUp(string text)
	{
		if (shown != null)
			Hide();
		Show(text, duration, false);
	}

	public bool IsAvailable()
	{
		return shown == null && queue.Count == 0;
	}

	public void SetOrigPosition(Vector3 position)
	{
		transform.localPosition = position;
	}

	public void ClearQueue()
	{
		queue.Clear();
	}

	public void SetListener(Listener listener)
	{
		this.listener = listener;
	}

	public int IncreaseCombo()
	{
		// A Duration without a hit ends the run of hits.
		if (comboTime == 0)
			combo = 0;
		combo++;
		comboTime = duration;
		PopUp(string.Format("Combo Hit\nx {0}", combo));
		return combo;
	}
}

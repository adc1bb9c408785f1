using System;

/// <summary>
/// A pair of values: a current and a maximum amount, or the two ends of a range.
/// </summary>
[Serializable]
public class TwoValues
{
	public float first;
	public float second;

	public TwoValues()
	{
	}

	public TwoValues(float first, float second)
	{
		this.first = first;
		this.second = second;
	}

	public float min
	{
		get { return first; }
	}

	public float max
	{
		get { return second; }
	}

	public void SetBoth(float value)
	{
		first = value;
		second = value;
	}
}

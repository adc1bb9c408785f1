using System;
using UnityEngine;

[Serializable]
public class TwoValuesCurved : TwoValues
{
    public AnimationCurve curve;

    public TwoValuesCurved()
    {
        curve = AnimationCurve.Linear(0, 0, 1, 1);
    }

    /// <summary>
    /// Without a curve, this takes the same straight one as the parameterless constructor.
    /// </summary>
    public TwoValuesCurved(float first, float second,  AnimationCurve curve = null) : base(first, second)
    {
        this.curve = curve ?? AnimationCurve.Linear(0, 0, 1, 1);
    }
    
    public float GetValueAt(float i)
    {
        // Maps the curve output onto min to max; with 10 to 20 and curve value 0.5 the result is
        // 15.
        return base.min + (base.max - base.min)*curve.Evaluate(i);
    }
}

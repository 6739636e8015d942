/*
 * Tweens one Transform property (position, local position, local scale, euler or local euler
 * angles) from its current value toward To over timeLength seconds, with each axis shaped by its
 * own curve. InitAnimation disables the component and schedules InitAnimationDelay after Delay
 * seconds; that method reads the start value, computes the per-axis step and enables Update.
 * Update evaluates the curves at the elapsed fraction and writes the result. At the end of a leg
 * it snaps to To and then either reverses direction, when Repeat is set, or hands the component
 * back through Animation2D.DeactivateAndAddToPool.
 */
using UnityEngine;
using PRIDALIN;

public class TweenController : MonoBehaviour
{
    [HideInInspector] public Transform objTransform;
    [HideInInspector] public Vector3 To;
    [HideInInspector] public Animation2D.AnimationMode animationMode;
    [HideInInspector] public bool Repeat;
    [HideInInspector] public float Delay;
    [HideInInspector] public float timeLength;
    /// <summary>
    /// Per-axis multiplier on the curve output; with 1 and a curve that ends at 1, the axis lands
    /// exactly on To.
    /// </summary>
    [HideInInspector] public Vector3 DeviationOfEachCoordinate;
    [HideInInspector] public PRIDALINAnimationCurve pridalinAnimationCurve;

    PRIDALINAnimationCurve _pridalinAnimationCurve;
	
    Vector3 StartPosition;
    /// <summary>
    /// The original destination, kept while To flips between the start and this value on Repeat.
    /// </summary>
    Vector3 ActualTo;
    bool isAnimationGoingReverse = false;
    /// <summary>
    /// Number of finished legs; frac - Loops is the fraction within the current leg.
    /// </summary>
    float Loops = 0;
    float Inverse_timeLength;
    float timeAnimationStarted = 0;

    //for math operations
    Vector3 _TheStartPos;
    Vector3 ActualFrom;
    Vector3 animationStepXYZ = Vector3.zero;

    #region Method to apply Speed to Curve

    /// <summary>
    /// Copies the keys and scales the value of every inner key by deviation, keeping the first and
    /// last keys. Example: values 0, 0.5, 1 with deviation 2 become 0, 1, 1; a curve with two keys
    /// or fewer comes back unchanged.
    /// </summary>
    public AnimationCurve SpeedCurve(AnimationCurve curve, float deviation)
    {
        AnimationCurve newCurve = new AnimationCurve();
        Keyframe[] keys = curve.keys;
        Keyframe[] newKeys = new Keyframe[keys.Length];
        int keyCount = keys.Length;
        for (int i = 0; i < keyCount; i++)
        {
            newKeys[i] = keys[i];
            if (i >= 1 && i < keyCount - 1)
            {
                newKeys[i].value = keys[i].value * deviation;
            }
        }
        newCurve.keys = newKeys;

        return newCurve;
    }
    #endregion

    #region initial methods that start animation curves

    public void InitAnimation()
    {
        // Disabling first keeps Update from running before InitAnimationDelay has read the start
        // value; the public fields must be set before this call.
        enabled = false;

        if (_pridalinAnimationCurve == null)
            _pridalinAnimationCurve = new PRIDALINAnimationCurve();
		
        _pridalinAnimationCurve = pridalinAnimationCurve;

        Inverse_timeLength = 1 / timeLength;
        Invoke("InitAnimationDelay", Delay);
    }

    void FindAnimationStep(Vector3 _from, Vector3 _to)
    {
        ActualFrom = _from;
        _TheStartPos = ActualFrom;
        animationStepXYZ.x = _to.x - _from.x;
        animationStepXYZ.y = _to.y - _from.y;
        animationStepXYZ.z = _to.z - _from.z;
    }

    float ChangeToMyFormatFloat(float angleOnly)
    {
        if (angleOnly > 180.9f)//0.9 for problems with floating point deviations
        {
            // Maps angles above 180.9 into the negative range, e.g. 270 becomes -90, while 180.5
            // stays as it is.
            angleOnly -= 360;
        }
        return angleOnly;
    }

    Vector3 ChangeToMyFormat(Vector3 angleOnly)
    {
        angleOnly.x = ChangeToMyFormatFloat(angleOnly.x);
        angleOnly.y = ChangeToMyFormatFloat(angleOnly.y);
        angleOnly.z = ChangeToMyFormatFloat(angleOnly.z);

        return angleOnly;
    }

    void InitAnimationDelay()
    {
        if (!objTransform)
        {
            Animation2D.DeactivateAndAddToPool(this);
            return;
        }
        Vector3 start = Vector3.zero;
        Loops = 0;
        isAnimationGoingReverse = false;
        switch (animationMode)
        {
            case Animation2D.AnimationMode.EulerAngles: start = ChangeToMyFormat(objTransform.eulerAngles); break;
            case Animation2D.AnimationMode.LocalEulerAngles: start = ChangeToMyFormat(objTransform.localEulerAngles); break;
            case Animation2D.AnimationMode.Position: start = objTransform.position; break;
            case Animation2D.AnimationMode.LocalPosition: start = objTransform.localPosition; break;
            case Animation2D.AnimationMode.LocalScale: start = objTransform.localScale; break;
        }
        switch (animationMode)
        {
            // To is converted as well, so both ends share the same range. Example: a start y of 10
            // and a To y of 350 give a step of -20 (350 becomes -10) rather than 340.
            case Animation2D.AnimationMode.EulerAngles: To = ChangeToMyFormat(To); break;
            case Animation2D.AnimationMode.LocalEulerAngles: To = ChangeToMyFormat(To); break;
        }


        StartPosition = start;
        ActualTo = To;
        FindAnimationStep(start, To);

        // Enabled only after the step exists, so the first Update already has a valid start and
        // step.
        enabled = true;
        timeAnimationStarted = Time.time;
    }
    #endregion

    #region Activate/Deactivate - Colliders

    public void ActivateCollider()
    {
        // Enables the collider on the target only when it has one and that collider is disabled.
        if (objTransform.GetComponent<Collider>())
        {
            if (objTransform.GetComponent<Collider>().enabled == false)
            {
                objTransform.GetComponent<Collider>().enabled = true;
            }
        }
    }
    #endregion
	
    void Update()
    {
        if (!objTransform)
        {
            Animation2D.DeactivateAndAddToPool(this);
            return;
        }
        Vector3 now = Vector3.zero;
        switch (animationMode)
        {
            case Animation2D.AnimationMode.EulerAngles: now = ChangeToMyFormat(objTransform.eulerAngles); break;
            case Animation2D.AnimationMode.LocalEulerAngles: now = ChangeToMyFormat(objTransform.localEulerAngles); break;
            case Animation2D.AnimationMode.Position: now = objTransform.position; break;
            case Animation2D.AnimationMode.LocalPosition: now = objTransform.localPosition; break;
            case Animation2D.AnimationMode.LocalScale: now = objTransform.localScale; break;
        }
        float frac = (Time.time - timeAnimationStarted) * Inverse_timeLength;

        // Example: with timeLength 2, after 5 s frac is 2.5; Loops is already 2 from the earlier
        // ends, so the leg continues at 0.5.
        if (frac - Loops > 1)
        {
            switch (animationMode)
            {
                case Animation2D.AnimationMode.EulerAngles: objTransform.eulerAngles = To; break;
                case Animation2D.AnimationMode.LocalEulerAngles: objTransform.localEulerAngles = To; break;
                case Animation2D.AnimationMode.Position: objTransform.position = To; break;
                case Animation2D.AnimationMode.LocalPosition: objTransform.localPosition = To; break;
                case Animation2D.AnimationMode.LocalScale: objTransform.localScale = To; break;
            }
            if (Repeat)
            {
                Loops++;
                // Ping-pong: odd legs run back to StartPosition and even legs run again to
                // ActualTo, each leg starting from ActualFrom.
                if (!isAnimationGoingReverse)
                {
                    isAnimationGoingReverse = true;
                    To = StartPosition;
                    FindAnimationStep(ActualFrom, To);
                }
                else
                {
                    isAnimationGoingReverse = false;
                    To = ActualTo;
                    FindAnimationStep(ActualFrom, To);
                }
            }
            else
            {
                Animation2D.DeactivateAndAddToPool(this);
                return;
            }
        }
        float AnimationFraction_For_X = frac - Loops;

        if (_pridalinAnimationCurve != null)
        {
            // Each axis is start + step × curve(t) × deviation. Example: start x 0, To x 10,
            // Curve_X(0.5) = 0.5 and deviation 1 give x = 5.
            ActualFrom.x = now.x = _TheStartPos.x + animationStepXYZ.x * _pridalinAnimationCurve.Curve_X.Evaluate(AnimationFraction_For_X) * DeviationOfEachCoordinate.x;
            ActualFrom.y = now.y = _TheStartPos.y + animationStepXYZ.y * _pridalinAnimationCurve.Curve_Y.Evaluate(AnimationFraction_For_X) * DeviationOfEachCoordinate.y;
            ActualFrom.z = now.z = _TheStartPos.z + animationStepXYZ.z * _pridalinAnimationCurve.Curve_Z.Evaluate(AnimationFraction_For_X) * DeviationOfEachCoordinate.z;

        }
        else
        {
            // A null curve ends the tween at once and returns the component to the pool.
            Debug.Log("Animation Curve : _pridalinAnimationCurve is null at " + objTransform.name);

            Animation2D.DeactivateAndAddToPool(this);
            return;
        }
		

        switch (animationMode)
        {
            case Animation2D.AnimationMode.EulerAngles: objTransform.eulerAngles = now; break;
            case Animation2D.AnimationMode.LocalEulerAngles: objTransform.localEulerAngles = now; break;
            case Animation2D.AnimationMode.Position: objTransform.position = now; break;
            case Animation2D.AnimationMode.LocalPosition: objTransform.localPosition = now; break;
            case Animation2D.AnimationMode.LocalScale: objTransform.localScale = now; break;
        }
    }
}

/*
 * Static easing helpers that place a point between start and end from an elapsed timer and a
 * duration. Each one returns start outright when duration is zero. Lerp is linear and unclamped,
 * and the Accelerate variants ease in using the fourth power of the clamped fraction. The
 * Deccelerate variants ease out, and the WithOffset variants add a sine bulge along an offset
 * vector that is zero at both ends.
 */
using UnityEngine;

public class GravityFXUtils {
    public static Vector3 Lerp(Vector3 start, Vector3 end, float timer, float duration) {
        if (duration == 0) {
            return start;
        }

        // The fraction is not clamped: start (0,0,0), end (10,0,0), timer 0.5 and duration 2 give
        // (2.5,0,0), and a timer past duration gives a point beyond end.
        float normalizedTime = timer/(duration);
        Vector3 curPos = end - start;

        return start + (curPos*normalizedTime);
    }

    public static Vector3 AccelerateTween(Vector3 start, Vector3 end, float timer, float duration) {
        if (duration == 0) {
            return start;
        }

        float normalizedTime = timer/(duration);
        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);

        Vector3 curPos = end - start;

        float power = 2f;
        // The loop runs twice, so the fraction becomes its fourth power; at halfway (0.5) only
        // 0.0625 of the distance is covered.
        for(int i = 0; i < power; i++) {
            normalizedTime *= normalizedTime;
        }

        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);

        return start + (curPos*normalizedTime);
    }

    public static Vector3 DeccelerateTween(Vector3 start, Vector3 end, float timer, float duration) {
        if (duration == 0) {
            return start;
        }

        float normalizedTime = timer/(duration);
        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);
        Vector3 curPos = end - start;

        float power = 1f;
        for(int i = 0; i < power; i++) {
            normalizedTime *= normalizedTime;
        }
        
        // After one squaring pass t is the squared fraction, and start - d*t*(t-2) equals start +
        // d*t*(2-t); a fraction of 0.5 gives t = 0.25 and 0.4375 of the distance, and a fraction
        // of 1 lands on end.
        return start - (curPos*normalizedTime*(normalizedTime - 2f));
    }

    public static float DeccelerateTween(float start, float end, float timer, float duration) {
        if (duration == 0) {
            return start;
        }

        float normalizedTime = timer/(duration);
        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);
        float curPos = end - start;

        float power = 1f;
        for(int i = 0; i < power; i++) {
            normalizedTime *= normalizedTime;
        }

        return start - (curPos*normalizedTime*(normalizedTime - 2f));
    }

    public static Vector3 AccelerateTweenWithOffset(Vector3 start, Vector3 end, float timer, float duration, 
                                             Vector3 offset) {
        if (duration == 0) {
            return start;
        }

        float normalizedTime = timer/(duration);
        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);

        Vector3 curPos = end - start;

        float power = 2f;
        for(int i = 0; i < power; i++) {
            normalizedTime *= normalizedTime;
        }

        Vector3 tweenPos = start + (curPos*normalizedTime);

        // The unclamped fraction times 180 degrees feeds a sine that is 0 at the start, 1 at the
        // midpoint and 0 again at duration, so the full offset is added halfway and is subtracted
        // once the timer passes duration.
        float angle = Mathf.Deg2Rad * (timer/duration) * 180f;
        float normalAddValue = Mathf.Sin(angle);

        tweenPos += normalAddValue*offset;

        return tweenPos;
    }

    public static Vector3 DeccelerateTweenWithOffset(Vector3 start, Vector3 end, float timer, float duration, 
                                             Vector3 offset) {
        if (duration == 0) {
            return start;
        }

        float normalizedTime = timer/(duration);
        normalizedTime = Mathf.Clamp(normalizedTime, 0f, 1f);

        Vector3 curPos = end - start;

        float power = 1f;
        for(int i = 0; i < power; i++) {
            normalizedTime *= normalizedTime;
        }

        Vector3 tweenPos = start - (curPos*normalizedTime*(normalizedTime - 2f));
        
        // This is the same arc as in the accelerating variant, laid over the ease-out curve.
        float angle = Mathf.Deg2Rad * (timer/duration) * 180f;
        float normalAddValue = Mathf.Sin(angle);

        tweenPos += normalAddValue*offset;

        return tweenPos;
    }
}

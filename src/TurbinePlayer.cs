/*
 * Moves this object around a circle of radius `radius` about the world origin, facing the mouse's
 * direction from the origin, while the game manager is running. Each frame it adds the signed
 * change in that angle to a running total and plays effect 0 after each turn of more than 360
 * degrees. A collision reports the whole turns to the manager and resets the count. Call Init
 * before play so the first change is measured from the current mouse angle.
 */
using UnityEngine;

public class TurbinePlayer : MonoBehaviour
{
    TurbineGameManager gm;

    float accumulatedAngle = 0;
    float lastAngle = 0;
    float lastSoundPlayedAngle = 0;

    public float radius;

    /// <summary>
    /// Integer division truncates toward zero, so -725 degrees gives 2 whole turns after Abs.
    /// </summary>
    public int GetCurrentRotation() => Mathf.Abs((int)accumulatedAngle / 360);

    void Start()
    {
        gm = TurbineGameManager.instance;
    }

    void Update()
    {
        if (!gm.IsRunning())
        {
            return;
        }

        float angle = GetCurrentAngle();
        float angleDeg = Mathf.Rad2Deg * angle;

        transform.position = radius * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
        transform.rotation = Quaternion.Euler(0, 0, angleDeg + 90);

        Accumulates(angleDeg);
    }

    public void InitTransform()
    {
        transform.position = new Vector3(-radius, 0);
        transform.rotation = Quaternion.Euler(0, 0, 90);
    }

    public void Init()
    {
        lastAngle = Mathf.Rad2Deg * GetCurrentAngle();
        accumulatedAngle = 0;
        lastSoundPlayedAngle = 0;
    }

    float GetCurrentAngle()
    {
        Vector2 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        float angle = Mathf.Atan2(mouse.y, mouse.x);
        return angle;
    }

    void Accumulates(float currentAngle)
    {
        // Maps Atan2's -180..180 range to 0..360, the range lastAngle is stored in.
        if (currentAngle < 0)
        {
            currentAngle += 360;
        }

        float delta = currentAngle - lastAngle;

        // Wraps the step into -180..180 so crossing zero counts as a small move: 350 to 10 gives
        // -340, corrected to +20.
        if (delta < -180)
        {
            delta += 360;
        }
        else if (delta > 180)
        {
            delta -= 360;
        }

        lastAngle = currentAngle;
        accumulatedAngle += delta;

        if (Mathf.Abs(accumulatedAngle - lastSoundPlayedAngle) > 360)
        {
            lastSoundPlayedAngle = accumulatedAngle;
            TurbineSoundManager.instance.PlayEfx(0, true);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (!gm || !gm.IsRunning())
        {
            return;
        }

        int rotations = Mathf.Abs((int)accumulatedAngle / 360);
        gm.CheckRotation(rotations);

        accumulatedAngle = 0;
        lastSoundPlayedAngle = 0;
    }
}

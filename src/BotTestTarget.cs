/*
 * Moves Target around a looping spline ahead of Bot, so that a bot has something to chase. Speed
 * eases toward minSpeed when Bot is farther than targetDistance, and toward maxSpeed when it is
 * close.
 */
using UnityEngine;
using com.spacepuppy.Geom;

public class BotTestTarget : MonoBehaviour
{
    public CatmullRomSpline Spline;
    public Transform Target;
    public Transform Bot;

    [SerializeField] private float targetDistance = 15;
    [SerializeField] private float speed = 50;
    [SerializeField] private float minSpeed;
    [SerializeField] private float maxSpeed = 100;
    [SerializeField] private float acc = 1;

    private float currDist;
    private float t;

    void Update()
    {
        currDist = Vector3.Distance(Bot.position, Target.position);

        if (currDist > targetDistance)
        {
            speed = Mathf.MoveTowards(speed, minSpeed, acc * Time.deltaTime);
        }
        else
        {
            speed = Mathf.MoveTowards(speed, maxSpeed, acc * Time.deltaTime);
        }

        // Dividing by the arc length turns speed from world units per second into spline fraction
        // per second; for example, 50 units per second on a 500-unit spline advances t by 0.1 each
        // second.
        var arcLengthPerc = 1f / Spline.GetArcLength();
        t += arcLengthPerc * speed * Time.deltaTime;
        // Subtracting the integer part wraps t into [0, 1), so the target loops around the spline.
        Target.position = Spline.GetPosition(t - (int) t);
    }
}

/*
 * Drifts a sprite-backed object around its starting point. The constructor randomizes orbit
 * radius, angular speed, alpha and scale once. CalcPosition is meant to run every frame: it
 * sometimes picks a new jittered point on that orbit and always eases the transform toward the
 * last point it picked.
 */
using UnityEngine;

[System.Serializable]
public class Fly
{

    Transform _t;
    float _radius;
    float _angle;
    float _speed;
    Vector2 _position;
    Vector2 _target;

    public Fly(Transform t)
    {
        _t = t;
        _position = _t.localPosition;
        _target = _position;
        // Radius falls in 5 to 10 and speed in -1 to 1, so the sign of _speed sets the orbit
        // direction.
        _radius = 5f + UnityEngine.Random.value * 5f;
        _speed = -1f + UnityEngine.Random.value * 2f;

        // The transform must carry a tk2dSprite, because its alpha (0.5 to 1) and uniform scale
        // (0.5 to 0.75) are randomized here.
        tk2dSprite spr = (tk2dSprite)_t.GetComponent(typeof(tk2dSprite));

        float cl = .5f + UnityEngine.Random.value * .5f;
        Color GraphicColor = spr.color;
        GraphicColor.a = cl;
        spr.color = GraphicColor;

        float s = .5f + UnityEngine.Random.value * .25f;
        spr.scale = new Vector3(s, s, 1);
    }

    public virtual void NewTarget()
    {
    }

    //считаем позицию мухи...
    public virtual void CalcPosition()
    {
        // A new point is picked only when the integer part of time × _target.x is odd. For
        // example, time 3.2 with x 10 gives 32, which is even, so that frame only eases toward the
        // old point.
        if (UnityScript.Lang.UnityBuiltins.parseInt(UnityEngine.Time.realtimeSinceStartup * _target.x) % 2 != 0)
        {
            _angle += UnityEngine.Time.deltaTime * _speed;
            // The radius is scaled by a fresh random 0 to 8 on each axis every frame. With radius
            // 10 the offset can reach 80.
            _position.x = _target.x + (Mathf.Sin(_angle) * (_radius * (UnityEngine.Random.value * 8f)));
            _position.y = _target.y + (Mathf.Cos(_angle) * (_radius * (UnityEngine.Random.value * 8f)));
        }
        // The lerp factor is deltaTime × 0.5, about 0.008 at 60 fps, which smooths out the jumps
        // above.
        _t.localPosition = Vector2.Lerp(_t.localPosition, _position, (UnityEngine.Time.deltaTime * 5f) / 10);
    }
}

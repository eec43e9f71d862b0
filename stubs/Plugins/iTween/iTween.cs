// Stand-in for iTween (third-party plug-in): each call adds an iTween component to the target
// GameObject; its Update moves the transform over "time" seconds (after "delay") on the simulated
// clock with the ease ("easetype", default easeOutExpo), then removes itself and calls
// "oncomplete" by name (private too) on the MonoBehaviours of "oncompletetarget" (default: the
// tweened object). Hash keys match case-insensitively; "x"/"y"/"z" override one axis of the
// target. To-tweens read the start value when they begin; From-tweens jump at once and tween back.
// RotateBy "amount" is in full turns. Rotations interpolate the Euler angles, so extra turns are
// spun. Punch: a decaying wobble of "amount" around the start that ends on it. FadeTo only runs its
// time (its one caller needs nothing more). A tween that begins takes over from a running one of
// the same kind on that object. Paused while the object is inactive.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeOutQuad, easeOutQuart, easeInCirc, easeOutCirc, easeOutBack, easeOutBounce, easeOutExpo }

    private enum Kind { Move, Scale, Rotate, Fade, PunchScale, PunchPosition }

    private Kind _kind;
    private Hashtable _args;
    private float _time, _elapsed;
    private bool _local, _from, _begun;
    private EaseType _ease;
    private Vector3 _start, _end;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
    public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
    public static void RotateFrom(GameObject target, Vector3 rotation, float time) { Launch(target, Hash("rotation", rotation, "time", time), Kind.Rotate, true); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.PunchScale, false); }
    public static void PunchPosition(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.PunchPosition, false); }
    public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, Hash("time", time), Kind.Fade, false); }

    private static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
    {
        var h = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        var tw = target.AddComponent<iTween>();
        tw._kind = kind;
        tw._args = h;
        tw._time = h.Contains("time") ? Convert.ToSingle(h["time"]) : 1f;
        tw._elapsed = h.Contains("delay") ? -Convert.ToSingle(h["delay"]) : 0f;
        tw._local = kind == Kind.PunchPosition || Equals(h["islocal"], true);
        tw._ease = h["easetype"] is EaseType ? (EaseType)h["easetype"] : EaseType.easeOutExpo;
        if (from)
        {
            tw._from = true;
            tw._end = tw.Get();
            tw._start = tw.Target(tw._end);
            tw.Set(tw._start);
        }
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        if (_elapsed < 0)
            return;
        if (!_begun)
        {
            _begun = true;
            foreach (var other in GetComponents<iTween>())
                if (other != this && other._begun && other._kind == _kind)
                {
                    other.enabled = false;
                    Destroy(other);
                }
            if (!_from)
            {
                _start = Get();
                _end = Target(_start);
            }
        }
        float p = _time > 0 ? Math.Min(_elapsed / _time, 1f) : 1f;
        if (_kind > Kind.Fade)
            Set(_start + _end * (float)((1 - p) * Math.Sin(p * Math.PI * 6)));
        else if (_kind != Kind.Fade)
            Set(_start + (_end - _start) * Ease(_ease, p));
        if (p < 1)
            return;
        enabled = false;
        Destroy(this);
        var method = _args["oncomplete"] as string;
        var go = _args["oncompletetarget"] as GameObject ?? gameObject;
        if (method != null && go)
            EngineHost.SendMessage(go, method);
    }

    private Vector3 Get()
    {
        var t = transform;
        if (_kind == Kind.Move || _kind == Kind.PunchPosition)
            return _local ? t.localPosition : t.position;
        if (_kind == Kind.Rotate)
            return _local ? t.localEulerAngles : t.rotation.eulerAngles;
        return t.localScale;
    }

    private void Set(Vector3 v)
    {
        var t = transform;
        if (_kind == Kind.Move || _kind == Kind.PunchPosition)
        {
            if (_local) t.localPosition = v;
            else t.position = v;
        }
        else if (_kind == Kind.Rotate)
        {
            if (_local) t.localEulerAngles = v;
            else t.rotation = Quaternion.Euler(v);
        }
        else
            t.localScale = v;
    }

    /// <summary> The end value for a tween that starts at v (for a punch: its amount). </summary>
    private Vector3 Target(Vector3 v)
    {
        if (_kind > Kind.Fade)
            return (Vector3)_args["amount"];
        if (_args.Contains("amount"))
            return v + (Vector3)_args["amount"] * 360f;
        var o = _args[_kind == Kind.Move ? "position" : _kind == Kind.Scale ? "scale" : "rotation"];
        if (o is Vector3)
            v = (Vector3)o;
        if (_args.Contains("x")) v.x = Convert.ToSingle(_args["x"]);
        if (_args.Contains("y")) v.y = Convert.ToSingle(_args["y"]);
        if (_args.Contains("z")) v.z = Convert.ToSingle(_args["z"]);
        return v;
    }

    private static float Ease(EaseType e, double t)
    {
        switch (e)
        {
            case EaseType.linear: return (float)t;
            case EaseType.easeInSine: return (float)(1 - Math.Cos(t * Math.PI / 2));
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine: return (float)((1 - Math.Cos(t * Math.PI)) / 2);
            case EaseType.easeOutQuad: return (float)(1 - (1 - t) * (1 - t));
            case EaseType.easeOutQuart: return (float)(1 - Math.Pow(1 - t, 4));
            case EaseType.easeInCirc: return (float)(1 - Math.Sqrt(1 - t * t));
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
            case EaseType.easeOutBack: return (float)(1 + 2.70158 * Math.Pow(t - 1, 3) + 1.70158 * (t - 1) * (t - 1));
            case EaseType.easeOutBounce:
                double k = t < 1 / 2.75 ? 0 : t < 2 / 2.75 ? 1.5 : t < 2.5 / 2.75 ? 2.25 : 2.625;
                t -= k / 2.75;
                return (float)(7.5625 * t * t + (k == 0 ? 0 : k == 1.5 ? .75 : k == 2.25 ? .9375 : .984375));
            default: return t >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * t));
        }
    }
}

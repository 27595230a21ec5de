// Stands in for the iTween tweening plug-in (class iTween): the static calls and Hashtable keys the game's
// scripts use. Each call adds an iTween component to the target that runs the tween in its Update, on scaled
// time or, with "ignoretimescale", on real time, sends "onupdate" / "oncomplete" as messages and then
// removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// The easing curves the scripts name; a tween without "easetype" uses easeOutExpo.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeInSine,
		easeOutSine,
		easeInQuart,
		easeOutExpo
	}

	enum Kind { MoveTo, MoveBy, ValueTo, ShakePosition, ShakeRotation, ShakeScale }

	Kind _kind;
	Hashtable _args;
	float _time;
	float _delay;
	EaseType _easeType = EaseType.easeOutExpo;
	bool _realTime;
	bool _isLocal;
	string _onUpdate;
	string _onComplete;
	GameObject _onCompleteTarget;
	object _onCompleteParams;
	bool _hasOnCompleteParams;

	// MoveTo: position; MoveBy: amount; ValueTo: from/to in x; shakes: amount.
	Vector3 _to;
	float _fromValue;
	float _toValue;

	bool _running;
	float _waited;
	float _elapsed;
	float _lastRealTime;
	float _lastEased;
	Vector3 _startVector;
	Quaternion _startRotation;

	/// <summary>
	/// Pairs of key and value, e.g. Hash("time", 1f, "easetype", "linear").
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>
	/// Moves to "position" (world, or local with "islocal").
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.MoveTo, args);
		tween._to = (Vector3)tween.Arg("position", Vector3.zero);
	}

	/// <summary>
	/// Moves by the amount given in "y" (local position with "islocal").
	/// </summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.MoveBy, args);
		tween._to = new Vector3(0f, ToFloat(tween.Arg("y", 0f)), 0f);
	}

	/// <summary>
	/// Eases a float from "from" to "to" and sends it to "onupdate" every frame.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.ValueTo, args);
		tween._fromValue = ToFloat(tween.Arg("from", 0f));
		tween._toValue = ToFloat(tween.Arg("to", 0f));
	}

	/// <summary>
	/// Random position offsets up to amount, fading out over time, then back to the start position.
	/// </summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakePosition, Hash("time", time))._to = amount;
	}

	/// <summary>
	/// Random rotation offsets (degrees) up to amount, fading out over time, then back to the start rotation.
	/// </summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakeRotation, Hash("time", time))._to = amount;
	}

	/// <summary>
	/// Random scale offsets up to amount, fading out over time, then back to the start scale.
	/// </summary>
	public static void ShakeScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakeScale, Hash("time", time))._to = amount;
	}

	static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		// Keys are case-insensitive ("easeType" and "easetype" are one key).
		tween._args = new Hashtable();
		foreach (DictionaryEntry entry in args)
			tween._args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

		tween._time = ToFloat(tween.Arg("time", 1f));
		tween._delay = ToFloat(tween.Arg("delay", 0f));
		object ease = tween.Arg("easetype", null);
		if (ease is EaseType)
			tween._easeType = (EaseType)ease;
		else if (ease != null)
			tween._easeType = (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
		tween._realTime = (bool)tween.Arg("ignoretimescale", false);
		tween._isLocal = (bool)tween.Arg("islocal", false);
		tween._onUpdate = tween.Arg("onupdate", null) as string;
		tween._onComplete = tween.Arg("oncomplete", null) as string;
		tween._onCompleteTarget = tween.Arg("oncompletetarget", target) as GameObject;
		tween._hasOnCompleteParams = tween._args.ContainsKey("oncompleteparams");
		tween._onCompleteParams = tween.Arg("oncompleteparams", null);
		tween._lastRealTime = Time.realtimeSinceStartup;
		return tween;
	}

	object Arg(string key, object fallback)
	{
		return _args.ContainsKey(key) ? _args[key] : fallback;
	}

	static float ToFloat(object value)
	{
		return Convert.ToSingle(value);
	}

	void Update()
	{
		float dt;
		if (_realTime)
		{
			float now = Time.realtimeSinceStartup;
			dt = now - _lastRealTime;
			_lastRealTime = now;
		}
		else
		{
			dt = Time.deltaTime;
		}

		if (!_running)
		{
			_waited += dt;
			if (_waited < _delay)
				return;
			// The start pose is taken when the delay is over, so a queued tween starts where the last one ended.
			_running = true;
			_elapsed = _waited - _delay;
			Begin();
		}
		else
		{
			_elapsed += dt;
		}

		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		Apply(t);

		if (t >= 1f)
		{
			if (_onComplete != null && _onCompleteTarget != null)
			{
				if (_hasOnCompleteParams)
					_onCompleteTarget.SendMessage(_onComplete, _onCompleteParams, SendMessageOptions.DontRequireReceiver);
				else
					_onCompleteTarget.SendMessage(_onComplete, SendMessageOptions.DontRequireReceiver);
			}
			Destroy(this);
		}
	}

	void Begin()
	{
		switch (_kind)
		{
		case Kind.MoveTo:
			_startVector = _isLocal ? transform.localPosition : transform.position;
			break;
		case Kind.ShakePosition:
			_startVector = transform.position;
			break;
		case Kind.ShakeRotation:
			_startRotation = transform.rotation;
			break;
		case Kind.ShakeScale:
			_startVector = transform.localScale;
			break;
		}
	}

	void Apply(float t)
	{
		float eased = Ease(_easeType, t);
		switch (_kind)
		{
		case Kind.MoveTo:
			SetPosition(_startVector + (_to - _startVector) * eased);
			break;
		case Kind.MoveBy:
			// Adds this frame's share, so other movement of the object is kept.
			SetPosition((_isLocal ? transform.localPosition : transform.position) + _to * (eased - _lastEased));
			_lastEased = eased;
			break;
		case Kind.ValueTo:
			if (_onUpdate != null)
				gameObject.SendMessage(_onUpdate, _fromValue + (_toValue - _fromValue) * eased, SendMessageOptions.DontRequireReceiver);
			break;
		case Kind.ShakePosition:
			transform.position = _startVector + (t < 1f ? ShakeOffset(t) : Vector3.zero);
			break;
		case Kind.ShakeRotation:
			transform.rotation = t < 1f ? _startRotation * Quaternion.Euler(ShakeOffset(t)) : _startRotation;
			break;
		case Kind.ShakeScale:
			transform.localScale = _startVector + (t < 1f ? ShakeOffset(t) : Vector3.zero);
			break;
		}
	}

	void SetPosition(Vector3 position)
	{
		if (_isLocal)
			transform.localPosition = position;
		else
			transform.position = position;
	}

	/// <summary>
	/// A random offset within +-amount on each axis, shrinking linearly to nothing at the end.
	/// </summary>
	Vector3 ShakeOffset(float t)
	{
		float fade = 1f - t;
		return new Vector3(UnityEngine.Random.Range(-_to.x, _to.x) * fade, UnityEngine.Random.Range(-_to.y, _to.y) * fade, UnityEngine.Random.Range(-_to.z, _to.z) * fade);
	}

	/// <summary>
	/// Share of the way done at t (0..1); exactly 1 at the end.
	/// </summary>
	static float Ease(EaseType type, float t)
	{
		if (t >= 1f)
			return 1f;
		switch (type)
		{
		case EaseType.easeOutQuad:
			return 1f - (1f - t) * (1f - t);
		case EaseType.easeInSine:
			return 1f - Mathf.Cos(t * Mathf.PI / 2f);
		case EaseType.easeOutSine:
			return Mathf.Sin(t * Mathf.PI / 2f);
		case EaseType.easeInQuart:
			return t * t * t * t;
		case EaseType.easeOutExpo:
			return 1f - Mathf.Pow(2f, -10f * t);
		default:
			return t;
		}
	}
}

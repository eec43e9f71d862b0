using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Navigation;
using UnityEngine;
using UnityEngine.EventSystems;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers that play the parts Unity plays outside the scripts: a fresh process, the scene
/// loader setting serialized fields, and the EventSystem delivering taps.
/// </summary>
public static class TestHost
{
    private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

    private static Dictionary<FieldInfo, object> _initial;

    /// <summary> Starts as a new process would: engine state reset, the project's static state back to its initial values, seeded randomness. </summary>
    public static void Fresh(int seed = 1)
    {
        EngineHost.Reset();
        // The first call, before any project code ran, records every static field's initial value.
        if (_initial == null)
            _initial = typeof(PelriroGames).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(All)).Where(f => f.IsStatic && !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => Copy(f.GetValue(null)));
        foreach (var pair in _initial) pair.Key.SetValue(null, Copy(pair.Value));
        EngineHost.SetBuildScenes(typeof(Scenes).GetFields().Select(f => (string) f.GetValue(null)).ToArray());
        UnityEngine.Random.InitState(seed);
    }

    private static object Copy(object value)
    {
        var list = value as IList;
        if (list == null || value is Array) return value;
        var copy = (IList) Activator.CreateInstance(value.GetType());
        foreach (var item in list) copy.Add(item);
        return copy;
    }

    /// <summary> Sets a (serialized) field as the scene would hand it in. </summary>
    public static T Set<T>(this T target, string name, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, All);
            if (f != null) { f.SetValue(f.IsStatic ? null : (object) target, value); return target; }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary> Reads a field, private ones included. </summary>
    public static object Get(this object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, All);
            if (f != null) return f.GetValue(f.IsStatic ? null : target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary> A new GameObject with the component. </summary>
    public static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary> A new child GameObject of parent with the component, added once parented (so an inactive parent holds back Awake). </summary>
    public static T Add<T>(GameObject parent, string name = null) where T : Component
    {
        var g = new GameObject(name ?? typeof(T).Name);
        g.transform.SetParent(parent.transform);
        return g.AddComponent<T>();
    }

    public static T Add<T>(Component parent, string name = null) where T : Component
    {
        return Add<T>(parent.gameObject, name);
    }

    /// <summary> Whether the AudioManager plays the clip of that name (any clip for null). </summary>
    public static bool Playing(string clip)
    {
        return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && (clip == null || s.clip != null && s.clip.name == clip));
    }

    /// <summary> Delivers a tap through IPointerClickHandler, as the EventSystem would. </summary>
    public static void Tap(IPointerClickHandler target)
    {
        target.OnPointerClick(new PointerEventData(EventSystem.current));
    }
}

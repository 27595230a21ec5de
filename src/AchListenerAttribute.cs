/*
 * Tags a method with one achievement event type it listens for; a method may carry several tags,
 * and the settings code reads them to choose which methods each event runs.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class AchListenerAttribute : PropertyAttribute
{
    private AchEventType _type;

    public AchListenerAttribute(AchEventType type)
    {
        _type = type;
    }

    public AchEventType eventType { get { return _type; } }
}

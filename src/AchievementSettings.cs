/*
 * Holds the configured achievements and sends achievement events to listener methods on one shared
 * AchievementLogic instance. OnEnable runs Cache, which scans AchievementLogic's instance methods
 * for AchListener attributes. For each event type, Cache pairs each tagged method with every
 * achievement whose listener names that method. AchievementEvent calls each pair's method with the
 * achievement's stored parameters and collects the ones that return true. It then records any of
 * those not yet earned on the current profile. Cache runs only from OnEnable, so achievements
 * added or renamed later are not dispatched until it runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Linq;

public class AchievementSettings : Settings<AchievementSettings>
{
    public List<Achievement> achievements = new List<Achievement>();
    public AchievementLogic logic = new AchievementLogic();
    private AchEventType _currentEventType;
    public AchEventType currentEventType { get { return _currentEventType; } }

    /// <summary>
    /// Maps each event type to its achievement/method pairs; Cache writes an entry for every enum
    /// value, possibly an empty array.
    /// </summary>
    private Dictionary<AchEventType, AchievementMethod[]> achievementsForType = new Dictionary<AchEventType, AchievementMethod[]>();

    public AchievementSettings()
    {

    }

    public void OnEnable()
    {
        Cache();
    }

    public Achievement GetAchievementByGuid(string guid)
    {
        foreach (Achievement a in achievements)
        {
            if (a.guid == guid) return a;
        }
        return null;
    }

    public Achievement GetAchievementByName(string name)
    {
        foreach (Achievement a in achievements)
        {
            if (a.title == name) return a;
        }
        return null;
    }

    public Achievement GetRandomAchievement()
    {
        // The int overload of Range excludes the maximum, so the index falls in 0..Count-1; with
        // an empty list Range(0, 0) returns 0 and the indexer throws.
        return achievements[UnityEngine.Random.Range(0, GetTotalAchievementCount())];
    }

    public int GetTotalAchievementCount()
    {
        return achievements.Count;
    }

    public string[] AchievementNames()
    {
        return achievements.Select(x => x.title).ToArray();
    }

    public Achievement[] AchievementEvent(AchEventType type)
    {
        List<Achievement> unlockedAchievements = new List<Achievement>();
        AchievementMethod[] channelMethods = null;
        // A type with no cache entry, as before Cache has run, yields an empty array instead of
        // throwing.
        if (!achievementsForType.TryGetValue(type, out channelMethods)) return new Achievement[0];
        // Set before the listeners run, so currentEventType reports the event being handled while
        // they execute.
        _currentEventType = type;
        foreach (AchievementMethod method in channelMethods)
        {
            // One AchievementLogic instance serves every listener, so its value context must be
            // switched to this achievement before each call.
            logic.SetValueContext(method.achievement);
            if (method.Invoke(logic)) unlockedAchievements.Add(method.achievement);
        }
        // Only achievements the profile hasn't earned are awarded, but the returned array still
        // lists every achievement whose listener returned true.
        CheckUnlocks(unlockedAchievements);
        return unlockedAchievements.ToArray();
    }

    public void ResetAchievementLogic()
    {
        logic.ClearAllData();
    }

    private void CheckUnlocks(List<Achievement> unlocked)
    {
        foreach(Achievement achievement in unlocked)
        {
            if (!ProfileManager.GetCurrentProfile().CheckIfAchievementEarned(achievement))
            {
                ProfileManager.GetCurrentProfile().EarnAchievement(achievement);
            }
        }
    }

    private void Cache()
    {
        // A method tagged for two event types is listed under both, and an achievement naming it
        // gets a pair under each. Matching is by method name only, so same-named overloads each
        // produce a pair.
        foreach (AchEventType type in System.Enum.GetValues(typeof(AchEventType)))
        {
            MethodInfo[] infos = GetMethodsForType(typeof(AchievementLogic), type);
            List<AchievementMethod> achievementMethods = new List<AchievementMethod>();
            achievementMethods.Clear();
            foreach (MethodInfo info in infos)
            {
                foreach (Achievement a in achievements)
                {
                    if (info.Name == a.listener.methodName)
                    {
                        achievementMethods.Add(new AchievementMethod(a, info));
                    }
                }
            }
            // Assigned even when empty, so after caching, every enum value has an entry.
            achievementsForType[type] = achievementMethods.ToArray();
        }
    }

    private MethodInfo[] GetMethodsForType(Type processorType, AchEventType type)
    {
        MethodInfo[] infos = processorType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        List<MethodInfo> methods = new List<MethodInfo>();
        foreach (MethodInfo info in infos)
        {
            // Inherited attributes are not considered, and the break adds a method at most once
            // even if several of its attributes name the same type.
            if (info.IsDefined(typeof(AchListenerAttribute), false))
            {
                AchListenerAttribute[] listenerAttributes = info.GetCustomAttributes(typeof(AchListenerAttribute), false) as AchListenerAttribute[];
                foreach (AchListenerAttribute attribute in listenerAttributes)
                {
                    if (attribute.eventType == type)
                    {
                        methods.Add(info);
                        break;
                    }
                }
            }
        }
        return methods.ToArray();
    }
}

/// <summary>
/// Binds one achievement to the reflected listener method that evaluates it.
/// </summary>
internal class AchievementMethod
{
    public Achievement achievement;
    public MethodInfo method;

    public AchievementMethod(Achievement achievement, MethodInfo method)
    {
        this.achievement = achievement;
        this.method = method;
    }

    public bool Invoke(AchievementLogic logic)
    {
        // Stored parameters are passed by position, so their count and types must match the
        // method's signature, and the method must return bool or the cast throws.
        return (bool)method.Invoke(logic, achievement.listener.GetParameters());
    }
}

[System.Serializable]
public class AchievementListener
{
    public string methodName;
    [SerializeField]
    private string _guid;
    public List<GenericVariable> parameters = new List<GenericVariable>();

    public AchievementListener()
    {

    }

    public object[] GetParameters()
    {
        object[] invokeParameters = new object[parameters.Count];
        for(int i = 0; i < parameters.Count; i++)
        {
            invokeParameters[i] = parameters[i].GetValue();
        }
        return invokeParameters;
    }

    /// <summary>
    /// Builds one GenericVariable per method parameter in declaration order, the same order
    /// GetParameters later supplies to Invoke.
    /// </summary>
    public static GenericVariable[] ExtractParameters(MethodInfo method)
    {
        ParameterInfo[] infos = method.GetParameters();
        List<GenericVariable> parameters = new List<GenericVariable>();
        foreach(ParameterInfo info in infos)
        {
            parameters.Add(new GenericVariable(info));
        }
        return parameters.ToArray();
    }

    public string guid
    {
        get
        {
            // Generated on the first read while empty and kept in the serialized field, so it
            // stays the same once saved.
            if (_guid == null || _guid == string.Empty) _guid = System.Guid.NewGuid().ToString();
            return _guid;
        }
    }
}

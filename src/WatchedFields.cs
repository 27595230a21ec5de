/*
 * Detects changes to an object's marked public fields by remembering each field's last seen value.
 * The constructor wraps every public instance field that carries the watch attribute in a record,
 * which reads the field's value at once. A change check then rereads these fields in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class WatchedFields
{
    private object target;
    private List<FieldValue> fields = new List<FieldValue>();

    public WatchedFields(object target)
    {
        this.target = target;
        List<FieldInfo> fieldInfos = target.GetType().GetFields().Where((field) => (field.IsDefined(typeof(WatchFieldAttribute), false))).ToList();
        foreach (FieldInfo info in fieldInfos)
        {
            AddField(info);
        }
    }

    public void AddField(FieldInfo field)
    {
        fields.Add(new FieldValue(field, target));
    }

    public bool HasChanged()
    {
        var changed = false;
        foreach (FieldValue field in fields)
        {
            // Short-circuiting stops the rereading after the first changed field, so later fields
            // keep their old stored values until a later call.
            changed = changed || field.UpdateValue();
        }
        return changed;
    }
}

[Serializable]
internal class FieldValue
{
    private FieldInfo field;
    private object target;
    private object value;

    public FieldValue(FieldInfo field, object target)
    {
        this.field = field;
        this.target = target;
        // Seeds the stored value, so the first check reports only changes made after construction.
        UpdateValue();
    }

    public bool UpdateValue()
    {
        object newValue = field.GetValue(target);
        // object.Equals also matches two nulls, so a field that stays null reports no change.
        if (object.Equals(this.value, newValue))
        {
            return false;
        }
        this.value = newValue;
        return true;
    }
}

public class WatchFieldAttribute : PropertyAttribute
{

}

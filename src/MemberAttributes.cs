/*
 * Holds six integer attributes for one crowd member, each with random starting values. Every
 * change made through AddValueToAttribute is clamped into a per-attribute range, and
 * OnAttributeExceededLow or OnAttributeExceededHigh fires each time a clamp happens. The timed
 * overload repeats a change over several awaited steps.
 */
using System;
using System.Collections.Generic;
using Utils;
using UnityEngine;

public class MemberAttributes 
{
    public enum Attribute
    {
        Happiness,
        Drunkenness,
        NeedForDrugs,
        NeedForAlcohol,
        Aggression,
        Tiredness,
    }

    Dictionary<Attribute, int> AttributeStateDict;
    Dictionary<Attribute, Vector2Int> AttributeRangeDict;

    public event Action<Attribute> OnAttributeExceededHigh;
    public event Action<Attribute> OnAttributeExceededLow;

    /// <summary>
    /// seconds is a step count. The first addition runs synchronously before the first await, and a
    /// count of zero or less adds nothing.
    /// </summary>
    public async void AddValueToAttribute(Attribute attribute, int value, int seconds, float interval = 1)
    {
        for (var i = 0; i < seconds; i++)
        {
            AddValueToAttribute(attribute, value);
            await TimeSpan.FromSeconds(interval);
        }
    }
    /// <summary>
    /// Both bounds are checked. Example: Tiredness 78 + 5 = 83 exceeds 80, so it is set to 80 and
    /// the high event fires; it fires again on each later push past the bound.
    /// </summary>
    public void AddValueToAttribute(Attribute attribute, int value)
    {
        AttributeStateDict[attribute] += value;
        if (AttributeStateDict[attribute] < AttributeRangeDict[attribute].x)
        {
            AttributeStateDict[attribute] = AttributeRangeDict[attribute].x;
            OnAttributeExceededLow?.Invoke(attribute);
        }
        if (AttributeStateDict[attribute] > AttributeRangeDict[attribute].y)
        {
            AttributeStateDict[attribute] = AttributeRangeDict[attribute].y;
            OnAttributeExceededHigh?.Invoke(attribute);
        }
    }

    public int GetAttriubte(Attribute attribute)
    {
        return AttributeStateDict[attribute];
    }

    public MemberAttributes()
    {
        // Range's int overload excludes the maximum, so Happiness starts at 70 to 90. Starting
        // values are not clamped, so Drunkenness can start at 10, below its minimum of 30; a later
        // -1 then sets it to 30 and fires the low event.
        AttributeStateDict = new Dictionary<Attribute, int>()
        {
            { Attribute.Happiness, UnityEngine.Random.Range(70, 91) },
            { Attribute.Drunkenness, UnityEngine.Random.Range(0, 31) },
            { Attribute.NeedForDrugs, UnityEngine.Random.Range(0, 16) },
            { Attribute.NeedForAlcohol, UnityEngine.Random.Range(0, 60) },
            { Attribute.Aggression, UnityEngine.Random.Range(0, 21) },
            { Attribute.Tiredness, UnityEngine.Random.Range(0, 45) },
        };

        // x is the lower bound and y is the upper bound, both inclusive.
        AttributeRangeDict = new Dictionary<Attribute, Vector2Int>()
        {
            { Attribute.Happiness, new Vector2Int(15, 80) },
            { Attribute.Drunkenness, new Vector2Int(30, 95) },
            { Attribute.NeedForDrugs, new Vector2Int(15, 80) },
            { Attribute.NeedForAlcohol, new Vector2Int(0, 50) },
            { Attribute.Aggression, new Vector2Int(15, 90) },
            { Attribute.Tiredness, new Vector2Int(15, 80) },
        };
    }
}

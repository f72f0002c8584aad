using System;
using UnityEngine;

[AddComponentMenu("Movement/PatternOptions")]
[DisallowMultipleComponent]
public class MovementPatternOptions : MonoBehaviour
{
    [Serializable]
    public struct PatternOption
    {
        public MovementPattern Pattern;
        public float Chance;
    }

    public PatternOption[] Options;

    public MovementPattern GetNextPattern(MovingByPatterns requester, MovementPattern currentPattern)
    {
        // A null Options array throws here before reaching the length check.
        if (Options.Length == 0)
        {
            throw new NullReferenceException("Patterns contain no options");
        }
        // Sum all the chance values.
        float totalChance = 0f;
        foreach (PatternOption patternOption in Options)
        {
            totalChance += patternOption.Chance;
        }
        // Select a random value and work out which option that refers to.
        float selectedValue = UnityEngine.Random.value * totalChance;
        float currentChanceSum = 0f;
        foreach (PatternOption patternOption in Options)
        {
            // Have we made it to the correct option?
            if (currentChanceSum + patternOption.Chance >= selectedValue)
            {
                return patternOption.Pattern;
            }
            currentChanceSum += patternOption.Chance;
        }
        // Can be reached if all chances are negative, or if rounding errors leave the running sum
        // below the selected value.
        throw new ArgumentOutOfRangeException("Your random doesn't work!");
    }
}

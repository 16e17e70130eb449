/*
 * Picks and caches one achievement calculator per level name. setLevel records the current level
 * and drops the active instance only when the name changes. getInstance then reuses the calculator
 * stored for that name or builds one. Calculators stay in a static table for the whole run, so
 * going back to a level returns the same object.
 */
using System.Collections;
using UnityEngine;

public class AchievementCalculator
{
    private static AchievementCalculatorAbstract _instance;
    private static string _level = null;
    private static Hashtable _instances = new Hashtable();

    public static void setLevel(string level)
    {
        if (level != _level)
        {
            _instance = null;
        }

        _level = level;
    }

    public static AchievementCalculatorAbstract getInstance()
    {
        if (_instance == null)
        {
            AchievementCalculatorAbstract newInstance = null;
            // setLevel must run before the first call, since a Hashtable rejects a null key.
            if (_instances.ContainsKey(_level))
            {
                newInstance = _instances[_level] as AchievementCalculatorAbstract;
            }
            else
            {
                newInstance = getNewSystem(_level);
                _instances[_level] = newInstance;
            }

            _instance = newInstance;
        }

        return _instance;
    }

    private static AchievementCalculatorAbstract getNewSystem(string level)
    {
        AchievementCalculatorAbstract newInstance = null;

        if (level == "level_1")
        {
            newInstance = new AchievementCalculator_level_1(level);
        }
        else if (level == "level_2")
        {
            newInstance = new AchievementCalculator_level_2(level);
        }

        // A name other than level_1 or level_2 yields null, and getInstance stores and returns
        // that null as well.
        return newInstance;
    }
}

/*
 * Merges a value arriving from the cloud with the one stored on the device. ResolveConflictRules
 * returns the first registered rule whose prefix the key starts with. That rule's
 * saveResolvedValue picks a winner, writes it through the save system it is handed and raises
 * onRuleApplied. Rules differ only in how they pick: larger int, larger float, true over false, or
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AbstractResolveConflictRule 
{
	public delegate void RuleApplied();
	public event RuleApplied onRuleApplied;

	private string _startsWith;
	
	public AbstractResolveConflictRule(string startsWith)
	{
		_startsWith = startsWith;
	}
	
	/// <summary>
	/// Plain prefix test, so a rule for gifts_regular also answers for gifts_regular_used.
	/// </summary>
	public bool useRuleIfKey(string key)
	{
		return key.StartsWith(_startsWith);
	}
	
	public virtual void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
	}

	protected void fireOnRuleApplied()
	{
		if(onRuleApplied != null)
			onRuleApplied();
	}
}

/// <summary>
/// oldValue is the device's value and newValue is the cloud's. Either may be null, and each rule
/// unboxes them to the nullable type it expects.
/// </summary>
public class ConflictData
{
	public string key;
	public object oldValue;
	public object newValue;

	public ConflictData(string key, object oldValue, object newValue)
	{
		this.key = key;
		this.oldValue = oldValue;
		this.newValue = newValue;
	}
}

public class ResolveConflictRules
{
	private int            _numberOfRules = 0;
	private  List<AbstractResolveConflictRule> _rules = new List<AbstractResolveConflictRule>();
	
	public ResolveConflictRules() 
	{
	}
	
	public void addRule(AbstractResolveConflictRule rule)
	{
		_rules.Add(rule);
		_numberOfRules++;
	}
	
	public AbstractResolveConflictRule getRule(ConflictData data)
	{
		return getRuleByKey(data.key);
	}

	/// <summary>
	/// The first match wins, so registration order matters: highscore_level_1 is added before
	/// highscore_level_1_previous and therefore also handles that longer key. Returns null when
	/// nothing matches, and the caller then skips the key.
	/// </summary>
	public AbstractResolveConflictRule getRuleByKey(string key)
	{
		AbstractResolveConflictRule rule       = null;
		AbstractResolveConflictRule resultRule = null;
		
		for (int i = 0; i < _numberOfRules; i++)
		{
			rule = _rules[i];
			
			if(!rule.useRuleIfKey(key))
			{
				continue;
			}
			
			resultRule = rule;
			break;
		}
		
		return resultRule;
	}
}

public class RuleCount : AbstractResolveConflictRule
{
	public RuleCount(string startsWith) : base(startsWith) {}
	
	public override void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
		// Unboxing to int? accepts only a boxed int or null; anything else throws. If one side is
		// missing, the other is written; if both exist, the larger wins, e.g. old 3 and new 5
		// store 5.
		int? newValue = (int?)data.newValue;
		int? oldValue = (int?)data.oldValue;
		
		// Both missing: nothing is written and onRuleApplied is not raised.
		if(!newValue.HasValue &&  !oldValue.HasValue)
		{
		}
		else if (!oldValue.HasValue && newValue.HasValue)
		{
			system.setInt(data.key, newValue.Value);
			fireOnRuleApplied();
		}
		else if(!newValue.HasValue && oldValue.HasValue)
		{
			system.setInt(data.key, oldValue.Value);
			fireOnRuleApplied();
		}
		else if(newValue.HasValue && oldValue.HasValue)
		{
			system.setInt(data.key, newValue.HasValue && oldValue.HasValue && newValue.Value > oldValue.Value ? newValue.Value : oldValue.Value);
			fireOnRuleApplied();
		}
	}
}

public class RuleHighscore : AbstractResolveConflictRule
{
	public RuleHighscore(string startsWith) : base(startsWith) {}
	
	public override void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
		// Same pick as RuleCount but for floats, and the winner goes through setFloatIfHigher, so
		// the save system compares it against the stored value once more.
		float? newValue = (float?)data.newValue;
		float? oldValue = (float?)data.oldValue;
		
		if(!newValue.HasValue &&  !oldValue.HasValue)
		{
		}
		else if (!oldValue.HasValue && newValue.HasValue)
		{
			system.setFloatIfHigher(data.key, newValue.Value);
			fireOnRuleApplied();
		}
		else if(!newValue.HasValue && oldValue.HasValue)
		{
			system.setFloatIfHigher(data.key, oldValue.Value);
			fireOnRuleApplied();
		}
		else if(newValue.HasValue && oldValue.HasValue)
		{
			system.setFloatIfHigher(data.key, newValue.HasValue && oldValue.HasValue && newValue.Value > oldValue.Value ? newValue.Value : oldValue.Value);
			fireOnRuleApplied();
		}
	}
}

public class RuleIgnore : AbstractResolveConflictRule
{
	public RuleIgnore(string startsWith) : base(startsWith) {}

	public override void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
	}
}

public class RuleIntHighOverLow : AbstractResolveConflictRule
{
	public RuleIntHighOverLow(string startsWith) : base(startsWith) {}

	public override void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
		// As RuleCount, but the winner is written through setIntIfHigher, which applies its own
		// comparison.
		int? newValue = (int?)data.newValue;
		int? oldValue = (int?)data.oldValue;
		
		if(!newValue.HasValue &&  !oldValue.HasValue)
		{
		}
		else if (!oldValue.HasValue && newValue.HasValue)
		{
			system.setIntIfHigher(data.key, newValue.Value);
			fireOnRuleApplied();
		}
		else if(!newValue.HasValue && oldValue.HasValue)
		{
			system.setIntIfHigher(data.key, oldValue.Value);
			fireOnRuleApplied();
		}
		else if(newValue.HasValue && oldValue.HasValue)
		{
			system.setIntIfHigher(data.key, newValue.HasValue && oldValue.HasValue && newValue.Value > oldValue.Value ? newValue.Value : oldValue.Value);
			fireOnRuleApplied();
		}
	}
}

public class RuleTrueOverFalse : AbstractResolveConflictRule
{
	public RuleTrueOverFalse(string startsWith) : base(startsWith) {}
	
	/// <summary>
	/// Only ever writes true: a false or null incoming value leaves the stored flag alone, so a
	/// flag set on any device stays set. An int counts as a flag, with 1 meaning true.
	/// </summary>
	public override void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
		if(data.newValue is int)
		{
			int? newValue = (int?)data.newValue;

			if(newValue.HasValue && newValue.Value == 1)
			{
				system.setBoolean(data.key, true);
				fireOnRuleApplied();
			}
		}
		else
		{
			bool? newValue = (bool?)data.newValue;
			
			if(newValue.HasValue && newValue.Value == true)
			{
				system.setBoolean(data.key, true);
				fireOnRuleApplied();
			}
		}
	}
}

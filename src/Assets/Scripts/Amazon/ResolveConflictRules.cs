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
		int? value1 = (int?)data.newValue;
		int? value2 = (int?)data.oldValue;
		
		if(!value1.HasValue &&  !value2.HasValue)
		{
		}
		else if (!value2.HasValue && value1.HasValue)
		{
			system.setInt(data.key, value1.Value);
			fireOnRuleApplied();
		}
		else if(!value1.HasValue && value2.HasValue)
		{
			system.setInt(data.key, value2.Value);
			fireOnRuleApplied();
		}
		else if(value1.HasValue && value2.HasValue)
		{
			system.setInt(data.key, value1.HasValue && value2.HasValue && value1.Value > value2.Value ? value1.Value : value2.Value);
			fireOnRuleApplied();
		}
	}
}

public class RuleHighscore : AbstractResolveConflictRule
{
	public RuleHighscore(string startsWith) : base(startsWith) {}
	
	public override void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
		float? value1 = (float?)data.newValue;
		float? value2 = (float?)data.oldValue;
		
		if(!value1.HasValue &&  !value2.HasValue)
		{
		}
		else if (!value2.HasValue && value1.HasValue)
		{
			system.setFloatIfHigher(data.key, value1.Value);
			fireOnRuleApplied();
		}
		else if(!value1.HasValue && value2.HasValue)
		{
			system.setFloatIfHigher(data.key, value2.Value);
			fireOnRuleApplied();
		}
		else if(value1.HasValue && value2.HasValue)
		{
			system.setFloatIfHigher(data.key, value1.HasValue && value2.HasValue && value1.Value > value2.Value ? value1.Value : value2.Value);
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
		int? value1 = (int?)data.newValue;
		int? value2 = (int?)data.oldValue;
		
		if(!value1.HasValue &&  !value2.HasValue)
		{
		}
		else if (!value2.HasValue && value1.HasValue)
		{
			system.setIntIfHigher(data.key, value1.Value);
			fireOnRuleApplied();
		}
		else if(!value1.HasValue && value2.HasValue)
		{
			system.setIntIfHigher(data.key, value2.Value);
			fireOnRuleApplied();
		}
		else if(value1.HasValue && value2.HasValue)
		{
			system.setIntIfHigher(data.key, value1.HasValue && value2.HasValue && value1.Value > value2.Value ? value1.Value : value2.Value);
			fireOnRuleApplied();
		}
	}
}

public class RuleTrueOverFalse : AbstractResolveConflictRule
{
	public RuleTrueOverFalse(string startsWith) : base(startsWith) {}
	
	public override void saveResolvedValue(ConflictData data, AbstractSaveDataSystem system)
	{
		if(data.newValue is int)
		{
			int? v1 = (int?)data.newValue;

			if(v1.HasValue && v1.Value == 1)
			{
				system.setBoolean(data.key, true);
				fireOnRuleApplied();
			}
		}
		else
		{
			bool? value1 = (bool?)data.newValue;
			
			if(value1.HasValue && value1.Value == true)
			{
				system.setBoolean(data.key, true);
				fireOnRuleApplied();
			}
		}
	}
}

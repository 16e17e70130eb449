/*
 * Base class for the save backends. It registers the conflict rules used when cloud data is
 * merged, tracks readiness, and declares typed get and set methods that are stubs here and are
 * overridden by concrete backends. Subclasses call resolveConflict for each incoming key and
 * fireOnReady once their storage can be used.
 */
using UnityEngine;

public class AbstractSaveDataSystem
{
	private bool _isReady = false;
	
	public delegate void OnReady();
	public event OnReady onReady;

	public event OnReady onSync;

	/// <summary>
	/// getRuleByKey tries these prefixes in this order. A key registered after a shorter prefix
	/// that it starts with is therefore handled by the earlier rule.
	/// </summary>
	public ResolveConflictRules rules = new ResolveConflictRules();

	public AbstractSaveDataSystem() 
	{
		rules.addRule(new RuleHighscore("highscore_level_1"));
		rules.addRule(new RuleHighscore("highscore_level_2"));
		rules.addRule(new RuleHighscore("highscore_level_1_previous"));
		rules.addRule(new RuleHighscore("highscore_level_2_previous"));
		rules.addRule(new RuleTrueOverFalse("test"));
		rules.addRule(new RuleIntHighOverLow("attempt"));
		rules.addRule(new RuleIntHighOverLow("level_1_falls"));
		rules.addRule(new RuleIntHighOverLow("level_1_splits"));
		rules.addRule(new RuleIntHighOverLow("level_1_falls_forward"));
		rules.addRule(new RuleIntHighOverLow("level_1_falls_backward"));
		rules.addRule(new RuleIntHighOverLow("level_2_falls"));
		rules.addRule(new RuleIntHighOverLow("level_2_splits"));
		rules.addRule(new RuleIntHighOverLow("level_2_falls_forward"));
		rules.addRule(new RuleIntHighOverLow("level_2_falls_backward"));
		rules.addRule(new RuleIntHighOverLow("gifts_regular"));
		rules.addRule(new RuleIntHighOverLow("gifts_golden"));
		rules.addRule(new RuleTrueOverFalse("purchase_no_ads"));
		rules.addRule(new RuleTrueOverFalse("has_played_before"));
	}
	
	public virtual void init()
	{

	}

	/// <summary>
	/// Raises onReady at most once; later calls, such as those after each reload on Google Play,
	/// find _isReady already set and do nothing.
	/// </summary>
	protected void fireOnReady()
	{
		if(!_isReady)
		{
			_isReady = true;
			if(onReady != null)
				onReady();
		}
	}

	protected void fireOnSynced()
	{
		if(onSync != null)
			onSync();
	}
	
	public bool isReady() 
	{
		return _isReady;
	}
	
	/// <summary>
	/// Keys with no matching rule are dropped, so the local value stays as it is.
	/// </summary>
	protected void resolveConflict(ConflictData data)
	{
		AbstractResolveConflictRule rule = rules.getRule(data);

		if(rule != null)
		{
			rule.saveResolvedValue(data, this);
		}
	}

	public virtual void setBoolean(string id, bool value)
	{

	}

	public virtual bool getBoolean(string id)
	{
		return false;
	}

	public virtual void setFloatIfLower(string id, float value)
	{

	}

	public virtual void setFloatIfHigher(string id, float value)
	{

	}


	public virtual void setFloat(string id, float value)
	{

	}	

	/// <summary>
	/// Stub results: -1 here and in getInt, and false in getBoolean.
	/// </summary>
	public virtual float getFloat(string id)
	{
		return -1f;
	}	
	
	public virtual void setIntIfLower(string id, int value)
	{
		
	}
	
	public virtual void setIntIfHigher(string id, int value)
	{
		
	}
	
	public virtual void setInt(string id, int value)
	{
		
	}	
	
	public virtual int getInt(string id)
	{
		return -1;
	}
}

/*
 * Tracks loading progress as a value from 0 to 1, where reaching 1 counts as finished. The
 * composite subclass keeps a list of child states, each with a weight and a normalized ratio. Its
 * progress is the ratio-weighted sum of its children's progress. It reports finished once every
 * child is finished, then marks itself finished so later checks return at once. Ratios are only
 * set by AddSubstate with updateWeight or by UpdateWeight, so one of them must run before progress
 * is read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class AsyncState : Conditionable
{
	public string desc;
	// 进度, 0~1.0f
	protected float process_;
	// 主要的加载对象。
	protected UnityEngine.Object mainObject_ = null;
	public DateTime startTime;
	public DateTime endTime;
	
	virtual public float process 
	{ 
		get {
			return process_;
		} 
		set {
			process_ = value;
		}
	}
	
	virtual public bool isFinish {
		get {
			// This is a threshold test, so a progress set above 1 also counts as finished.
			return process_ >= 1.0f;
		}
	}
	
	virtual public bool isSubFinish {
		get {
			return false;
		}
	}
	
	virtual public UnityEngine.Object mainObject 
	{ 
		get {
			return mainObject_;
		} 
		set {
			mainObject_ = value;
		}
	}
	
	public AsyncState()
	{
		Reset();
	}
	
	virtual public void Reset()
	{
		process_ = 0;
		mainObject = null;
		desc = string.Empty;
	}
	
	virtual public void SetFinish()
	{
		process_ = 1.0f;
	}
}

public class ComplexAysncState : AsyncState
{
	public class SubState 
	{
		internal float ratio;         // 占比
		internal float weight;         // 权重
		public AsyncState asyncState;      // 异步状态
	}

	private List<SubState> substateList;

	override public float process 
	{ 
		get {
			if (base.isFinish) return 1.0f;
			float val = 0.0f;
			int count = substateList.Count;
			for (int i = 0; i < count; i++)
			{
				// The implicit bool conversion skips empty slots, which add 0. Example: weights 1
				// and 3 give ratios 0.25 and 0.75; child progress 0.5 and 1 gives 0.125 + 0.75 =
				// 0.875.
				if (substateList[i].asyncState)
				{
					val += substateList[i].asyncState.process * substateList[i].ratio;
				}
			}
			return val;
		}
		set {
			base.process = value;
		}
	}

	override public bool isFinish {
		get {
			if (base.isFinish) return true;
			int count = substateList.Count;
			for (int i = 0; i < count; i++)
			{
				if (!substateList[i].asyncState || !substateList[i].asyncState.isFinish)
				{
					return false;
				}
			}
			// Stores the result in this state's own progress, so the next call returns at the base
			// check. An empty list reaches this line at once and counts as finished.
			SetFinish();
			return true;
		}
	}

	override public bool isSubFinish {
		get {
			if (base.isFinish) return true;
			// Checks every child but the last, so with zero or one child this is true.
			int count = substateList.Count - 1;
			for (int i = 0; i < count; i++)
			{
				if (!substateList[i].asyncState || !substateList[i].asyncState.isFinish)
				{
					return false;
				}
			}
			return true;
		}
	}

	public SubState this[int index] 
	{
		get {
			// An index out of range gives null here, and the setter ignores it instead of
			// throwing.
			if (index >= 0 && index < substateList.Count)
			{
				return substateList[index];
			}
			return null;

		}
		set {
			if (index >= 0 && index < substateList.Count)
			{
				substateList[index] = value;
			}
		}
	}

	/// <summary>
	/// A single already-finished state that SubFinish puts into empty slots; every composite shares
	/// it.
	/// </summary>
	private static readonly AsyncState finish_;

	static ComplexAysncState ()
	{
		finish_ = new AsyncState ();
		finish_.SetFinish ();
	}

	public ComplexAysncState()
	{
		Reset();
	}

	/// <summary>
	/// The base constructor calls this virtual Reset before this class's constructor runs, while
	/// substateList is still null, so the list is created here; the second call from this class's
	/// constructor then clears it.
	/// </summary>
	sealed override public void Reset()
	{
		base.Reset();
		if (null == substateList)
		{
			substateList = new List<SubState>();
		}
		else
		{
			substateList.Clear();
		}
	}

	override public void SetFinish()
	{
		// Once finished, repeat calls return without walking the children again.
		if (!base.isFinish)
		{
			base.SetFinish();
			int count = substateList.Count;
			for (int i = 0; i < count; i++)
			{
				if (substateList[i].asyncState)
				{
					substateList[i].asyncState.SetFinish();
				}
			}
		}
	}

	// 追加子状态
	// 子状态，权重，异步状态
	public void AddSubstate(AsyncState asyncState, float weight = 1f, bool updateWeight = true)
	{
		SubState sub = new SubState();
		sub.weight = weight;
		sub.asyncState = asyncState;
		substateList.Add(sub);
        // With updateWeight false, the new child keeps ratio 0 until UpdateWeight runs. If the
        // weights add up to 0, the division gives NaN or infinity.
        if (updateWeight) {
            float sum = 0f;
            int count = substateList.Count;
            for (int i = 0; i < count; i++) {
                sum += substateList[i].weight;
            }
            for (int i = 0; i < count; i++) {
                substateList[i].ratio = substateList[i].weight / sum;
            }
        }
	}

    public void UpdateWeight() {
        float sum = 0f;
        int count = substateList.Count;
        for (int i = 0; i < count; i++) {
            sum += substateList[i].weight;
        }
        for (int i = 0; i < count; i++) {
            substateList[i].ratio = substateList[i].weight / sum;
        }
    }

	/// <summary>
	/// 设置子标志完成。
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="notify">通知回调。</param>
	public void SubFinish(int index, AsyncNotify notify)
	{
		// The index is not range-checked, so a bad index throws. An empty slot gets the shared
		// finished state.
		if (!substateList[index].asyncState)
		{
			substateList [index].asyncState = finish_;
		}
		substateList[index].asyncState.SetFinish();
		if (null != notify)
		{
			notify(substateList[index].asyncState);
		}
	}

	public void SubProgress(int idx, float progress, AsyncNotify notify)
	{
		// An empty slot gets a fresh state to hold the reported progress.
		if (!substateList[idx].asyncState)
		{
			substateList[idx].asyncState = new AsyncState();
		}
		substateList[idx].asyncState.process = progress;
		if (null != notify)
		{
			notify(substateList[idx].asyncState);
		}
	}
}

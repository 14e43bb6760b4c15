/*
 * Blocks already used indices of referenceList. When the same word is picked twice or more in a
 * row, it also blocks indices carrying that word, with a chance that grows by badLuckStep for each
 * repeat. Picking a different word resets the chance to zero.
 */
using System.Collections.Generic;
using EduUtils.GameUtil;
using UnityEngine;

public class WordRandomRule : IRandomizerRule<int>
{
	private List<int> asked = new List<int>();
	private int nrLeft;
	private int initialNrLeft;
	private int lastBlock;
	private List<string> referenceList;
	private float badLuckStep;
	private float badLuckFloat;
	private string lastSelection;
	
	public WordRandomRule(int min, int max, List<string> referenceList, float badLuckStep)
	{
		nrLeft = max - min + 1;
		this.referenceList = referenceList;
		initialNrLeft = nrLeft;
		this.badLuckStep = badLuckStep;
	}
	
	public virtual void Reset()
	{
		asked = new List<int>();
		nrLeft = initialNrLeft;
	}

	public bool IsBlocked(int arg)
	{
		// A zero chance leaves plain no-repeat blocking.
		if (badLuckFloat == 0)
		{
			return asked.Contains(arg);
		}
		
		var nrLeftInList = 0;
		for (var i = 0; i < referenceList.Count; i++)
		{
			if (referenceList[i] != lastSelection && !asked.Contains(i))
				nrLeftInList++;
		}
		
		// When only entries with the last word remain unused, they are allowed so that a pick can
		// still succeed.
		if (nrLeftInList == 0)
			return asked.Contains(arg);
		
		// The roll is made on each call, so each candidate gets its own draw. With a step of 0.25
		// after two equal picks, the chance is 0.25.
		if (UnityEngine.Random.Range(0f, 1f) <= badLuckFloat)
			return asked.Contains(arg) || referenceList[arg] == lastSelection;
		return asked.Contains(arg);
	}

	public void addBlock(int arg)
	{
		// Duplicates are ignored, so nrLeft drops only once for each index.
		if(asked.Contains(arg))
			return;
		
		if (referenceList[arg] != lastSelection)
		{
			badLuckFloat = 0;
		}
		else
		{
			badLuckFloat += badLuckStep;
		}
		lastSelection = referenceList[arg];
		
		asked.Add(arg);
		nrLeft--;
		lastBlock = arg;
	}

	public int getLastBlock()
	{
		return lastBlock;
	}

	public int getNumbersLeft()
	{
		return nrLeft;
	}

	public void removeBlock(int arg)
	{
		asked.Remove(arg);
		nrLeft++;
	}

	public bool hasNumbersLeft()
	{
		return nrLeft > 0;
	}
}

/*
 * Makes repeats of the last value more and more unlikely: each consecutive addBlock of the same
 * value raises the block chance by badLuckStep, and a new value resets it.
 */
using UnityEngine;
using EduUtils.GameUtil;

public class LetterRandomRule : IRandomizerRule<int> {
	private float badLuckStep;
	private float badLuckFloat;
	
	private int lastBlock = -1;
	
	public LetterRandomRule(int min, int max, float badLuckStep) {
		this.badLuckStep = badLuckStep;
	}
	
	public void Reset() {
		lastBlock = -1;
	}
	
	public bool IsBlocked(int arg) {
		if(badLuckFloat == 0) return false;
		
		if(arg != lastBlock) return false;
		
		if(Random.Range(0, 1f) <= badLuckFloat) return true;
		
		return false;
	}
	
	public void addBlock(int arg) {
		if(lastBlock != arg) {
			lastBlock = arg;
			
			badLuckFloat = 0;
		} else {
			// With a step of 0.25, the third same value in a row gives 0.5.
			badLuckFloat += badLuckStep;
		}
	}
	
	public int getLastBlock() {
		return lastBlock;
	}
	
	public void removeBlock(int arg) {
		this.Reset();
	}
	
	public bool hasNumbersLeft() {
		return true;
	}
	
	public int getNumbersLeft() {
		return int.MaxValue;
	}
}

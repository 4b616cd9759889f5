/*
 * Serializable set of integer counters: a four-slot resources array, five lowercase action tallies
 * and thirteen capitalized achievement values, all starting at zero.
 */
using System;

[Serializable]
public class AchievementScores
{
	public int[] resources;
	// Actions
	public int wizard = 0;
	public int repairman = 0;
	public int modernizer = 0;
	public int forest = 0;
	public int hero = 0;
	// Achievement
	public int Winner;
	public int Excellence;
	public int Collector;
	public int Richman;
	
	public int Waterboy;
	public int Woodcutter;
	public int Wizard;
	public int Repairman;
	public int Originator;
	public int Modernizer;
	public int ForestSavior;
	public int Traveler;
	public int Hero;
	
	public AchievementScores()
	{
		resources = new int[4];
	}
}

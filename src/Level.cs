/*
 * Data assets for levels: how a level's patterns are chosen, its difficulty range, its named start
 * and end patterns and its environment, plus the rule that unlocks extra patterns from a given
 * level on.
 */
using UnityEngine;

public class Level : ScriptableObject
{
	public enum ProgressionType
	{
		Random,
		Manual
	}

	public ProgressionType progressionType;
	public int minDifficulty;
	public int maxDifficulty;
	public string[] startPatterns;
	public string endPattern;
	public FullEnvironment environment;
}

[System.Serializable]
public class UnlockedPatterns
{
	public int UnlockPatternsAtLevel;
	public string[] PatternsToUnlock;
}

[System.Serializable]
public class SkinTier
{
}

public class FullEnvironment : ScriptableObject
{
	public AudioClip ambientClip;
	public Environment environment;
}

public class Environment : ScriptableObject
{
}

[System.Serializable]
public class CollectedObject
{
}

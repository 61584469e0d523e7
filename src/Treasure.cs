/*
 * A [Serializable] record holding a treasure's idx, count and level.
 */
using System;

[Serializable]
public class Treasure
{
	public int idx;
	public int count;
	public int level;
}

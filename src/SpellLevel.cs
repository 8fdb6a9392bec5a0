/*
 * Serializable per-level spell data: level number, gold value, description and effect list.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SpellLevel
{
	public int level;
	public int gold;

	public string desc = String.Empty;

	public List<SpellEffect> effects = new List<SpellEffect>();
}

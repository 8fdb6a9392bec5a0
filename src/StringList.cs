/*
 * Asset type holding an editable list of strings.
 */
using System.Collections.Generic;
using UnityEngine;
public class StringList : ScriptableObject
{
	public List<string> content;
}

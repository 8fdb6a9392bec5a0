/*
 * A message box subclass that only adds a label field for a magic code.
 */
using UnityEngine;

public class ShowMagicCodeUI : CommonMsgBox
{
	public SpriteText magicCodeLb;
}

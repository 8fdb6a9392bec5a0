/*
 * Holds the data for one friend entry: code, name, gender, level, hat visibility, and item ids for
 * the portrait.
 */
using UnityEngine;
using System.Collections.Generic;
using WWData;

public class FriendInfo
{
    public string magicCode;
	public string nickName;
	public PlayerGender gender;
    public int level;
    public bool showHat;
    public List<int> portrait;
}

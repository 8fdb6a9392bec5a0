/*
 * Keeps an int as its decimal text with the characters reversed, and reverses them again on Get.
 * For example, Set(-120) stores "021-", which Get turns back into -120.
 */
using System;

public class SafeInteger{
	
	private string m_Data;
	
	public SafeInteger(){
		Set(0);
	}
	
	public void Set(int val){
		char[] bits = val.ToString().ToCharArray();
		Reverse(bits);
		m_Data = new string(bits);
	}
	
	public int Get(){
		char[] bits = m_Data.ToCharArray();
		Reverse(bits);
		string v = new string(bits);
		return Convert.ToInt32(v);
	}
	
	private void Reverse(char[] bits){
		for(int low = 0,high = bits.Length - 1;high > low;low++,high--){
			char tmp = bits[low];
			bits[low] = bits[high];
			bits[high] = tmp;
		}
	}
}

/*
 * Keeps a long as reversed decimal text, the same way SafeInteger does. For example, Set(4096L)
 * stores "6904", and Get parses it back as 4096.
 */
using System;

public class SafeLong
{
	private string m_Data;
	
	public SafeLong(){
		Set(0L);
	}
	
	public void Set(long val){
		char[] bits = val.ToString().ToCharArray();
		Reverse(bits);
		m_Data = new string(bits);
	}
	
	public long Get(){
		char[] bits = m_Data.ToCharArray();
		Reverse(bits);
		string v = new string(bits);
		return Convert.ToInt64(v);
	}
	
	private void Reverse(char[] bits){
		for(int low = 0,high = bits.Length - 1;high > low;low++,high--){
			char tmp = bits[low];
			bits[low] = bits[high];
			bits[high] = tmp;
		}
	}
}

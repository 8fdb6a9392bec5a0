/*
 * Encrypts and decrypts data with DES in CBC mode under a fixed key and IV, with Base64 string
 * wrappers around the byte methods. It also builds lowercase hex MD5 digests, and ShuffleString
 * reorders a string before hashing it.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;

public static class WWEncrypt{
	
	private static readonly byte[] kKey = { 0x1A,0xF9,0x44,0xCD,0x1B,0xDA,0x79,0x7B };
	private static readonly byte[] kIV = { 0x77,0x69,0x7A,0x64,0x77,0x72,0x6C,0x64 };
	
    public static byte[] Encrypt(byte[] data)
    {
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();   
        DES.Mode = CipherMode.CBC;
        // Zero padding fills the last 8-byte block with zeros, and decryption does not strip them.
        // For example, a 5-byte input comes back from Decrypt as 8 bytes ending in three zeros.
        DES.Padding = PaddingMode.Zeros;
        DES.Key = kKey;
        DES.IV = kIV;
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, DES.CreateEncryptor(), CryptoStreamMode.Write);
        cs.Write(data, 0, data.Length);
        // FlushFinalBlock writes the padded last block, and the stream is read only after it.
        cs.FlushFinalBlock();
        byte[] ret = ms.ToArray();
        cs.Close();
        return ret;
    }


    public static byte[] Decrypt(byte[] data)
    {
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        DES.Mode = CipherMode.CBC;
        DES.Padding = PaddingMode.Zeros;
        DES.Key = kKey;
        DES.IV = kIV;
        MemoryStream ms = new MemoryStream(data);
        CryptoStream cs = new CryptoStream(ms, DES.CreateDecryptor(), CryptoStreamMode.Read);
		MemoryStream recvMemory = new MemoryStream();
			
		byte[] recvBuffer = new byte[1024];
		int recvLength = 0;
		// Reads the decrypted stream in 1024-byte chunks until Read returns 0.
		while((recvLength = cs.Read(recvBuffer,0,recvBuffer.Length)) > 0){
			recvMemory.Write(recvBuffer,0,recvLength);
		}
				
		byte[] ret = recvMemory.ToArray();
        cs.Close();
		

        return ret;


    }
	
	public static string Encrypt(string data)
	{
		try{
	        byte[] bytedata = Encoding.UTF8.GetBytes(data);
	        byte[] endata = Encrypt(bytedata);
	        return Convert.ToBase64String(endata);
		} catch(Exception err){
			Logger.Log(err.ToString());
			return String.Empty;
		}
	}
	
	public static string Decrypt(string data)
	{	
		try{
	        byte[] endata = Convert.FromBase64String(data);
	        byte[] bytedata = Decrypt(endata);
	        return Encoding.UTF8.GetString(bytedata);
		} catch(Exception err){
			Logger.Log(err.ToString());
			return String.Empty;
		}
	}
	
    public static  string GetMd5String(string str)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        //2.把字符串放进字节数组
        byte[] data = Encoding.UTF8.GetBytes(str);
        //3.字节数组运用md5加密
        byte[] md5Data = md5.ComputeHash(data);
        //4.循环遍历字节数组,拼接成字符转
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < md5Data.Length; i++)
        {
            // "x2" gives two lowercase hex digits per byte, so the 16-byte hash becomes 32
            // characters.
            sb.Append(md5Data[i].ToString("x2"));
        }
        return sb.ToString();
    }
	
	public static string ShuffleString(string str){
		char[] bits = str.ToCharArray();
		Array.Reverse(bits);
		// Reverses the string, then swaps its halves. For "abcde", the reversed "edcba" splits at
		// 2 into "ed" and "cba", and "cbaed" is hashed.
		int len = Mathf.FloorToInt(bits.Length / 2f);
		string low = new string(bits,0,len);
		string high = new string(bits,len,bits.Length - len);
		
		return GetMd5String(high + low);
	}
}

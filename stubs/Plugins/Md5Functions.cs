// Stand-in for the md5functions helper script: the lower-case hex MD5 of a string's UTF-8 bytes,
// handed on to .NET's MD5.
using System;
using System.Security.Cryptography;
using System.Text;

public static class md5functions
{
	public static string Md5Sum(string strToEncrypt)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt))).ToLowerInvariant();
	}
}

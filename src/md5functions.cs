using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The hash that posted scores carry, checked by the highscore server.
/// </summary>
public class md5functions
{
	// Lowercase hex MD5 of the string's UTF-8 bytes.
	public static string Md5Sum(string strToEncrypt)
	{
		return System.Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt)));
	}
}

/*
 * Holds two colon-separated hex fingerprint strings and a helper that MD5-hashes bytes into the
 * same layout.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public static class SignatureVerify
{
	public const string sign_base = "19:9D:CE:55:04:23:0E:0E:27:67:CE:6B:8A:F4:66:D6";
	public const string sign_google = "32:48:25:0B:B8:2C:5D:FE:1D:06:08:F9:FD:69:42:CA";

	public static bool IsCorrect()
	{
		return true;
	}


	public static string GetCurrentSignatureMD5()
	{
		return "";
	}

    static string GetMD5(byte[] bytedata)
    {
        try
        {
            byte[] hashValue = new MD5CryptoServiceProvider().ComputeHash(bytedata);
            StringBuilder hex = new StringBuilder(); //转成16进制的易懂的字符串
            for (int i = 0; i < hashValue.Length; i++)
            {
                // Two upper-case hex digits per byte, with a colon between bytes but not after the
                // last: bytes 0x0A, 0xFF give 0A:FF.
                hex.Append(hashValue[i].ToString("X2"));
                if (i != hashValue.Length - 1)
                {
                    hex.Append(':');
                }
            }
            return hex.ToString();
        }
        catch (Exception e)
        {
            // Rethrows with only the inner message; the original exception's type and stack are
            // not kept.
            throw new Exception("Get MD5 fail, error: " + e.Message);
        }  //捕获异常，并抛出
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using LitJson;
using Math_NGUI;

/// <summary>
/// 256비트(32바이트) 암복호화
/// </summary>
public static class AES256
{
	public static string GetEncryptString(Dictionary<string, string> _dic)
	{
		_dic.Add("UserIDLoginKey", Main.m_UserData.m_UserInfo.m_ID);
		_dic.Add("LoginKey", Main.m_UserData.iLoginKey.ToString());

		JsonData _json = (JsonData) JsonMapper.ToJson(_dic);
		string _sendString = _json.ToString();

		_sendString = AESEncrypt256(_sendString, Main.m_PHPServerLayer.tempkey);
		
		return _sendString;
	}

	public static string Decrypt256(string Input, string key) 
	{ 
		// RijndaelManaged object created to decrypt the data. 
		RijndaelManaged aesAlg = new RijndaelManaged(); 
		aesAlg.KeySize = 256; 
		aesAlg.BlockSize = 128; 
		aesAlg.Mode = CipherMode.CBC; 
		aesAlg.Padding = PaddingMode.PKCS7; 
		aesAlg.Key = System.Text.Encoding.UTF8.GetBytes(key); 
		aesAlg.IV = new byte[16]; 

		ICryptoTransform decryptor = aesAlg.CreateDecryptor(); 

		byte[] srcByte = null; 
		// prepare the stream to write the decrypted result into. 
		using (MemoryStream msDecrypt = new MemoryStream()) { 
			using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write)) { 
				byte[] srcData = Convert.FromBase64String(Input); 
				csDecrypt.Write(srcData, 0, srcData.Length); 
			} 
			srcByte = msDecrypt.ToArray(); 
		}

		string returnStr = System.Text.Encoding.UTF8.GetString(srcByte); 
		return returnStr; 
	} 
	
	public static string AESEncrypt256(string Input, string key) 
	{ 
		// RijndaelManaged object created to encrypt the data. 
		RijndaelManaged aesAlg = new RijndaelManaged(); 
		aesAlg.KeySize = 256; 
		aesAlg.BlockSize = 128; 
		aesAlg.Mode = CipherMode.CBC; 
		aesAlg.Padding = PaddingMode.PKCS7; 
		aesAlg.Key = System.Text.Encoding.UTF8.GetBytes(key); 
		aesAlg.IV = new byte[16]; 


		ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV); 

		byte[] dstData = null; 

		using (MemoryStream msEncrypt = new MemoryStream()) { 
			using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
				// Convert to a byte Array again.
				byte[] srcData = System.Text.Encoding.UTF8.GetBytes(Input); 
				// Write all data to the crypto stream and flush it.
				csEncrypt.Write(srcData, 0, srcData.Length); 
			} 

			dstData = msEncrypt.ToArray(); 
		}
		// Return the encrypted Data into a base64 string.
		string returnStr = Convert.ToBase64String(dstData); 
		
		return returnStr; 
	} 
}

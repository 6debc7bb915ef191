/*
 * Encrypts strings or byte arrays with AES and decrypts them again, writing binary results as
 * uppercase hex with no separators. Encrypt and Decrypt use the 128-bit cipher with one key and IV
 * set in the constructor, so equal inputs give equal output. The 256-bit methods make a new IV for
 * each encryption and store it as the first 16 bytes of the result, and Decrypt256 reads it back
 * from there. All methods share the key fields and the two cipher objects built in the
 * constructor.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
// ////////////////////////////////////////////// 
// 【Crypt】
// ※AES128
// ※AES256
// ////////////////////////////////////////////// 

public class Crypt 
{
	private System.Security.Cryptography.RijndaelManaged Aes128 = null;
    /// <summary>
    /// Encrypt256 and Decrypt256 overwrite this object's Key and IV on every call, so each call
    /// reads back the IV it just generated or parsed.
    /// </summary>
    private System.Security.Cryptography.RijndaelManaged Aes256 = null;
	private byte[] m_Key = null;
	private byte[] m_IV = null;
    private byte[] m_Key256 = null;
	
	/// <summary>
	/// Both ciphers use CBC with PKCS7 padding. Ciphertext is the input length rounded up to the
	/// next multiple of 16, and an input that is already a multiple gets one extra full block.
	/// </summary>
	public Crypt()
	{
		// ================================
		// 暗号化パラメータ初期化.
		// ================================
		// ---- AES128
		Aes128 = new System.Security.Cryptography.RijndaelManaged();
		Aes128.BlockSize = 128;
		Aes128.KeySize = 128;
		Aes128.Mode = System.Security.Cryptography.CipherMode.CBC;
		Aes128.FeedbackSize = 8;
		Aes128.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		m_Key = StringToByteArray("00000000000000000000000000000000");	// 16 Byte
		m_IV = StringToByteArray("00000000000000000000000000000000");	// 16 Byte
        // ---- AES256
        Aes256 = new System.Security.Cryptography.RijndaelManaged();
        Aes256.BlockSize = 128;
        Aes256.KeySize = 256;
        Aes256.Mode = System.Security.Cryptography.CipherMode.CBC;
        Aes128.FeedbackSize = 8;
        Aes256.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        m_Key256 = StringToByteArray("0000000000000000000000000000000000000000000000000000000000000000");	// 32 Byte
    }
	
	/// <summary>
	/// Encodes the string as UTF-8, encrypts it with the 128-bit key and IV, and returns hex. For
	/// example, "hello" is 5 bytes, which pad to one 16-byte block, giving 32 hex characters.
	/// </summary>
	public string Encrypt(string TargetStr)
	{
		// AES128
		// ※入力はTargetStr変数にセットしてください.
		// ===============================
		// 暗号化 → Stringに変換します.
		// =============================== 
		byte[] instandby;
		instandby = System.Text.Encoding.UTF8.GetBytes(TargetStr);
		byte[] outstream;
		System.Security.Cryptography.ICryptoTransform Encrypt;
		System.IO.MemoryStream Msm;
		System.Security.Cryptography.CryptoStream Csm;
		System.IO.BinaryWriter Bw;
		Encrypt = Aes128.CreateEncryptor(m_Key, m_IV);
		Msm = new System.IO.MemoryStream();
		Csm = new System.Security.Cryptography.CryptoStream(Msm, Encrypt, CryptoStreamMode.Write);
		Bw = new System.IO.BinaryWriter(Csm, System.Text.Encoding.UTF8);
		// Write(byte[]) writes the raw bytes with no length prefix, so only the UTF-8 bytes are
		// encrypted.
		Bw.Write(instandby);
		// Closing flushes the CryptoStream, which encrypts the final padded block; reading Msm
		// before this would miss that block.
		Bw.Close();
		outstream = Msm.ToArray();
		// BitConverter produces "AB-CD-..."; removing the dashes leaves two hex digits per byte,
		// which is the format StringToByteArray parses back.
		return System.BitConverter.ToString(outstream).Replace("-", string.Empty);
	}

    public string Encrypt256(string TargetStr)
    {
        // AES256
        // ※入力はTargetStr変数にセットしてください.
        // ===============================
        // 暗号化 → Stringに変換します.
        // =============================== 
        Aes256.Key = m_Key256;
        // A random IV for each call makes the same text encrypt differently every time, so the IV
        // has to be stored with the output.
        Aes256.GenerateIV();
        byte[] instandby;
        instandby = System.Text.Encoding.UTF8.GetBytes(TargetStr);
        byte[] outstandby;
        byte[] outstream;
        System.Security.Cryptography.ICryptoTransform Encrypt;
        System.IO.MemoryStream Msm;
        System.Security.Cryptography.CryptoStream Csm;
        System.IO.BinaryWriter Bw;
        Encrypt = Aes256.CreateEncryptor();
        Msm = new System.IO.MemoryStream();
        Csm = new System.Security.Cryptography.CryptoStream(Msm, Encrypt, CryptoStreamMode.Write);
        Bw = new System.IO.BinaryWriter(Csm, System.Text.Encoding.UTF8);
        Bw.Write(instandby);
        Bw.Close();
        outstandby = Msm.ToArray();
        // The result is the 16-byte IV followed by the ciphertext. For example, 20 input bytes pad
        // to 32, giving 48 bytes, or 96 hex characters.
        outstream = new byte[16 + outstandby.Length];
        System.Array.Copy(Aes256.IV, outstream, 16);
        System.Array.Copy(outstandby, 0, outstream, 16, outstandby.Length);
        return System.BitConverter.ToString(outstream).Replace("-", string.Empty);
    }

    public byte[] Encrypt256(byte[] TargetStream)
    {
        // AES256(ByteStreamInput)
        // ※入力はTargetStream変数にセットしてください.
        // ===============================
        // 暗号化を実行します.
        // =============================== 
        Aes256.Key = m_Key256;
        Aes256.GenerateIV();
        byte[] instandby;
        instandby = TargetStream;
        byte[] outstandby;
        byte[] outstream;
        System.Security.Cryptography.ICryptoTransform Encrypt;
        System.IO.MemoryStream Msm;
        System.Security.Cryptography.CryptoStream Csm;
        System.IO.BinaryWriter Bw;
        Encrypt = Aes256.CreateEncryptor();
        Msm = new System.IO.MemoryStream();
        Csm = new System.Security.Cryptography.CryptoStream(Msm, Encrypt, CryptoStreamMode.Write);
        Bw = new System.IO.BinaryWriter(Csm, System.Text.Encoding.UTF8);
        Bw.Write(instandby);
        Bw.Close();
        outstandby = Msm.ToArray();
        outstream = new byte[16 + outstandby.Length];
        System.Array.Copy(Aes256.IV, outstream, 16);
        System.Array.Copy(outstandby, 0, outstream, 16, outstandby.Length);
        return outstream;
    }

    public string Decrypt(string TargetStr)
	{
		// AES128 
		// ※入力はTargetStr変数にセットしてください.
		// ===============================
		// 復号化→String型に変換します. 
		// ===============================
		byte[] instandby = new byte[0];
		byte[] outstream;
		System.Security.Cryptography.ICryptoTransform Decrypt;
		System.IO.MemoryStream Msm;
		System.Security.Cryptography.CryptoStream Csm;
		System.IO.BinaryReader Br;
		instandby = StringToByteArray(TargetStr);
		Decrypt = Aes128.CreateDecryptor(m_Key, m_IV);
		Msm = new System.IO.MemoryStream(instandby);
		Csm = new System.Security.Cryptography.CryptoStream(Msm, Decrypt, CryptoStreamMode.Read);
		Br = new System.IO.BinaryReader(Csm, System.Text.Encoding.UTF8);
		// The ciphertext length is an upper bound on the plaintext length, because padding only
		// adds bytes. ReadBytes stops at the end of the stream, so it returns exactly the unpadded
		// data.
		outstream = Br.ReadBytes(instandby.Length);
		return System.Text.Encoding.UTF8.GetString(outstream);
	}

    /// <summary>
    /// Reverses Encrypt256(string) by taking the first 16 parsed bytes as the IV. Input shorter
    /// than 32 hex characters makes the IV copy throw.
    /// </summary>
    public string Decrypt256(string TargetStr)
    {
        // AES256
        // ※入力はTargetStr変数にセットしてください.
        // ===============================
        // 復号化を反映させます.
        // =============================== 
        byte[] instandby = StringToByteArray(TargetStr);
        Aes256.Key = m_Key256;
        byte[] outstream;
        byte[] iv = new byte[16];
        System.Array.Copy(instandby, iv, 16);
        Aes256.IV = iv;
        System.Security.Cryptography.ICryptoTransform Decrypt;
        System.IO.MemoryStream Msm;
        System.Security.Cryptography.CryptoStream Csm;
        System.IO.BinaryReader Br;
        Decrypt = Aes256.CreateDecryptor();
        // The stream starts after the IV, so the IV is not decrypted as data.
        Msm = new System.IO.MemoryStream(instandby, 16, instandby.Length - 16);
        Csm = new System.Security.Cryptography.CryptoStream(Msm, Decrypt, CryptoStreamMode.Read);
        Br = new System.IO.BinaryReader(Csm, System.Text.Encoding.UTF8);
        outstream = Br.ReadBytes(instandby.Length);
        return System.Text.Encoding.UTF8.GetString(outstream);
    }

    /// <summary>
    /// Byte-array counterpart that reads the output of Encrypt256(byte[]) and returns the plaintext
    /// without decoding it as text.
    /// </summary>
    public byte[] Decrypt256(byte[] TargetStream)
    {
        // AES256
        // ※入力はTargetStream変数にセットしてください.
        // ===============================
        // 復号化を反映させます.
        // =============================== 
        byte[] instandby = TargetStream;
        Aes256.Key = m_Key256;
        byte[] outstream;
        byte[] iv = new byte[16];
        System.Array.Copy(instandby, iv, 16);
        Aes256.IV = iv;
        System.Security.Cryptography.ICryptoTransform Decrypt;
        System.IO.MemoryStream Msm;
        System.Security.Cryptography.CryptoStream Csm;
        System.IO.BinaryReader Br;
        Decrypt = Aes256.CreateDecryptor();
        Msm = new System.IO.MemoryStream(instandby, 16, instandby.Length - 16);
        Csm = new System.Security.Cryptography.CryptoStream(Msm, Decrypt, CryptoStreamMode.Read);
        Br = new System.IO.BinaryReader(Csm);
        outstream = Br.ReadBytes(instandby.Length);
        return outstream;
    }


    /// <summary>
    /// Takes every even index x and parses hex.Substring(x, 2) in base 16. For example, "0A1F"
    /// gives 0x0A and 0x1F. A string of odd length makes the last Substring throw.
    /// </summary>
    public static byte[] StringToByteArray(string hex)
	{
        return Enumerable.Range(0, hex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
    }
}

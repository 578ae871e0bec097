/*
 * Turns strings, ints and floats into Base64 text and back by XOR-ing each character with a
 * repeating key string. This is the transform PlayerPrefsHelper applies to keys and values. The
 * public Encrypt overloads format numbers as text first. The matching Decrypt methods undo the XOR
 * and, for numbers, parse the text and fall back to 0. A separate private pair performs Rijndael
 * CBC encryption with a key derived from a password, a salt and an IV, and writes or reads Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public static class SecurityHelper
{
    private static readonly string PASSWORD_HASH	= "PASSWORD_PLACEHOLDER";

    #region Public Encrypt Methods
    public static string Encrypt(string plainText)
    {
        return FastEncrypt(plainText, PASSWORD_HASH);
    }
    
    public static string Encrypt(float value)
    {
        // Convert.ToString and float.TryParse both use the current culture, so a decimal value
        // round-trips only when both sides run under the same culture.
        string plainText = Convert.ToString(value);
        return FastEncrypt(plainText, PASSWORD_HASH);
    }

    public static string Encrypt(int value)
    {
        string plainText = Convert.ToString(value);
        return FastEncrypt(plainText, PASSWORD_HASH);
    }

    private static string FastEncrypt(string plainText, string passwordHash)
    {
        string encrypted = string.Empty;
        
        for(int i = 0 ; i < plainText.Length ; i++)
        {
            // Each char is XOR-ed with the key char at i modulo the key length, so the key
            // repeats: at i equal to the key length, the first key char is used again.
            encrypted += (char)(plainText[i] ^ passwordHash[i % passwordHash.Length]);
        }

        // UTF-8 plus Base64 turns the XOR output into plain text that PlayerPrefs can store.
        // FastDecrypt undoes these two steps in reverse order.
        byte[] b = System.Text.Encoding.UTF8.GetBytes(encrypted);
        encrypted = Convert.ToBase64String(b);

        return encrypted;
    }
    #endregion

    #region Private Encrypt Methods
    private static string Encrypt(string plainText, string passwordHash, string saltKey, string VIKey)
    {
        byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        // A 32-byte (256-bit) key is derived from the password and the ASCII salt. The ASCII bytes
        // of VIKey become the IV and must be 16 bytes to fit the default 128-bit block.
        byte[] keyBytes = (new Rfc2898DeriveBytes(passwordHash, System.Text.Encoding.ASCII.GetBytes(saltKey))).GetBytes(32);
        // Zero padding fills the last block with 0 bytes, which is why the decrypt side trims
        // trailing nulls.
        var symmetricKey = new RijndaelManaged()
        {
            Mode = CipherMode.CBC,
            Padding = PaddingMode.Zeros
        };

        var encryptor = symmetricKey.CreateEncryptor(keyBytes, System.Text.Encoding.ASCII.GetBytes(VIKey));

        byte[] cipherTextBytes;

        using (var memoryStream = new MemoryStream())
        {
            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                // FlushFinalBlock writes the padded last block, and the buffer is copied after it
                // so that this block is included.
                cryptoStream.FlushFinalBlock();
                cipherTextBytes = memoryStream.ToArray();
                cryptoStream.Close();
            }
            memoryStream.Close();
        }

        return Convert.ToBase64String(cipherTextBytes);
    }
    #endregion

    #region Public Decrypt Methods
    public static string Decrypt(string encriptedText)
    {
        return FastDecrypt(encriptedText, PASSWORD_HASH);
    }
    
    public static float FloatDecrypt(string encriptedText)
    { 
        float f = 0;
        string plainText = FastDecrypt(encriptedText, PASSWORD_HASH);
        // Text that does not parse as a float yields 0.
        if(!float.TryParse(plainText, out f))
        {
            f = 0;
        }
        return f;
    }

    public static int IntDecrypt(string encriptedText)
    {
        int i = 0;
        string plainText = FastDecrypt(encriptedText, PASSWORD_HASH);
        
        if(!int.TryParse(plainText, out i))
        {
            i = 0;
        }
        return i;
    }
    #endregion

    #region Private Decrypt Methods
    private static string Decrypt(string encriptedText, string passwordHash, string saltKey, string VIKey)
    {
        byte[] cipherTextBytes = Convert.FromBase64String(encriptedText);
        byte[] keyBytes = (new Rfc2898DeriveBytes(passwordHash, System.Text.Encoding.ASCII.GetBytes(saltKey))).GetBytes(32);
        // No padding is removed here, so the zero bytes added during encryption come out as
        // trailing nulls.
        var symmetricKey = new RijndaelManaged()
        {
            Mode = CipherMode.CBC,
            Padding = PaddingMode.None
        };

        var decryptor = symmetricKey.CreateDecryptor(keyBytes, System.Text.Encoding.ASCII.GetBytes(VIKey));
        byte[] plainTextBytes;
        int decryptedByteCount;

        using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
        {
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
            {
                // CBC plaintext is never longer than its ciphertext, so a buffer of the same size
                // holds it.
                plainTextBytes = new byte[cipherTextBytes.Length];

                try
                {
                    // Only one Read call is made. If it throws, the count becomes 0 and the method
                    // returns an empty string.
                    decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                }
                catch (System.Exception)
                {
                    decryptedByteCount = 0;
                }

                cryptoStream.Close();
            }
            memoryStream.Close();
        }

        // Trimming also removes any real trailing nulls that were in the original text.
        return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
    }

    private static string FastDecrypt(string encriptedText, string passwordHash)
    {
        // The steps run in reverse of FastEncrypt. XOR-ing with the same key char twice restores
        // the original, e.g. 65 ^ k ^ k = 65. Input that is not valid Base64 throws
        // FormatException here.
        byte[] b = Convert.FromBase64String(encriptedText);
        encriptedText = System.Text.Encoding.UTF8.GetString(b);

        string plainText = string.Empty;
        for (int i = 0; i < encriptedText.Length; i++)
        {
            plainText += (char)(encriptedText[i] ^ passwordHash[i % passwordHash.Length]);
        }

        return plainText;
    }
    #endregion
}

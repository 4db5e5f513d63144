/*
 * Encrypts a text message with a fixed RSA public key, and the networking code sends the result as
 * its request bodies. The UTF-8 bytes are cut into blocks of at most 244 bytes. Each block is
 * encrypted separately with PKCS#1 v1.5 padding, and the ciphertext blocks are joined and returned
 * as one Base64 string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class RsaMgr
{
    public const string publicKey = "<RSAKeyValue><Modulus>trdPIULv3g5mMDSwxnlwVbDBkaXnDPhJ/OkANpOpfU0fm8aknr/t0SdD16vq1rK9YcHVVA0QKLZKyJs8ucZvSHDAavmZnUY4PdF1ly3vc/dwJlB+MjVoF7iz0fSO9b9JMZD+hJh+mr+J5DrW9cDhTCDCi7n5tmV87uwmpIq2ShKEqwDDaWK2H03wsiKPkTV0SzbGv5dwdm/26MnzsYsszinoWcj26cNvTRQNMa/EZK9FFBJhM2yH8KpG8BgxzCz76PtPfuroMsnxHNSM2o2044+17HBD5I/8IIpnALPRiPib+MyWQdvkNwQKRAVdLS+hNO9doPDg7gwlZi25Ksqtxw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>"; 
    public static string GetEncryptedMsg(string datas)
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
        {
            rsa.FromXmlString(publicKey);
            byte[] msgBytes = Encoding.UTF8.GetBytes(datas);
            using (MemoryStream msgBytesMS = new MemoryStream(msgBytes))
            {
                using (MemoryStream _encryptMsgBytes = new MemoryStream())
                {
                    int startPos = 0;
                    int dataLength = msgBytes.Length;
                    int count = 0;
                    // Trace for 500 bytes: blocks of 244, 244 and 12 bytes start at startPos 0,
                    // 244 and 488; startPos then becomes 732 and the loop ends. An empty message
                    // skips the loop and returns the Base64 of no bytes.
                    while ((dataLength - startPos) > 0)
                    {
                        if ((dataLength - startPos) > 244)
                        {
                            byte[] rgb = new byte[244];
                            msgBytesMS.Read(rgb, 0, 244);
                            byte[] _b = rsa.Encrypt(rgb, false);
                            _encryptMsgBytes.Write(_b, 0, _b.Length);
                        }
                        else
                        {
                            byte[] rgb = new byte[(dataLength - startPos)];
                            msgBytesMS.Read(rgb, 0, (dataLength - startPos));
                            byte[] _b = rsa.Encrypt(rgb, false);
                            _encryptMsgBytes.Write(_b, 0, _b.Length);
                        }
                        ++count;
                        // startPos is recomputed from the block count, not from the bytes read;
                        // the two agree because every block except the last is exactly 244 bytes.
                        startPos = count * 244;
                    }//while
                    _encryptMsgBytes.Position = 0;
                    return Convert.ToBase64String(_encryptMsgBytes.ToArray());
                }
            }//using(MemoryStream msgBytesMS)
        }
    }
}

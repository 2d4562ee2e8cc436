/*
 * Collects static crypto helpers: DES encryption with a key pair built from one byte array,
 * conversion of RSA keys between RSAParameters and XML or JSON text, RSA encryption and decryption
 * in blocks with PKCS#1 v1.5 padding, RSA signing over an MD5 digest, and MD5 hex digests. Errors
 * in the DES helpers are logged and turned into a null result. RSA and MD5 errors are passed on to
 * the caller. Both text formats carry the RSA key components as Base64 strings.
 */
using DeJson;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Util
{
    public class Crypt
    {
        /// <summary>
        /// Encrypt and Decrypt pass encrypt as the DES key and decrypt as the initialization
        /// vector, so both fields are needed in both directions.
        /// </summary>
        public struct DESKey
        {
            public byte[] encrypt;
            public byte[] decrypt;
        }

        public struct RSAKey
        {
            public string publicKey;
            public string privateKey;
        }

        /// <summary>
        /// Mirrors RSAParameters with each component as Base64 text and serves as the JSON shape. A
        /// missing component stays null.
        /// </summary>
        private class RSAParams
        {
            public string D;
            public string DP;
            public string DQ;
            public string Exponent;
            public string InverseQ;
            public string Modulus;
            public string P;
            public string Q;
        }

        /// <summary>
        /// PKCS#1 v1.5 encryption padding takes at least 11 bytes of each RSA block, which limits
        /// how much plaintext one block can hold.
        /// </summary>
        private const int PkcsPadding = 11;
        private static byte[] m_deskeys = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static byte[] m_desRgbKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// The decrypt array is the input in reverse order; for example, keys {1,2,3,4,5,6,7,8}
        /// gives {8,7,6,5,4,3,2,1}. The encrypt field holds a reference to the caller's array, so
        /// later changes to that array change the key.
        /// </summary>
        public static DESKey CreateDESKey(byte[] keys)
        {
            var key = new byte[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                key[i] = keys[keys.Length - 1 - i];
            }

            return new DESKey() { encrypt = keys, decrypt = key };
        }

        public static byte[] Encrypt(byte[] src, DESKey desKey)
        {
            try
            {
                // FlushFinalBlock writes the last padded block, without which the output would be
                // incomplete. Any failure, such as a key or IV that is not 8 bytes long, is logged
                // and the method returns null.
                var des = new DESCryptoServiceProvider();
                var output = new MemoryStream();
                var cryptoStream = new CryptoStream(output, des.CreateEncryptor(desKey.encrypt, desKey.decrypt), CryptoStreamMode.Write);
                cryptoStream.Write(src, 0, src.Length);
                cryptoStream.FlushFinalBlock();
                cryptoStream.Close();
                return output.ToArray();
            }
            catch (Exception exp)
            {
                Logger.Instance.Error(exp.Message, exp);
            }
            return null;
        }

        public static byte[] Decrypt(byte[] src, DESKey desKey)
        {
            try
            {
                // A wrong key, a wrong IV or corrupted padding makes decryption throw. The
                // exception is logged and null is returned, so callers must check for null.
                var des = new DESCryptoServiceProvider();
                var output = new MemoryStream();
                var cryptoStream = new CryptoStream(output, des.CreateDecryptor(desKey.encrypt, desKey.decrypt), CryptoStreamMode.Write);
                cryptoStream.Write(src, 0, src.Length);
                cryptoStream.FlushFinalBlock();
                cryptoStream.Close();
                return output.ToArray();
            }
            catch (Exception exp)
            {
                Logger.Instance.Error(exp.Message, exp);
            }
            return null;
        }

        private static void FromJsonString(RSA rsa, string jsonString)
        {
            // Any failure, whether malformed JSON, bad Base64 or parameters the RSA object
            // rejects, is replaced by one generic exception, so the original cause is not passed
            // on.
            try
            {
                RSAParams rsaParams = Serializer.Read<RSAParams>(jsonString);
                var rsap = new RSAParameters();


                rsap.Modulus = rsaParams.Modulus != null ? Convert.FromBase64String(rsaParams.Modulus) : null;
                rsap.Exponent = rsaParams.Exponent != null ? Convert.FromBase64String(rsaParams.Exponent) : null;
                rsap.P = rsaParams.P != null ? Convert.FromBase64String(rsaParams.P) : null;
                rsap.Q = rsaParams.Q != null ? Convert.FromBase64String(rsaParams.Q) : null;
                rsap.DP = rsaParams.DP != null ? Convert.FromBase64String(rsaParams.DP) : null;
                rsap.DQ = rsaParams.DQ != null ? Convert.FromBase64String(rsaParams.DQ) : null;
                rsap.InverseQ = rsaParams.InverseQ != null ? Convert.FromBase64String(rsaParams.InverseQ) : null;
                rsap.D = rsaParams.D != null ? Convert.FromBase64String(rsaParams.D) : null;

                rsa.ImportParameters(rsap);
            }
            catch
            {
                throw new Exception("Invalid JSON RSA key.");
            }
        }

        private static string ToJsonString(RSA rsa, bool includePrivateParameters)
        {
            // Passing false exports only Modulus and Exponent. The private fields stay null and
            // are written as null in the JSON.
            var rsap = rsa.ExportParameters(includePrivateParameters);

            var rsaParams = new RSAParams()
            {
                Modulus = rsap.Modulus != null ? Convert.ToBase64String(rsap.Modulus) : null,
                Exponent = rsap.Exponent != null ? Convert.ToBase64String(rsap.Exponent) : null,
                P = rsap.P != null ? Convert.ToBase64String(rsap.P) : null,
                Q = rsap.Q != null ? Convert.ToBase64String(rsap.Q) : null,
                DP = rsap.DP != null ? Convert.ToBase64String(rsap.DP) : null,
                DQ = rsap.DQ != null ? Convert.ToBase64String(rsap.DQ) : null,
                InverseQ = rsap.InverseQ != null ? Convert.ToBase64String(rsap.InverseQ) : null,
                D = rsap.D != null ? Convert.ToBase64String(rsap.D) : null
            };

            return Serializer.Write(rsaParams);
        }

        private static void FromXmlString(RSA rsa, string xmlString)
        {
            var rsap = new RSAParameters();
            var doc = new XmlDocument();
            // Clearing XmlResolver stops the document from resolving external resources while it
            // loads.
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            // Only a root element named RSAKeyValue is accepted. Unknown child elements are
            // ignored, and empty elements leave their component null.
            if (doc.DocumentElement.Name.Equals("RSAKeyValue"))
            {
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "Modulus":
                            rsap.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "Exponent":
                            rsap.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "P":
                            rsap.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "Q":
                            rsap.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "DP":
                            rsap.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "DQ":
                            rsap.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "InverseQ":
                            rsap.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                        case "D":
                            rsap.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText));
                            break;
                    }
                }
            }
            else
            {
                throw new Exception("Invalid XML RSA key.");
            }

            rsa.ImportParameters(rsap);
        }

        private static string ToXmlString(RSA rsa, bool includePrivateParameters)
        {
            var rsap = rsa.ExportParameters(includePrivateParameters);
            // Null components are formatted as empty elements. A public-only export therefore has
            // empty P, Q, DP, DQ, InverseQ and D tags, which FromXmlString reads back as null.
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>",
                rsap.Modulus != null ? Convert.ToBase64String(rsap.Modulus) : null,
                rsap.Exponent != null ? Convert.ToBase64String(rsap.Exponent) : null,
                rsap.P != null ? Convert.ToBase64String(rsap.P) : null,
                rsap.Q != null ? Convert.ToBase64String(rsap.Q) : null,
                rsap.DP != null ? Convert.ToBase64String(rsap.DP) : null,
                rsap.DQ != null ? Convert.ToBase64String(rsap.DQ) : null,
                rsap.InverseQ != null ? Convert.ToBase64String(rsap.InverseQ) : null,
                rsap.D != null ? Convert.ToBase64String(rsap.D) : null);
        }

        /// <summary>
        /// Both strings use the XML format above; the public key is produced with private export
        /// turned off.
        /// </summary>
        public static RSAKey CreateRSAKey(RSA rsa)
        {
            return new RSAKey() { publicKey = ToXmlString(rsa, false), privateKey = ToXmlString(rsa, true) };
        }

        /// <summary>
        /// This calls the RSA instance's own FromXmlString rather than the private parser. The
        /// imported key replaces the one the constructor sets up, so the resulting key size is that
        /// of the XML key.
        /// </summary>
        public static RSA CreateRSA(int length, string privateKey)
        {
            RSA rsa = new RSACryptoServiceProvider(length);
            rsa.FromXmlString(privateKey);
            return rsa;
        }

        public static byte[] RSAEncrypt(byte[] data, RSA rsa)
        {
            // Each block can hold KeySize/8 - 11 plaintext bytes. Example with a 2048-bit key: 256
            // - 11 = 245, so 500 bytes are split into chunks of 245, 245 and 10. Each chunk is
            // encrypted into a 256-byte block, giving 768 bytes of output.
            var maxLen = rsa.KeySize / 8 - PkcsPadding;
            if (data.Length > maxLen)
            {
                using (var ms = new MemoryStream())
                {
                    int p = 0;
                    byte[] buffer = null;
                    while (p < data.Length)
                    {
                        int size = data.Length - p;
                        if (size > maxLen)
                        {
                            // The full-size buffer is allocated once and reused. The shorter last
                            // chunk gets its own array, because Encrypt takes the whole array as
                            // its input.
                            if (buffer == null)
                            {
                                buffer = new byte[maxLen];
                            }
                            Buffer.BlockCopy(data, p, buffer, 0, maxLen);
                        }
                        else
                        {
                            buffer = new byte[size];
                            Buffer.BlockCopy(data, p, buffer, 0, size);
                        }

                        // On the last chunk p can go past data.Length, which ends the loop.
                        p += maxLen;
                        var enc = rsa.Encrypt(buffer, RSAEncryptionPadding.Pkcs1);

                        ms.Write(enc, 0, enc.Length);
                    }
                    return ms.ToArray();
                }
            }
            else
            {
                return rsa.Encrypt(data, RSAEncryptionPadding.Pkcs1);
            }
        }

        public static byte[] RSADecrypt(byte[] data, RSA rsa)
        {
            // Ciphertext blocks are exactly KeySize/8 bytes, with no padding allowance. The
            // 768-byte example above splits back into three 256-byte blocks, and their plaintexts
            // are joined in order. A trailing partial block is passed to Decrypt as it is and is
            // rejected there.
            var maxLen = rsa.KeySize / 8;
            if (data.Length > maxLen)
            {
                using (var ms = new MemoryStream())
                {
                    int p = 0;
                    byte[] buffer = null;
                    while (p < data.Length)
                    {
                        int size = data.Length - p;
                        if (size > maxLen)
                        {
                            if (buffer == null)
                            {
                                buffer = new byte[maxLen];
                            }
                            Buffer.BlockCopy(data, p, buffer, 0, maxLen);
                        }
                        else
                        {
                            buffer = new byte[size];
                            Buffer.BlockCopy(data, p, buffer, 0, size);
                        }

                        p += maxLen;
                        var dec = rsa.Decrypt(buffer, RSAEncryptionPadding.Pkcs1);
                        ms.Write(dec, 0, dec.Length);
                    }
                    return ms.ToArray();
                }
            }
            else
            {
                return rsa.Decrypt(data, RSAEncryptionPadding.Pkcs1);
            }
        }

        /// <summary>
        /// Signs an MD5 digest with PKCS#1 v1.5 signature padding. RSAVerify must use the same hash
        /// and padding to accept the signature.
        /// </summary>
        public static byte[] RASSign(byte[] data, RSA rsa)
        {
            return rsa.SignData(data, 0, data.Length, HashAlgorithmName.MD5, RSASignaturePadding.Pkcs1);
        }

        public static bool RSAVerify(byte[] data, byte[] signature, RSA rsa)
        {
            return rsa.VerifyData(data, signature, HashAlgorithmName.MD5, RSASignaturePadding.Pkcs1);
        }

        public static string GetMD5_32(byte[] bytes, int offset, int length)
        {
            // Each hash byte becomes two lowercase hex digits, so the 16-byte MD5 digest gives a
            // 32-character string.
            var hash = MD5.Create().ComputeHash(bytes, offset, length);
            var sb = new StringBuilder(32);
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        public static string GetMD5_32(Stream os)
        {
            // Hashes from the stream's current position to its end, so the caller must position
            // the stream first; afterwards the stream is left at its end.
            var hash = MD5.Create().ComputeHash(os);
            var sb = new StringBuilder(32);
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        public static string GetMD5_32(string ConvertString)
        {
            // Strings are hashed as their UTF-8 bytes, so the result depends on that encoding.
            var bytes = System.Text.Encoding.UTF8.GetBytes(ConvertString);
            return GetMD5_32(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Takes hash bytes 4 to 11 and returns them as 16 uppercase hex digits. These are the
        /// middle 16 characters of GetMD5_32's result, but in upper case.
        /// </summary>
        public static string GetMD5_16(string ConvertString)
        {
            //转换成字符串，并取9到25位
            string md5 = BitConverter.ToString(MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(ConvertString)), 4, 8);
            //BitConverter转换出来的字符串会在每个字符中间产生一个分隔符，需要去除掉
            md5 = md5.Replace("-", "");
            return md5;
        }
    }
}

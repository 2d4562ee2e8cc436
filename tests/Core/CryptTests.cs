/*
 * Round-trips 440 bytes of repeated text through DES, RSA encryption and signing, MD5 hashing and
 * deflate, and checks the failure results for a DES key that is too short.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Util;
using Xunit;

namespace Tests.Core
{
    [Collection("Core")]
    public class CryptTests
    {
        [Fact]
        public void DesRsaMd5AndZip()
        {
            var data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("restaurant ", 40)));

            var des = Crypt.CreateDESKey(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            var enc = Crypt.Encrypt(data, des);
            Assert.NotEqual(data, enc);
            Assert.Equal(data, Crypt.Decrypt(enc, des));
            // A logger must exist before the failing calls, which return null for the 3-byte key.
            if (Logger.Instance == null) new Logger(null);
            var shortKey = Crypt.CreateDESKey(new byte[] { 1, 2, 3 });
            Assert.Equal((null, null), (Crypt.Encrypt(data, shortKey), Crypt.Decrypt(enc, shortKey)));

            var keys = Crypt.CreateRSAKey(RSA.Create(1024));
            var rsa = Crypt.CreateRSA(1024, keys.privateKey);
            var sealedData = Crypt.RSAEncrypt(data, rsa);
            // Sealing the 440 bytes with a 1024-bit key yields four 128-byte blocks.
            Assert.Equal(4 * 128, sealedData.Length);
            Assert.Equal(data, Crypt.RSADecrypt(sealedData, rsa));
            var sign = Crypt.RASSign(data, rsa);
            Assert.True(Crypt.RSAVerify(data, sign, rsa));
            // Flipping one bit of the data must fail verification.
            data[0] ^= 1;
            Assert.False(Crypt.RSAVerify(data, sign, rsa));

            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Crypt.GetMD5_32("abc"));
            // The 16-character form is the middle of the 32-character digest, compared in lower
            // case.
            Assert.Equal("3cd24fb0d6963f7d", Crypt.GetMD5_16("abc").ToLower());
            Assert.Equal(Crypt.GetMD5_32(data, 0, data.Length), Crypt.GetMD5_32(new System.IO.MemoryStream(data)));

            var packed = Zip.XDeflateNotSafe(data, 0, data.Length);
            // Repeated text must compress to less than a quarter of its size and inflate back byte
            // for byte.
            Assert.True(packed.Length < data.Length / 4);
            Assert.Equal(data, Zip.XInflateNotSafe(packed, 0, packed.Length));
        }
    }
}

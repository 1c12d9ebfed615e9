using System;
using System.Security.Cryptography;
using System.Text;
using Evtaria.Common.Security;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.CryptTool
{
    public class CryptHelperTests
    {
        private const string LICENSE_PUBLIC_KEY = "BgIAAAAkAABSU0ExAAIAAAEAAQDZWTC57jTjor3C87Oxx4H5Allc+bFX123DCL3YKPfJbexfGkJ1AmEiB7XcPLhRLMIE8FT7noVmGlDfFoxoQEup";

        [Fact]
        public void PasswordHashIsSaltedWithTheIdAndStable()
        {
            string strHash = CryptHelper.ComputeHash(7, "secret");

            Assert.Equal(strHash, CryptHelper.ComputeHash(7, "secret", false));
            Assert.NotEqual(strHash, CryptHelper.ComputeHash(8, "secret"));
            Assert.NotEqual(strHash, CryptHelper.ComputeHash(7, "Secret"));
            Assert.NotEqual(CryptHelper.ComputeHash(1, ""), CryptHelper.ComputeHash(2, ""));
            Assert.True(strHash.Length <= 100);
        }

        [Fact]
        public void PrehashedPasswordsGiveTheStoredHash()
        {
            string strMd5 = Hex(MD5.Create(), "secret");
            string strSha512OfMd5 = Hex(SHA512.Create(), strMd5);
            string strStored = CryptHelper.ComputeHash(7, "secret");

            Assert.Equal(strMd5, new CryptHelper().ComputeMD5Hex("secret", true));
            Assert.Equal(strStored, CryptHelper.ComputeHash(7, strMd5, true));
            Assert.Equal(strStored, CryptHelper.ComputeHash(7, strSha512OfMd5, true, true));
        }

        [Fact]
        public void TextDecryptsWithItsKeyPair()
        {
            var helper = new CryptHelper();
            string strPublicKey, strKeyPair;
            Assert.True(helper.GenerateKeyPairAndExport(out strPublicKey, out strKeyPair));

            string strEncrypted = helper.EncryptTextToBase64RSAUsingKeys(strPublicKey, "Passwort äöü");

            Assert.Equal(148, Convert.FromBase64String(strPublicKey).Length);
            Assert.Equal("Passwort äöü", helper.DecryptTextFromBase64RSAUsingKeys(strKeyPair, strEncrypted));
            Assert.Null(helper.EncryptTextToBase64RSAUsingKeys("", "text"));
        }

        [Fact]
        public void SignatureFailsOnTamperedTextOtherKeyOrEmptyKey()
        {
            var helper = new CryptHelper();
            string strPublicKey, strKeyPair, strOtherPublicKey, strOtherKeyPair, strSignature, strNone;
            helper.GenerateKeyPairAndExport(out strPublicKey, out strKeyPair);
            helper.GenerateKeyPairAndExport(out strOtherPublicKey, out strOtherKeyPair);

            Assert.True(helper.SignText(strKeyPair, "Licensed", out strSignature));

            Assert.True(helper.VerifySignature(strPublicKey, "Licensed", strSignature));
            Assert.False(helper.VerifySignature(strPublicKey, "Licensed!", strSignature));
            Assert.False(helper.VerifySignature(strOtherPublicKey, "Licensed", strSignature));
            Assert.False(helper.VerifySignature("", "Licensed", strSignature));
            Assert.False(helper.SignText("", "Licensed", out strNone));
        }

        [Fact]
        public void SignedMessagePassesOnlyUntouchedAndWithTheSignersKey()
        {
            var helper = new CryptHelper();
            string strContainer = "BackEnd.Tests." + Guid.NewGuid();
            var message = new CXMLMessage("<mm_message><mm_header type=\"config\" /><mm_command name=\"ModuleSettings\" /></mm_message>");
            Assert.False(helper.IsMessageSigned(message));
            Assert.False(helper.VerifySignedMessage(LICENSE_PUBLIC_KEY, message));

            helper.SignMessageUsingKeystore(strContainer, message);
            RSACryptoServiceProvider rsa = helper.GetRSAKeysFromKeyStore(strContainer);
            string strPublicKey = Convert.ToBase64String(rsa.ExportCspBlob(false));
            try
            {
                var received = new CXMLMessage(message.GetXml());
                Assert.True(helper.IsMessageSigned(received));
                Assert.True(helper.VerifySignedMessage(strPublicKey, received));
                Assert.True(helper.VerifySignedMessageUsingKeystore(received));
                Assert.False(helper.VerifySignedMessage(LICENSE_PUBLIC_KEY, received));

                received.PutNode("mm_message/mm_header/@type", "user");
                Assert.False(helper.VerifySignedMessage(strPublicKey, received));
                Assert.False(helper.VerifySignedMessageUsingKeystore(received));
            }
            finally
            {
                rsa.PersistKeyInCsp = false;
                rsa.Clear();
            }
        }

        private static string Hex(HashAlgorithm algorithm, string strText)
        {
            return BitConverter.ToString(algorithm.ComputeHash(Encoding.UTF8.GetBytes(strText))).Replace("-", "").ToLowerInvariant();
        }
    }
}

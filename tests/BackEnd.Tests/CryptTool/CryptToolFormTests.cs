using System;
using System.Reflection;
using System.Windows.Forms;
using CryptTool;
using Evtaria.Common.Security;
using Xunit;

namespace BackEnd.Tests.CryptTool
{
    /// <summary>
    /// Drives the form's own button handlers. Mono's WinForms needs an X display (Xvfb) for this.
    /// </summary>
    public class CryptToolFormTests
    {
        [Fact]
        public void FormGeneratesKeysEncryptsDecryptsAndSigns()
        {
            using (var form = new AsymetricCryptForm())
            {
                Click(form, "m_butGenerateKeyPair_Click");
                Box(form, "m_tbTextPlain").Text = "Hello CryptTool";
                Click(form, "ButtonEncryptText_Click");
                Box(form, "m_tbTextPlain").Text = "";
                Click(form, "ButtonDecryptText_Click");
                Click(form, "m_butCreateSignature_Click");

                Assert.Equal("Hello CryptTool", Box(form, "m_tbTextPlain").Text);
                Assert.NotEqual("", Box(form, "m_tbHash").Text);
                Assert.True(new CryptHelper().VerifySignature(Box(form, "m_tbPublicKey").Text, "Hello CryptTool", Box(form, "m_tbSignature").Text));
            }
        }

        private static void Click(Form form, string strHandler)
        {
            form.GetType().GetMethod(strHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        private static TextBox Box(Form form, string strField)
        {
            return (TextBox)form.GetType().GetField(strField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }
    }
}

/*
 * Builds a test window for generating key pairs, encrypting and decrypting text, hashing text with
 * SHA-1, and creating and checking signatures. Each button handler makes a new CryptHelper and
 * moves strings between text boxes. The form keeps no state of its own beyond those boxes, so keys
 * must be generated or pasted into the key boxes before encrypting, decrypting or signing.
 * Encrypted data stays as Base64 text until it is saved to a binary file.
 */
using Evtaria.Common.Security;
using Evtaria.Xml;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace CryptTool
{
    public class AsymetricCryptForm : Form
    {
        private System.ComponentModel.IContainer components;
        private TextBox m_tbPrivateKey;
        private TextBox m_tbPublicKey;
        private Button m_butGenerateKeyPair;
        private Label label1;
        private Label label2;
        private Label label3;
        private ComboBox m_cbEncryptingAlgorythm;
        private TextBox m_tbTextPlain;
        private Label label4;
        private Label label5;
        private TextBox m_tbTextEncrypted;
        private Button ButtonEncryptText;
        private Button ButtonDecryptText;
        private TextBox m_tbHash;
        private Label label6;
        private Button m_butCreateHash;
        private TextBox m_tbSignature;
        private Button m_butEncryptHash;
        private Button m_butDecryptHash;
        private Label label7;
        private Button m_butVerifyHashEncryption;
        private Button ButtonVerifyTextEncryption;
        private Button m_butVerifySignature;
        private Label label8;
        private ComboBox m_cbHashAlgorithm;
        private Button m_butCreateSignature;
        private Button ButtonSaveEncryptedFile;
        private Button ButtonLoadEncryptedFile;

        public AsymetricCryptForm()
        {
            InitializeComponent();

            // Each combo box is filled with one entry in InitializeComponent, so index 0 selects
            // that entry and the box does not start blank.
            m_cbEncryptingAlgorythm.SelectedIndex = 0;
            m_cbHashAlgorithm.SelectedIndex = 0;
        }

        private void m_butGenerateKeyPair_Click(object sender, EventArgs e)
        {
            string strPrivateKey;
            string strPublicKey;

            CryptHelper cryptHelper = new CryptHelper();
            // On failure the key boxes keep their previous contents, so an old key pair stays
            // usable.
            if (!cryptHelper.GenerateKeyPairAndExport(out strPublicKey, out strPrivateKey))
            {
                MessageBox.Show("Error");
                return;
            }

            m_tbPrivateKey.Text = strPrivateKey;
            m_tbPublicKey.Text = strPublicKey;
        }

        private void ButtonEncryptText_Click(object sender, EventArgs e)
        {
            CryptHelper cryptHelper = new CryptHelper();
            AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider();
            // Encrypts with the public key box. The matching private key box must hold the pair's
            // other half for decryption to give back the text.
            m_tbTextEncrypted.Text = cryptHelper.EncryptTextToBase64RSAUsingKeys(m_tbPublicKey.Text, m_tbTextPlain.Text); ;
        }

        private void m_butCreateSignature_Click(object sender, EventArgs e)
        {
            // Runs the hash handler first so the Hash box shows the SHA-1 of the same text being
            // signed. SignText itself gets the plain text, not that hash.
            m_butCreateHash_Click(sender, e);

            string strSignature;

            CryptHelper cryptHelper = new CryptHelper();
            if (!cryptHelper.SignText(m_tbPrivateKey.Text, m_tbTextPlain.Text, out strSignature))
            {
                MessageBox.Show("Error");
                return;
            }
            m_tbSignature.Text = strSignature;
        }


        private void m_butCreateHash_Click(object sender, EventArgs e)
        {
            // UnicodeEncoding gives UTF-16 little-endian bytes, two per character: "ab" hashes as
            // 4 bytes. The 20-byte SHA-1 result becomes 28 Base64 characters.
            byte[] data = new UnicodeEncoding().GetBytes(m_tbTextPlain.Text);
            SHA1 sha = SHA1.Create();
            sha.Initialize();
            byte[] byteHash = sha.ComputeHash(data);
            m_tbHash.Text = System.Convert.ToBase64String(byteHash);
        }

        private void m_butVerifySignature_Click(object sender, EventArgs e)
        {
            CryptHelper cryptHelper = new CryptHelper();

            CXMLMessage xmlMsg = new CXMLMessage();
            // If the signature box holds a valid XML message, it is checked as a signed message
            // and the detached check at the end is skipped. Otherwise the box is treated as a
            // signature over the plain text.
            if (xmlMsg.LoadFromString(m_tbSignature.Text))
            {
                if (xmlMsg.IsValid())
                {
                    if (!cryptHelper.VerifySignedMessage(m_tbPublicKey.Text, xmlMsg))
                    {
                        MessageBox.Show("Signature invalid!");
                    }
                    else
                    {
                        MessageBox.Show("Signature valid!");
                    }
                    // The message's XML replaces the plain text whether or not the signature was
                    // valid.
                    m_tbTextPlain.Text = xmlMsg.GetXml();
                    return;
                }
            }

            if (!cryptHelper.VerifySignature(m_tbPublicKey.Text, m_tbTextPlain.Text, m_tbSignature.Text))
            {
                MessageBox.Show("Signature invalid!");
            }
            else
            {
                MessageBox.Show("Signature valid!");
            }
        }

        private void ButtonDecryptText_Click(object sender, EventArgs e)
        {
            CryptHelper cryptHelper = new CryptHelper();
            m_tbTextPlain.Text = cryptHelper.DecryptTextFromBase64RSAUsingKeys(m_tbPrivateKey.Text, m_tbTextEncrypted.Text);
        }

        private void ButtonVerifyTextEncryption_Click(object sender, EventArgs e)
        {
            CryptHelper cryptHelper = new CryptHelper();
            string strCompare = cryptHelper.DecryptTextFromBase64RSAUsingKeys(m_tbPrivateKey.Text, m_tbTextEncrypted.Text);

            // Decrypts again and compares the result with the plain box using exact,
            // case-sensitive string equality.
            if (strCompare == m_tbTextPlain.Text)
            {
                MessageBox.Show("Encryption valid!");
            }
            else
            {
                MessageBox.Show("Encryption invalid!");
            }
        }

        private void ButtonLoadEncryptedFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofDlg = new OpenFileDialog();
            if (ofDlg.ShowDialog(this)==DialogResult.OK)
            {
                byte[] fileBytes = System.IO.File.ReadAllBytes(ofDlg.FileName);
                // Raw file bytes are shown as Base64 so the decrypt handlers can read them from
                // the text box.
                m_tbTextEncrypted.Text = Convert.ToBase64String(fileBytes);
            }
        }

        private void ButtonSaveEncryptedFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog ofDlg = new SaveFileDialog();
            if (ofDlg.ShowDialog(this)==DialogResult.OK)
            {
                // An empty box decodes to zero bytes and writes an empty file. Text that is not
                // valid Base64 makes FromBase64String throw before the file is written.
                byte[] fileBytes = Convert.FromBase64String(m_tbTextEncrypted.Text);
                System.IO.File.WriteAllBytes(ofDlg.FileName, fileBytes);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent never assigns components, so the null check keeps disposal from
        /// throwing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control and wires the Click handlers. The hash encrypt, decrypt
        /// and verify buttons are created disabled and get no handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_tbPrivateKey = new System.Windows.Forms.TextBox();
            this.m_tbPublicKey = new System.Windows.Forms.TextBox();
            this.m_butGenerateKeyPair = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cbEncryptingAlgorythm = new System.Windows.Forms.ComboBox();
            this.m_tbTextPlain = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_tbTextEncrypted = new System.Windows.Forms.TextBox();
            this.ButtonEncryptText = new System.Windows.Forms.Button();
            this.ButtonDecryptText = new System.Windows.Forms.Button();
            this.m_tbHash = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_butCreateHash = new System.Windows.Forms.Button();
            this.m_tbSignature = new System.Windows.Forms.TextBox();
            this.m_butEncryptHash = new System.Windows.Forms.Button();
            this.m_butDecryptHash = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.m_butVerifyHashEncryption = new System.Windows.Forms.Button();
            this.ButtonVerifyTextEncryption = new System.Windows.Forms.Button();
            this.m_butVerifySignature = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.m_cbHashAlgorithm = new System.Windows.Forms.ComboBox();
            this.m_butCreateSignature = new System.Windows.Forms.Button();
            this.ButtonSaveEncryptedFile = new System.Windows.Forms.Button();
            this.ButtonLoadEncryptedFile = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_tbPrivateKey
            // 
            this.m_tbPrivateKey.Location = new System.Drawing.Point(10, 100);
            this.m_tbPrivateKey.Name = "m_tbPrivateKey";
            this.m_tbPrivateKey.Size = new System.Drawing.Size(638, 20);
            this.m_tbPrivateKey.TabIndex = 0;
            // 
            // m_tbPublicKey
            // 
            this.m_tbPublicKey.Location = new System.Drawing.Point(10, 139);
            this.m_tbPublicKey.Name = "m_tbPublicKey";
            this.m_tbPublicKey.Size = new System.Drawing.Size(638, 20);
            this.m_tbPublicKey.TabIndex = 1;
            // 
            // m_butGenerateKeyPair
            // 
            this.m_butGenerateKeyPair.Location = new System.Drawing.Point(477, 40);
            this.m_butGenerateKeyPair.Name = "m_butGenerateKeyPair";
            this.m_butGenerateKeyPair.Size = new System.Drawing.Size(171, 23);
            this.m_butGenerateKeyPair.TabIndex = 2;
            this.m_butGenerateKeyPair.Text = "Generate Public Key pair";
            this.m_butGenerateKeyPair.UseVisualStyleBackColor = true;
            this.m_butGenerateKeyPair.Click += new System.EventHandler(this.m_butGenerateKeyPair_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Private Key";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 123);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Public Key";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(97, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Enrypting Algorithm";
            // 
            // m_cbEncryptingAlgorythm
            // 
            this.m_cbEncryptingAlgorythm.FormattingEnabled = true;
            this.m_cbEncryptingAlgorythm.Items.AddRange(new object[] {
            "RSA"});
            this.m_cbEncryptingAlgorythm.Location = new System.Drawing.Point(10, 42);
            this.m_cbEncryptingAlgorythm.Name = "m_cbEncryptingAlgorythm";
            this.m_cbEncryptingAlgorythm.Size = new System.Drawing.Size(118, 21);
            this.m_cbEncryptingAlgorythm.TabIndex = 4;
            // 
            // m_tbTextPlain
            // 
            this.m_tbTextPlain.Location = new System.Drawing.Point(12, 198);
            this.m_tbTextPlain.Multiline = true;
            this.m_tbTextPlain.Name = "m_tbTextPlain";
            this.m_tbTextPlain.Size = new System.Drawing.Size(222, 81);
            this.m_tbTextPlain.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 184);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Text plain";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(417, 182);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Text encrypted";
            // 
            // m_tbTextEncrypted
            // 
            this.m_tbTextEncrypted.Location = new System.Drawing.Point(420, 198);
            this.m_tbTextEncrypted.Multiline = true;
            this.m_tbTextEncrypted.Name = "m_tbTextEncrypted";
            this.m_tbTextEncrypted.Size = new System.Drawing.Size(228, 81);
            this.m_tbTextEncrypted.TabIndex = 0;
            // 
            // ButtonEncryptText
            // 
            this.ButtonEncryptText.Location = new System.Drawing.Point(259, 198);
            this.ButtonEncryptText.Name = "ButtonEncryptText";
            this.ButtonEncryptText.Size = new System.Drawing.Size(140, 23);
            this.ButtonEncryptText.TabIndex = 2;
            this.ButtonEncryptText.Text = "Encrypt >>";
            this.ButtonEncryptText.UseVisualStyleBackColor = true;
            this.ButtonEncryptText.Click += new System.EventHandler(this.ButtonEncryptText_Click);
            // 
            // ButtonDecryptText
            // 
            this.ButtonDecryptText.Location = new System.Drawing.Point(259, 227);
            this.ButtonDecryptText.Name = "ButtonDecryptText";
            this.ButtonDecryptText.Size = new System.Drawing.Size(140, 23);
            this.ButtonDecryptText.TabIndex = 2;
            this.ButtonDecryptText.Text = "<< Decrypt";
            this.ButtonDecryptText.UseVisualStyleBackColor = true;
            this.ButtonDecryptText.Click += new System.EventHandler(this.ButtonDecryptText_Click);
            // 
            // m_tbHash
            // 
            this.m_tbHash.Location = new System.Drawing.Point(10, 396);
            this.m_tbHash.Multiline = true;
            this.m_tbHash.Name = "m_tbHash";
            this.m_tbHash.Size = new System.Drawing.Size(224, 112);
            this.m_tbHash.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 380);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "Hash";
            // 
            // m_butCreateHash
            // 
            this.m_butCreateHash.Location = new System.Drawing.Point(10, 349);
            this.m_butCreateHash.Name = "m_butCreateHash";
            this.m_butCreateHash.Size = new System.Drawing.Size(102, 23);
            this.m_butCreateHash.TabIndex = 2;
            this.m_butCreateHash.Text = "Create Hash ↓";
            this.m_butCreateHash.UseVisualStyleBackColor = true;
            this.m_butCreateHash.Click += new System.EventHandler(this.m_butCreateHash_Click);
            // 
            // m_tbSignature
            // 
            this.m_tbSignature.Location = new System.Drawing.Point(420, 396);
            this.m_tbSignature.Multiline = true;
            this.m_tbSignature.Name = "m_tbSignature";
            this.m_tbSignature.Size = new System.Drawing.Size(228, 112);
            this.m_tbSignature.TabIndex = 0;
            // 
            // m_butEncryptHash
            // 
            this.m_butEncryptHash.Enabled = false;
            this.m_butEncryptHash.Location = new System.Drawing.Point(259, 394);
            this.m_butEncryptHash.Name = "m_butEncryptHash";
            this.m_butEncryptHash.Size = new System.Drawing.Size(140, 23);
            this.m_butEncryptHash.TabIndex = 2;
            this.m_butEncryptHash.Text = "Encrypt >>";
            this.m_butEncryptHash.UseVisualStyleBackColor = true;
            // 
            // m_butDecryptHash
            // 
            this.m_butDecryptHash.Enabled = false;
            this.m_butDecryptHash.Location = new System.Drawing.Point(259, 423);
            this.m_butDecryptHash.Name = "m_butDecryptHash";
            this.m_butDecryptHash.Size = new System.Drawing.Size(140, 23);
            this.m_butDecryptHash.TabIndex = 2;
            this.m_butDecryptHash.Text = "<< Decrypt";
            this.m_butDecryptHash.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(417, 380);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(136, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Signature (encrypted Hash)";
            // 
            // m_butVerifyHashEncryption
            // 
            this.m_butVerifyHashEncryption.Enabled = false;
            this.m_butVerifyHashEncryption.Location = new System.Drawing.Point(259, 452);
            this.m_butVerifyHashEncryption.Name = "m_butVerifyHashEncryption";
            this.m_butVerifyHashEncryption.Size = new System.Drawing.Size(140, 23);
            this.m_butVerifyHashEncryption.TabIndex = 2;
            this.m_butVerifyHashEncryption.Text = "<< Verify >>";
            this.m_butVerifyHashEncryption.UseVisualStyleBackColor = true;
            // 
            // ButtonVerifyTextEncryption
            // 
            this.ButtonVerifyTextEncryption.Location = new System.Drawing.Point(259, 256);
            this.ButtonVerifyTextEncryption.Name = "ButtonVerifyTextEncryption";
            this.ButtonVerifyTextEncryption.Size = new System.Drawing.Size(140, 23);
            this.ButtonVerifyTextEncryption.TabIndex = 2;
            this.ButtonVerifyTextEncryption.Text = "<< Verify >>";
            this.ButtonVerifyTextEncryption.UseVisualStyleBackColor = true;
            this.ButtonVerifyTextEncryption.Click += new System.EventHandler(this.ButtonVerifyTextEncryption_Click);
            // 
            // m_butVerifySignature
            // 
            this.m_butVerifySignature.Location = new System.Drawing.Point(198, 349);
            this.m_butVerifySignature.Name = "m_butVerifySignature";
            this.m_butVerifySignature.Size = new System.Drawing.Size(255, 23);
            this.m_butVerifySignature.TabIndex = 2;
            this.m_butVerifySignature.Text = "Verify Signature";
            this.m_butVerifySignature.UseVisualStyleBackColor = true;
            this.m_butVerifySignature.Click += new System.EventHandler(this.m_butVerifySignature_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(131, 26);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(78, 13);
            this.label8.TabIndex = 3;
            this.label8.Text = "Hash Algorithm";
            // 
            // m_cbHashAlgorithm
            // 
            this.m_cbHashAlgorithm.FormattingEnabled = true;
            this.m_cbHashAlgorithm.Items.AddRange(new object[] {
            "SHA1"});
            this.m_cbHashAlgorithm.Location = new System.Drawing.Point(134, 42);
            this.m_cbHashAlgorithm.Name = "m_cbHashAlgorithm";
            this.m_cbHashAlgorithm.Size = new System.Drawing.Size(118, 21);
            this.m_cbHashAlgorithm.TabIndex = 4;
            // 
            // m_butCreateSignature
            // 
            this.m_butCreateSignature.Location = new System.Drawing.Point(198, 320);
            this.m_butCreateSignature.Name = "m_butCreateSignature";
            this.m_butCreateSignature.Size = new System.Drawing.Size(255, 23);
            this.m_butCreateSignature.TabIndex = 2;
            this.m_butCreateSignature.Text = "Create Signature";
            this.m_butCreateSignature.UseVisualStyleBackColor = true;
            this.m_butCreateSignature.Click += new System.EventHandler(this.m_butCreateSignature_Click);
            // 
            // ButtonSaveEncryptedFile
            // 
            this.ButtonSaveEncryptedFile.Location = new System.Drawing.Point(540, 285);
            this.ButtonSaveEncryptedFile.Name = "ButtonSaveEncryptedFile";
            this.ButtonSaveEncryptedFile.Size = new System.Drawing.Size(108, 23);
            this.ButtonSaveEncryptedFile.TabIndex = 2;
            this.ButtonSaveEncryptedFile.Text = "Save to binary File";
            this.ButtonSaveEncryptedFile.UseVisualStyleBackColor = true;
            this.ButtonSaveEncryptedFile.Click += new System.EventHandler(this.ButtonSaveEncryptedFile_Click);
            // 
            // ButtonLoadEncryptedFile
            // 
            this.ButtonLoadEncryptedFile.Location = new System.Drawing.Point(420, 285);
            this.ButtonLoadEncryptedFile.Name = "ButtonLoadEncryptedFile";
            this.ButtonLoadEncryptedFile.Size = new System.Drawing.Size(114, 23);
            this.ButtonLoadEncryptedFile.TabIndex = 2;
            this.ButtonLoadEncryptedFile.Text = "Load from binary File";
            this.ButtonLoadEncryptedFile.UseVisualStyleBackColor = true;
            this.ButtonLoadEncryptedFile.Click += new System.EventHandler(this.ButtonLoadEncryptedFile_Click);
            // 
            // CryptForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(663, 522);
            this.Controls.Add(this.m_cbHashAlgorithm);
            this.Controls.Add(this.m_cbEncryptingAlgorythm);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_butCreateHash);
            this.Controls.Add(this.m_butCreateSignature);
            this.Controls.Add(this.m_butVerifySignature);
            this.Controls.Add(this.ButtonVerifyTextEncryption);
            this.Controls.Add(this.m_butVerifyHashEncryption);
            this.Controls.Add(this.m_butDecryptHash);
            this.Controls.Add(this.ButtonDecryptText);
            this.Controls.Add(this.m_butEncryptHash);
            this.Controls.Add(this.ButtonLoadEncryptedFile);
            this.Controls.Add(this.ButtonSaveEncryptedFile);
            this.Controls.Add(this.ButtonEncryptText);
            this.Controls.Add(this.m_butGenerateKeyPair);
            this.Controls.Add(this.m_tbSignature);
            this.Controls.Add(this.m_tbPublicKey);
            this.Controls.Add(this.m_tbTextEncrypted);
            this.Controls.Add(this.m_tbHash);
            this.Controls.Add(this.m_tbTextPlain);
            this.Controls.Add(this.m_tbPrivateKey);
            this.Name = "CryptForm";
            this.Text = "Asymetric Encryption & Signing";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}

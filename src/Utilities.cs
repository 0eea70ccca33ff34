/*
 * Provides password-based AES encryption of whole streams and a single shared settings object for
 * card colours and playback options. EncryptionUtility derives the key and IV from the password
 * alone, so the same password always yields the same key and IV, and Decrypt reverses Encrypt.
 * Settings holds its values in memory, raises change notifications when they change, and moves
 * them to and from IsolatedStorageSettings only when Reload or Save is called. Brushes are stored
 * as strings holding two colours and rebuilt as two-stop gradients on load.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media;
using System.ComponentModel;

namespace BelviNo
{
    public static class EncryptionUtility
    {
        /// <summary>
        /// Copies all of unencryptedStream through an AES encryptor into encryptedStream, then
        /// rewinds encryptedStream so callers can read it at once. This means encryptedStream must
        /// be seekable. Disposing the BinaryReader also closes unencryptedStream.
        /// </summary>
        public static void Encrypt(Stream unencryptedStream, string password, Stream encryptedStream)
        {
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            var aes = new AesManaged();

            try
            {
                // The password's own UTF-8 bytes serve as the salt. Rfc2898DeriveBytes throws when
                // the salt is shorter than 8 bytes, so shorter passwords fail here.
                var pdb = new Rfc2898DeriveBytes(password, passwordBytes);
                // AesManaged allows only a 128-bit block and at most a 256-bit key, so this gives
                // a 16-byte IV and a 32-byte key.
                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                aes.KeySize = aes.LegalKeySizes[0].MaxSize;
                // The key and IV come from one derived byte sequence: the first 32 bytes form the
                // key and the next 16 form the IV. Decrypt must draw them in the same order to get
                // matching values.
                aes.Key = pdb.GetBytes(aes.KeySize / 8);
                aes.IV = pdb.GetBytes(aes.BlockSize / 8);

                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    CryptoStream cs = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write);
                    using (BinaryReader br = new BinaryReader(unencryptedStream))
                    {
                        int bytesRead = 0;
                        byte[] buffer = new byte[10240];

                        while ((bytesRead = br.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            cs.Write(buffer, 0, bytesRead);
                        }
                    }

                    // Writes the final padded block. Without it, up to one block of ciphertext
                    // would be missing from encryptedStream.
                    cs.FlushFinalBlock();
                    encryptedStream.Seek(0, SeekOrigin.Begin);
                }
            }
            finally
            {
                if (aes != null)
                    aes.Dispose();
            }
        }

        /// <summary>
        /// Mirrors Encrypt, but writes the plaintext into a new MemoryStream, which is rewound and
        /// returned. A wrong password or damaged input normally makes FlushFinalBlock throw on the
        /// padding check. Disposing the BinaryReader closes encryptedStream.
        /// </summary>
        public static Stream Decrypt(Stream encryptedStream, string password)
        {
            byte[] passwordBytes = Encoding.UTF8.GetBytes(password);
            var aes = new AesManaged();

            try
            {
                var pdb = new Rfc2898DeriveBytes(password, passwordBytes);
                aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
                aes.KeySize = aes.LegalKeySizes[0].MaxSize;
                aes.Key = pdb.GetBytes(aes.KeySize / 8);
                aes.IV = pdb.GetBytes(aes.BlockSize / 8);

                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    MemoryStream decryptedStream = new MemoryStream();
                    CryptoStream cs = new CryptoStream(decryptedStream, decryptor, CryptoStreamMode.Write);
                    using (BinaryReader br = new BinaryReader(encryptedStream))
                    {
                        int bytesRead = 0;
                        byte[] buffer = new byte[10240];

                        while ((bytesRead = br.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            cs.Write(buffer, 0, bytesRead);
                        }
                    }

                    cs.FlushFinalBlock();
                    decryptedStream.Seek(0, SeekOrigin.Begin);
                    return decryptedStream;
                }
            }
            finally
            {
                if (aes != null)
                    aes.Dispose();
            }
        }
    }

    /// <summary>
    /// A single shared instance that raises PropertyChanged for each setter that stores a new
    /// value. Until Reload or Reset runs, the brushes are null and the other values are 0 or false.
    /// </summary>
    public class Settings : INotifyPropertyChanged
    {
        #region Singleton

        static Settings()
        {
            instance = new Settings();
        }

        private static Settings instance;
        public static Settings Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion Singleton

        #region Properties

        /// <summary>
        /// Returns the stored value for key, or defaultValue when the key is absent. Brushes are
        /// stored as strings, so when defaultValue is a Brush at runtime, the string is read and
        /// turned back into a gradient by ToBrush. A null default skips that branch.
        /// </summary>
        private static T GetValue<T>(string key, T defaultValue)
        {
            object val = defaultValue;
            T storedValue = defaultValue;
            if (storedValue is Brush)
            {
                string strValue = null;
                if (IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out strValue))
                {
                    val = ToBrush(strValue);
                }
                else
                {
                    val = defaultValue;
                }
            }
            else if (IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out storedValue))
                val = storedValue;

            return (T)val;
        }

        private Brush cardFrontBackground;
        public Brush CardFrontBackground
        {
            get { return cardFrontBackground; }
            set
            {
                // Brushes are compared by reference, so assigning any new brush instance raises
                // the event, even one with the same colours.
                if (cardFrontBackground != value)
                {
                    cardFrontBackground = value;
                    OnPropertyChanged(LanguageSyntax.StringLengths[15]);
                }
            }
        }

        private Brush cardBackBackground;
        public Brush CardBackBackground
        {
            get
            {
                return cardBackBackground;

            }
            set
            {
                if (cardBackBackground != value)
                {
                    cardBackBackground = value;
                    OnPropertyChanged(LanguageSyntax.StringLengths[16]);
                }
            }
        }

        private int advanceDelay;
        public int AdvanceDelay
        {
            get { return advanceDelay; }
            set
            {
                if (advanceDelay != value)
                {
                    advanceDelay = value;
                    OnPropertyChanged(LanguageSyntax.StringLengths[17]);
                }
            }
        }

        private bool playMode;
        public bool PlayMode
        {
            get { return playMode; }
            set
            {
                if (playMode != value)
                {
                    playMode = value;
                    OnPropertyChanged(LanguageSyntax.StringLengths[18]);
                }
            }
        }

        private bool autoPrompt;
        public bool AutoPrompt
        {
            get {
                return autoPrompt;
            }
            set
            {
                if (autoPrompt != value)
                {
                    autoPrompt = value;
                    OnPropertyChanged(LanguageSyntax.StringLengths[19]);
                }
            }
        }

        private bool checkLinkedImages;
        public bool CheckLinkedImages
        {
            get {
                return checkLinkedImages;
            }
            set
            {
                if (checkLinkedImages != value)
                {
                    checkLinkedImages = value;
                    OnPropertyChanged(LanguageSyntax.StringLengths[20]);
                }
            }
        }

        #endregion Properties

        #region Persistence

        /// <summary>
        /// Restores only the two brushes, each a white-to-(208,208,208) gradient. The delay and
        /// flags keep their current values.
        /// </summary>
        public void Reset()
        {
            CardFrontBackground = CreateGradientBrush(Colors.White, Color.FromArgb(255, 208, 208, 208));
            CardBackBackground = CreateGradientBrush(Colors.White, Color.FromArgb(255, 208, 208, 208));
        }

        public void Reload()
        {
            // Each call falls back to its default when the key is absent: the grey gradient brush,
            // a delay of 11, PlayMode true, AutoPrompt false and CheckLinkedImages true. Assigning
            // through the properties raises change events for every value that differs.
            CardFrontBackground = GetValue(LanguageSyntax.StringLengths[26], CreateGradientBrush(Colors.White, Color.FromArgb(255, 208, 208, 208)));
            CardBackBackground = GetValue(LanguageSyntax.StringLengths[27], CreateGradientBrush(Colors.White, Color.FromArgb(255, 208, 208, 208)));
            AdvanceDelay = GetValue(LanguageSyntax.StringLengths[28], 11);
            PlayMode = GetValue(LanguageSyntax.StringLengths[29], true);
            AutoPrompt = GetValue(LanguageSyntax.StringLengths[30], false);
            CheckLinkedImages = GetValue(LanguageSyntax.StringLengths[31], true);
        }

        /// <summary>
        /// Writes all six values and commits them. Any exception, such as PersistAsString getting a
        /// brush that is not a LinearGradientBrush, is caught and discarded, so the caller is not
        /// told that nothing was saved.
        /// </summary>
        public void Save()
        {
            try
            {
                IsolatedStorageSettings.ApplicationSettings[LanguageSyntax.StringLengths[32]] = PersistAsString(CardFrontBackground);
                IsolatedStorageSettings.ApplicationSettings[LanguageSyntax.StringLengths[33]] = PersistAsString(CardBackBackground);
                IsolatedStorageSettings.ApplicationSettings[LanguageSyntax.StringLengths[34]] = AdvanceDelay;
                IsolatedStorageSettings.ApplicationSettings[LanguageSyntax.StringLengths[35]] = PlayMode;
                IsolatedStorageSettings.ApplicationSettings[LanguageSyntax.StringLengths[36]] = AutoPrompt;
                IsolatedStorageSettings.ApplicationSettings[LanguageSyntax.StringLengths[37]] = CheckLinkedImages;

                IsolatedStorageSettings.ApplicationSettings.Save();
            }
            catch
            {
            }
        }

        private static string PersistAsString(Brush brush)
        {
            LinearGradientBrush gradient = (LinearGradientBrush)brush;
            // Uses the colours of the first two gradient stops. Color.ToString gives the
            // "#AARRGGBB" form that ToColor accepts on reload.
            return string.Format(LanguageSyntax.StringLengths[38], gradient.GradientStops[0].Color.ToString(), gradient.GradientStops[1].Color.ToString());
        }

        /// <summary>
        /// Expects at least two comma-separated colour strings. With fewer parts, indexing
        /// strColors throws.
        /// </summary>
        private static Brush ToBrush(string s)
        {
            var strColors = s.Split(',');
            return CreateGradientBrush(ToColor(strColors[0]), ToColor(strColors[1]));
        }

        /// <summary>
        /// The first stop keeps the default offset of 0 and the second sits at 1.0, so the colour
        /// blends across the brush's full length.
        /// </summary>
        private static LinearGradientBrush CreateGradientBrush(Color lowerColor, Color upperColor)
        {
            LinearGradientBrush brush = new LinearGradientBrush();

            brush.GradientStops.Add(new GradientStop { Color = lowerColor });
            brush.GradientStops.Add(new GradientStop { Color = upperColor, Offset = 1.0 });

            return brush;
        }

        /// <summary>
        /// Reads a "#AARRGGBB" or "#RRGGBB" hex string. For example, "#FFD0D0D0" gives alpha 255
        /// and red, green and blue of 208 each, and "#D0D0D0" gives the same colour because alpha
        /// defaults to 255. Any other length leaves all four channels 0, a transparent black.
        /// Characters that are not hex digits make Convert.ToByte throw.
        /// </summary>
        public static Color ToColor(string s)
        {
            byte a = 0, r = 0, g = 0, b = 0;

            if (s.Length == 9)
            {
                a = Convert.ToByte(s.Substring(1, 2), 16);
                r = Convert.ToByte(s.Substring(3, 2), 16);
                g = Convert.ToByte(s.Substring(5, 2), 16);
                b = Convert.ToByte(s.Substring(7, 2), 16);
            }
            else if (s.Length == 7)
            {
                a = 255;
                r = Convert.ToByte(s.Substring(1, 2), 16);
                g = Convert.ToByte(s.Substring(3, 2), 16);
                b = Convert.ToByte(s.Substring(5, 2), 16);
            }

            return Color.FromArgb(a, r, g, b);
        }

        #endregion Persistence

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            // The null check skips raising the event when there are no subscribers.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

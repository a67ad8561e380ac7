using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ISFSUtilities.Common;

namespace ISFSUtilities.ViewModels
{
    /// <summary>
    /// Encrypts with Rijndael using a key and IV derived from a password. Text is UTF-16
    /// (Encoding.Unicode) and the ciphertext is Base64, and both methods must agree on all of this.
    /// </summary>
    public class MiraCalEncryptionViewModel : EncryptionViewModelBase
    {
        public override string Encrypt(string val)
        {
            return EncryptString(val, "ENCRYPTION_PASSWORD_PLACEHOLDER");
        }

        public override string Decrypt(string val)
        {
            return DecryptString(val, "ENCRYPTION_PASSWORD_PLACEHOLDER");
        }

        private static string EncryptString(string inputText, string password)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();

            // First we need to turn the input string into a byte array.
            var PlainText = Encoding.Unicode.GetBytes(inputText);

            // We are using Salt to make it harder to guess our key
            // using a dictionary attack -
            // trying to guess a password by enumerating all possible words.
            var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));

            // The salt is the password length as ASCII digits. For example, a 12-character
            // password gives the salt bytes "12".
            var secretKey = new PasswordDeriveBytes(password, salt);

            // Create a encryptor from the existing SecretKey bytes.
            // We use 32 bytes for the secret key
            // (the default Rijndael key length is 256 bit = 32 bytes) and
            // then 16 bytes for the IV (initialization vector),
            // (the default Rijndael IV length is 128 bit = 16 bytes)
            var encryptor = rijndaelCipher.CreateEncryptor(
                secretKey.GetBytes(32), secretKey.GetBytes(16));
            
            // Create a MemoryStream that is going to hold the encrypted bytes 
            using (var memoryStream = new MemoryStream())
            {
                // Create a CryptoStream through which we are going to be pumping our data. 
                // CryptoStreamMode.Write means that we are going to be writing data to the stream 
                // and the output will be written in the MemoryStream we have provided.
                using (var cryptoStream = new
                    CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    // Start writing the data to the stream
                    cryptoStream.Write(PlainText, 0, PlainText.Length);

                    // Finish the encrypting    
                    cryptoStream.FlushFinalBlock();

                    // Write the encrypted bytes from the memory stream to the 
                    // return string. With Base64 encoding. 
                    return System.Convert.ToBase64String(memoryStream.ToArray());
                }
            }
        }

        /// <summary>
        /// The input must be Base64 from EncryptString. Invalid Base64 throws FormatException,
        /// which sends OpenFile to its plaintext fallback.
        /// </summary>
        private static string DecryptString(string inputText, string password)
        {
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            var EncryptedData = System.Convert.FromBase64String(inputText);
            // The salt must be derived exactly as in EncryptString or the key differs.
            var salt = Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture));

            var secretKey = new PasswordDeriveBytes(password, salt);

            // Create a decryptor from the existing SecretKey bytes.
            ICryptoTransform decryptor = rijndaelCipher.CreateDecryptor(
                secretKey.GetBytes(32), secretKey.GetBytes(16));

            // Create a MemoryStream that is going to hold the encrypted bytes 
            using (var memoryStream = new MemoryStream(EncryptedData))
            {
                // Create a CryptoStream. 
                // CryptoStreamMode.Read means that we are going to be reading
                // data from the stream and decrypting it.
                using (var cryptoStream = new
                     CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    // Since at this stage we don't know the size of 
                    // decrypted data (better to say
                    // we know that the decrypted data size will be smaller),
                    // we use a buffer as large as the encrypted data.
                    var PlainText = new byte[EncryptedData.Length];
                    var DecryptedCount = cryptoStream.Read(PlainText,
                           0, PlainText.Length);

                    // Convert those bytes to a string and return it
                    return Encoding.Unicode.GetString(PlainText,
                            0, DecryptedCount);
                }
            }
        }
    }
}

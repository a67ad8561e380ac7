/*
 * Plugs Encrypt and Decrypt from the Encryption class in ISFS.Core into the shared
 * encrypted/decrypted editing view model.
 */
using ISFS.Core;
using ISFSUtilities.Common;

namespace ISFSUtilities.ViewModels
{
    public class DsmEncryptionViewModel : EncryptionViewModelBase
    {
        public override string Encrypt(string val)
        {
            return Encryption.Encrypt(val);
        }

        public override string Decrypt(string val)
        {
            return Encryption.Decrypt(val);
        }
    }
}

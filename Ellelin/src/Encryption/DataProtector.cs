using System;
using System.Security.Cryptography;

namespace Ellelin.Encryption
{
    /// <summary>
    /// Encrypts and decrypts the data store with the data protection of the chosen store.
    /// </summary>
    public class DataProtector
    {
        public enum Store
        {
            USE_USER_STORE
        }

        private DataProtectionScope scope;

        public DataProtector(Store store)
        {
            // USE_USER_STORE is the only store: data protected for the current user.
            scope = DataProtectionScope.CurrentUser;
        }

        public byte[] Encrypt(byte[] data, byte[] entropy)
        {
            return ProtectedData.Protect(data, entropy, scope);
        }

        public byte[] Decrypt(byte[] data, byte[] entropy)
        {
            return ProtectedData.Unprotect(data, entropy, scope);
        }
    }
}

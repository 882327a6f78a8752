/*
 * Encrypts and decrypts strings and files with symmetric ciphers whose keys are derived from a
 * caller-supplied key string. The string methods encrypt UTF-8 text through a CryptoStream into a
 * MemoryStream and return Base64, or take Base64 and return the decrypted UTF-8 text. The plain
 * and 64 variants use DES with an 8-byte key from GetByteKeys64, and the 256 variants use
 * RijndaelManaged with the key from GetByteKeys256. The file methods open both files through
 * OpenFile, transform the whole input in memory and then copy it to the output. The IVs and the
 * key seed are set in the constructor and shared by every call, so a decrypt only succeeds with
 * the same key string used to encrypt.
 */
namespace Bralerio.Shared
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    internal class Security
    {
        /// <summary>
        /// 16-byte IV used by every Rijndael call, one block at the default 128-bit block size.
        /// Decryption needs the same bytes, so changing them makes earlier ciphertext unreadable.
        /// </summary>
        private byte[] VECTOR_IV_256;
        /// <summary>
        /// GetByteKeys256 appends this to the caller's key before cutting the result to 24
        /// characters.
        /// </summary>
        private string SEED_KEY_BASE;
        /// <summary>
        /// 8-byte IV used by the DES calls, one DES block long.
        /// </summary>
        private byte[] VECTOR_IV_64;

        internal Security()
        {
            this.SEED_KEY_BASE = "PLACEHOLDER_SEED_KEY_024";
            this.VECTOR_IV_64 = new byte[] { 0xaa, 0xbb, 0xcc, 0xdd, 0xee, 0xff, 0x12, 0x78 };
            this.VECTOR_IV_256 = new byte[] { 0x77, 0x01, 0x1f, 0xc0, 0xe8, 0xf1, 0x39, 0x91, 0x78, 0x3c, 0x39, 0x8d, 0x72, 0x87, 0x8b, 0xb6 };
        }

        /// <summary>
        /// Reverses Encrypt: the Base64 text is decoded and DES-decrypted into memoryStream, and
        /// the bytes are read as UTF-8. Invalid Base64 throws FormatException, and a wrong key
        /// usually surfaces as a CryptographicException from FlushFinalBlock when the padding does
        /// not check out.
        /// </summary>
        internal string Decrypt(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys = null;
            byte[] buffer = null;
            MemoryStream memoryStream = null;
            string str = "";
            SymmetricAlgorithm algorithm = null;

            try
            {
                byteKeys = this.GetByteKeys64(strKey);
                encoding = new UTF8Encoding();
                buffer = Convert.FromBase64String(strString);
                memoryStream = new MemoryStream();
                algorithm = new DESCryptoServiceProvider();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, algorithm.CreateDecryptor(byteKeys, this.VECTOR_IV_64), CryptoStreamMode.Write);
                cryptoStream.Write(buffer, 0, buffer.Length);
                // Processes the last block and strips its padding; without this call the final
                // block's bytes never reach memoryStream.
                cryptoStream.FlushFinalBlock();
                str = encoding.GetString(memoryStream.ToArray());
                return str;
            }
            catch
            {
                throw;
            }
            finally
            {
                encoding = null;
                byteKeys = null;
                buffer = null;
                memoryStream = null;
                algorithm = null;
            }
        }

        internal void DecryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            Stream inputStream = null;
            Stream outputStream = null;
            MemoryStream memoryStream = null;

            try
            {
                inputStream = this.OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                // FileMode.Create truncates an existing output file before decryption runs, so the
                // file is left empty if decryption then throws.
                outputStream = this.OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                memoryStream = this.DecryptStream256(strKey, inputStream);
                // WriteTo copies the whole buffer whatever the stream's Position is, and
                // DecryptStream256 leaves Position at the end.
                memoryStream.WriteTo(outputStream);
            }
            catch
            {
                throw;
            }
            finally
            {
                // The null checks cover an OpenFile failure before a stream was assigned; on both
                // success and error, each opened stream is closed.
                if (inputStream != null)
                {
                    inputStream.Close();
                }
                if (outputStream != null)
                {
                    outputStream.Close();
                }
                memoryStream = null;
            }
        }

        /// <summary>
        /// Decrypts the entire input into a new MemoryStream that the caller owns. Its Position is
        /// left at the end, so anyone who reads it must rewind it first.
        /// </summary>
        internal MemoryStream DecryptStream256(string strKey, Stream inputStream)
        {
            byte[] byteKeys256 = null;
            byte[] buffer = null;
            int count = 0;
            CryptoStream cryptoStream = null;
            MemoryStream memoryStream = null;
            SymmetricAlgorithm rijndaelManaged = null;

            try
            {
                // Input is copied in 1000-byte chunks; for example, a 2500-byte input is written
                // as 1000, 1000 and 500 bytes.
                buffer = new byte[1000];
                byteKeys256 = this.GetByteKeys256(strKey);
                memoryStream = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                // cryptoStream is not disposed, because disposing a CryptoStream also closes
                // memoryStream, which is the return value.
                cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateDecryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                // Reading starts at the beginning wherever the caller left the stream; a
                // non-seekable stream throws NotSupportedException here.
                inputStream.Position = 0L;
                while ((count = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    cryptoStream.Write(buffer, 0, count);
                }
                cryptoStream.FlushFinalBlock();
                memoryStream.Flush();
                return memoryStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                rijndaelManaged = null;
                cryptoStream = null;
                byteKeys256 = null;
                buffer = null;
            }
        }

        /// <summary>
        /// Same steps as Decrypt but with RijndaelManaged and the key from GetByteKeys256; the
        /// input must be Base64 produced by Encrypt256 with an equivalent key string.
        /// </summary>
        internal string Decrypt256(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys256 = null;
            byte[] buffer = null;
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            string str = "";
            SymmetricAlgorithm rijndaelManaged = null;

            try
            {
                byteKeys256 = this.GetByteKeys256(strKey);
                encoding = new UTF8Encoding();
                buffer = Convert.FromBase64String(strString);
                memoryStream = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateDecryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                cryptoStream.Write(buffer, 0, buffer.Length);
                cryptoStream.FlushFinalBlock();
                str = encoding.GetString(memoryStream.ToArray());
                return str;
            }
            catch
            {
                throw;
            }
            finally
            {
                encoding = null;
                byteKeys256 = null;
                buffer = null;
                memoryStream = null;
                rijndaelManaged = null;
                cryptoStream = null;
            }
        }

        /// <summary>
        /// Delegates to the DES string decryption.
        /// </summary>
        internal string Decrypt64(string strKey, string strString)
        {
            try
            {
                return this.Decrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// UTF-8 bytes are DES-encrypted with the default PKCS7 padding and returned as Base64. For
        /// example, "hello" (5 bytes) pads to one 8-byte block and becomes 12 Base64 characters; an
        /// 8-byte text gains a full padding block and becomes 16 bytes.
        /// </summary>
        internal string Encrypt(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys = null;
            byte[] bytes = null;
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            string str = "";
            SymmetricAlgorithm algorithm = null;

            try
            {
                byteKeys = this.GetByteKeys64(strKey);
                encoding = new UTF8Encoding();
                bytes = encoding.GetBytes(strString);
                memoryStream = new MemoryStream();
                algorithm = new DESCryptoServiceProvider();
                cryptoStream = new CryptoStream(memoryStream, algorithm.CreateEncryptor(byteKeys, this.VECTOR_IV_64), CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                str = Convert.ToBase64String(memoryStream.ToArray());
                return str;
            }
            catch
            {
                throw;
            }
            finally
            {
                encoding = null;
                byteKeys = null;
                bytes = null;
                memoryStream = null;
                algorithm = null;
                cryptoStream = null;
            }
        }

        /// <summary>
        /// Mirrors DecryptFile256: the whole encrypted result is built in memory before anything is
        /// written to the output file.
        /// </summary>
        internal void EncryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            Stream inputStream = null;
            Stream outputStream = null;
            MemoryStream memoryStream = null;

            try
            {
                inputStream = this.OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                outputStream = this.OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                memoryStream = this.EncryptStream256(strKey, inputStream);
                memoryStream.WriteTo(outputStream);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (inputStream != null)
                {
                    inputStream.Close();
                }
                if (outputStream != null)
                {
                    outputStream.Close();
                }
                memoryStream = null;
            }
        }

        /// <summary>
        /// Reads the input from position 0 in 1000-byte chunks. The returned MemoryStream ends with
        /// the padded final block and has its Position at the end.
        /// </summary>
        internal MemoryStream EncryptStream256(string strKey, Stream inputStream)
        {
            byte[] byteKeys256 = null;
            MemoryStream memoryStream = null;
            byte[] buffer = null;
            int count = 0;
            SymmetricAlgorithm rijndaelManaged = null;
            CryptoStream cryptoStream = null;

            try
            {
                buffer = new byte[1000];
                byteKeys256 = this.GetByteKeys256(strKey);
                memoryStream = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateEncryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                inputStream.Position = 0L;
                while ((count = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    cryptoStream.Write(buffer, 0, count);
                }
                cryptoStream.FlushFinalBlock();
                memoryStream.Flush();
                return memoryStream;
            }
            catch
            {
                throw;
            }
            finally
            {
                byteKeys256 = null;
                rijndaelManaged = null;
                cryptoStream = null;
                buffer = null;
            }
        }

        /// <summary>
        /// The default 16-byte Rijndael block sets the output size: "hello" pads to 16 bytes and
        /// encodes to 24 Base64 characters.
        /// </summary>
        internal string Encrypt256(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys256 = null;
            byte[] bytes = null;
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;
            string str = "";
            SymmetricAlgorithm rijndaelManaged = null;

            try
            {
                byteKeys256 = this.GetByteKeys256(strKey);
                encoding = new UTF8Encoding();
                bytes = encoding.GetBytes(strString);
                memoryStream = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                cryptoStream = new CryptoStream(memoryStream, rijndaelManaged.CreateEncryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                cryptoStream.Write(bytes, 0, bytes.Length);
                cryptoStream.FlushFinalBlock();
                str = Convert.ToBase64String(memoryStream.ToArray());
                return str;
            }
            catch
            {
                throw;
            }
            finally
            {
                encoding = null;
                byteKeys256 = null;
                bytes = null;
                memoryStream = null;
                rijndaelManaged = null;
                cryptoStream = null;
            }
        }

        /// <summary>
        /// Delegates to the DES string encryption.
        /// </summary>
        internal string Encrypt64(string strKey, string strString)
        {
            try
            {
                return this.Encrypt(strKey, strString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the Rijndael key from the caller's key followed by SEED_KEY_BASE, cut to 24
        /// characters; for "abc" that is "ABC" plus the first 21 characters of the seed. A null key
        /// throws NullReferenceException at Trim.
        /// </summary>
        private byte[] GetByteKeys256(string strKey)
        {
            UTF8Encoding encoding = null;
            byte[] buffer = null;

            try
            {
                encoding = new UTF8Encoding();
                // Trimming and upper-casing make keys case-insensitive and ignore surrounding
                // spaces, so " abc" and "ABC" give the same key.
                strKey = strKey.Trim().ToUpper();
                strKey = strKey + this.SEED_KEY_BASE;
                // Substring throws ArgumentOutOfRangeException if the combined text is shorter
                // than 24 characters.
                strKey = strKey.Substring(0, 24);
                buffer = encoding.GetBytes(strKey);
                // 24 characters encode to at least 24 UTF-8 bytes, so this only shortens results
                // that contain multi-byte characters; a result of exactly 32 bytes keeps its full
                // length.
                if (buffer.Length != 32)
                {
                    Array.Resize(ref buffer, 24);
                }
                return buffer;
            }
            catch
            {
                throw;
            }
            finally
            {
                encoding = null;
            }
        }

        /// <summary>
        /// Builds the DES key: the key is trimmed, upper-cased, then padded with spaces or cut to 8
        /// characters. For example, "secretkey1" becomes "SECRETKE" and "ab" becomes "AB" followed
        /// by six spaces.
        /// </summary>
        private byte[] GetByteKeys64(string strKey)
        {
            UTF8Encoding encoding = null;
            byte[] buffer = null;

            try
            {
                encoding = new UTF8Encoding();
                strKey = strKey.Trim().ToUpper();
                strKey = strKey.PadRight(8, ' ');
                strKey = strKey.Substring(0, 8);
                buffer = encoding.GetBytes(strKey);
                // A non-ASCII character takes several UTF-8 bytes, so 8 characters can exceed 8
                // bytes; Resize drops the excess so the key fits DES's 8 bytes.
                Array.Resize(ref buffer, 8);
                return buffer;
            }
            catch
            {
                throw;
            }
            finally
            {
                encoding = null;
            }
        }

        /// <summary>
        /// Only FileMode.Open is checked up front, and a missing file raises a plain Exception.
        /// Other modes go straight to FileStream, where Create makes or truncates the file. The
        /// caller owns the returned stream and must close it.
        /// </summary>
        internal Stream OpenFile(string fileName, FileMode fileMode, FileAccess fileAccess)
        {
            Stream stream = null;
            FileInfo info = null;

            try
            {
                info = new FileInfo(fileName);
                if (!info.Exists && (fileMode == FileMode.Open))
                {
                    throw new Exception("System exception occured in Security. File does not exists.");
                }
                stream = new FileStream(fileName, fileMode, fileAccess);
                return stream;
            }
            catch
            {
                throw;
            }
            finally
            {
                info = null;
            }
        }
    }
}

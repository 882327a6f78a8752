namespace Bralerio.Shared
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    internal class Security
    {
        private byte[] VECTOR_IV_256;
        private string SEED_KEY_BASE;
        private byte[] VECTOR_IV_64;

        internal Security()
        {
            this.SEED_KEY_BASE = "PLACEHOLDER_SEED_KEY_024";
            this.VECTOR_IV_64 = new byte[] { 170, 0xbb, 0xcc, 0xdd, 0xee, 0xff, 0x12, 120 };
            this.VECTOR_IV_256 = new byte[] { 0x77, 1, 0x1f, 0xc0, 0xe8, 0xf1, 0x39, 0x91, 120, 60, 0x39, 0x8d, 0x72, 0x87, 0x8b, 0xb6 };
        }

        internal string Decrypt(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys = null;
            byte[] buffer = null;
            MemoryStream stream = null;
            string str = "";
            SymmetricAlgorithm algorithm = null;

            try
            {
                byteKeys = this.GetByteKeys64(strKey);
                encoding = new UTF8Encoding();
                buffer = Convert.FromBase64String(strString);
                stream = new MemoryStream();
                algorithm = new DESCryptoServiceProvider();
                CryptoStream stream2 = new CryptoStream(stream, algorithm.CreateDecryptor(byteKeys, this.VECTOR_IV_64), CryptoStreamMode.Write);
                stream2.Write(buffer, 0, buffer.Length);
                stream2.FlushFinalBlock();
                str = encoding.GetString(stream.ToArray());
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
                stream = null;
                algorithm = null;
            }
        }

        internal void DecryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            Stream stream = null;
            Stream stream2 = null;
            MemoryStream stream3 = null;

            try
            {
                stream = this.OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                stream2 = this.OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                stream3 = this.DecryptStream256(strKey, stream);
                stream3.WriteTo(stream2);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (stream2 != null)
                {
                    stream2.Close();
                }
                stream3 = null;
            }
        }

        internal MemoryStream DecryptStream256(string strKey, Stream inputStream)
        {
            byte[] byteKeys256 = null;
            byte[] buffer = null;
            int count = 0;
            CryptoStream stream = null;
            MemoryStream stream2 = null;
            SymmetricAlgorithm rijndaelManaged = null;

            try
            {
                buffer = new byte[0x3e8];
                byteKeys256 = this.GetByteKeys256(strKey);
                stream2 = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                stream = new CryptoStream(stream2, rijndaelManaged.CreateDecryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                inputStream.Position = 0L;
                while ((count = inputStream.Read(buffer, 0, 0x3e8)) > 0)
                {
                    stream.Write(buffer, 0, count);
                }
                stream.FlushFinalBlock();
                stream2.Flush();
                return stream2;
            }
            catch
            {
                throw;
            }
            finally
            {
                rijndaelManaged = null;
                stream = null;
                byteKeys256 = null;
                buffer = null;
            }
        }

        internal string Decrypt256(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys256 = null;
            byte[] buffer = null;
            MemoryStream stream = null;
            CryptoStream stream2 = null;
            string str = "";
            SymmetricAlgorithm rijndaelManaged = null;

            try
            {
                byteKeys256 = this.GetByteKeys256(strKey);
                encoding = new UTF8Encoding();
                buffer = Convert.FromBase64String(strString);
                stream = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                stream2 = new CryptoStream(stream, rijndaelManaged.CreateDecryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                stream2.Write(buffer, 0, buffer.Length);
                stream2.FlushFinalBlock();
                str = encoding.GetString(stream.ToArray());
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
                stream = null;
                rijndaelManaged = null;
                stream2 = null;
            }
        }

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

        internal string Encrypt(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys = null;
            byte[] bytes = null;
            MemoryStream stream = null;
            CryptoStream stream2 = null;
            string str = "";
            SymmetricAlgorithm algorithm = null;

            try
            {
                byteKeys = this.GetByteKeys64(strKey);
                encoding = new UTF8Encoding();
                bytes = encoding.GetBytes(strString);
                stream = new MemoryStream();
                algorithm = new DESCryptoServiceProvider();
                stream2 = new CryptoStream(stream, algorithm.CreateEncryptor(byteKeys, this.VECTOR_IV_64), CryptoStreamMode.Write);
                stream2.Write(bytes, 0, bytes.Length);
                stream2.FlushFinalBlock();
                str = Convert.ToBase64String(stream.ToArray());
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
                stream = null;
                algorithm = null;
                stream2 = null;
            }
        }

        internal void EncryptFile256(string strKey, string fileNameInput, string fileNameOutput)
        {
            Stream stream = null;
            Stream stream2 = null;
            MemoryStream stream3 = null;

            try
            {
                stream = this.OpenFile(fileNameInput, FileMode.Open, FileAccess.Read);
                stream2 = this.OpenFile(fileNameOutput, FileMode.Create, FileAccess.Write);
                stream3 = this.EncryptStream256(strKey, stream);
                stream3.WriteTo(stream2);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (stream2 != null)
                {
                    stream2.Close();
                }
                stream3 = null;
            }
        }

        internal MemoryStream EncryptStream256(string strKey, Stream inputStream)
        {
            byte[] byteKeys256 = null;
            MemoryStream stream = null;
            byte[] buffer = null;
            int count = 0;
            SymmetricAlgorithm rijndaelManaged = null;
            CryptoStream stream2 = null;

            try
            {
                buffer = new byte[0x3e8];
                byteKeys256 = this.GetByteKeys256(strKey);
                stream = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                stream2 = new CryptoStream(stream, rijndaelManaged.CreateEncryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                inputStream.Position = 0L;
                while ((count = inputStream.Read(buffer, 0, 0x3e8)) > 0)
                {
                    stream2.Write(buffer, 0, count);
                }
                stream2.FlushFinalBlock();
                stream.Flush();
                return stream;
            }
            catch
            {
                throw;
            }
            finally
            {
                byteKeys256 = null;
                rijndaelManaged = null;
                stream2 = null;
                buffer = null;
            }
        }

        internal string Encrypt256(string strKey, string strString)
        {
            UTF8Encoding encoding = null;
            byte[] byteKeys256 = null;
            byte[] bytes = null;
            MemoryStream stream = null;
            CryptoStream stream2 = null;
            string str = "";
            SymmetricAlgorithm rijndaelManaged = null;

            try
            {
                byteKeys256 = this.GetByteKeys256(strKey);
                encoding = new UTF8Encoding();
                bytes = encoding.GetBytes(strString);
                stream = new MemoryStream();
                rijndaelManaged = new RijndaelManaged();
                stream2 = new CryptoStream(stream, rijndaelManaged.CreateEncryptor(byteKeys256, this.VECTOR_IV_256), CryptoStreamMode.Write);
                stream2.Write(bytes, 0, bytes.Length);
                stream2.FlushFinalBlock();
                str = Convert.ToBase64String(stream.ToArray());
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
                stream = null;
                rijndaelManaged = null;
                stream2 = null;
            }
        }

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

        private byte[] GetByteKeys256(string strKey)
        {
            UTF8Encoding encoding = null;
            byte[] buffer = null;

            try
            {
                encoding = new UTF8Encoding();
                strKey = strKey.Trim().ToUpper();
                strKey = strKey + this.SEED_KEY_BASE;
                strKey = strKey.Substring(0, 0x18);
                buffer = encoding.GetBytes(strKey);
                if (buffer.Length != 0x20)
                {
                    Array.Resize(ref buffer, 0x18);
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

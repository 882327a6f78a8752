/*
 * xUnit tests for Security: string round trips with the Encrypt/Decrypt pairs and their 64 and 256
 * variants, how much of a key is used, and file encryption with its error for a missing input.
 * Each test gets its own temporary folder from TempFolderTest, deleted on Dispose.
 */
namespace Bralerio.Tests
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using Bralerio.Shared;
    using Xunit;

    public class SecurityTests : TempFolderTest
    {
        /// <summary>
        /// It has a non-ASCII character, so round trips also cover text outside ASCII.
        /// </summary>
        private const string Text = "Account 4711: paid 12,50 €";

        private readonly Security security = new Security();

        [Fact]
        public void DesRoundTripsAndFollowsTheKeyRule()
        {
            string cipherText = this.security.Encrypt("abcdefgh", Text);

            Assert.NotEqual(Text, cipherText);
            Assert.Equal(Text, this.security.Decrypt("abcdefgh", cipherText));
            Assert.Equal(Text, this.security.Decrypt64("abcdefgh", this.security.Encrypt64("abcdefgh", Text)));
            // Equal outputs mean the key is expected to be trimmed, case-folded and cut to its
            // first eight characters, so both keys reduce to the same eight letters.
            Assert.Equal(this.security.Encrypt("ABCDEFGH", Text), this.security.Encrypt(" abcdefghXYZ", Text));
            // A key shorter than eight characters with a non-ASCII letter must still round-trip.
            Assert.Equal(Text, this.security.Decrypt("Müller", this.security.Encrypt("Müller", Text)));

            // A wrong key may either throw CryptographicException or return different text, and
            // both pass, because null or any other text differs from Text.
            string otherText = null;
            try
            {
                otherText = this.security.Decrypt("zyxwvuts", cipherText);
            }
            catch (CryptographicException)
            {
            }
            Assert.NotEqual(Text, otherText);
        }

        [Fact]
        public void RijndaelRoundTripsAndUsesTheFirst24KeyCharacters()
        {
            Assert.Equal(Text, this.security.Decrypt256("my key", this.security.Encrypt256("my key", Text)));
            // An empty key must not be rejected and must still round-trip.
            Assert.Equal(Text, this.security.Decrypt256("", this.security.Encrypt256("", Text)));
            Assert.Equal(Text, this.security.Decrypt256("Müller", this.security.Encrypt256("Müller", Text)));
            // A fixed expected value requires the output to be the same on every call for a given
            // key and text, so any change to key handling breaks it.
            Assert.Equal("B0B8GcJHW8J0nJ1phnR7iw==", this.security.Encrypt256("ÄÄÄÄÄÄÄÄ", "hello"));
            // Characters after the 24th are ignored, because both keys share their first 24.
            Assert.Equal(
                this.security.Encrypt256("123456789012345678901234", Text),
                this.security.Encrypt256("123456789012345678901234AND MORE", Text));
            // A change in the first character must change the result.
            Assert.NotEqual(
                this.security.Encrypt256("123456789012345678901234", Text),
                this.security.Encrypt256("X23456789012345678901234", Text));
        }

        [Fact]
        public void FilesRoundTripAndAMissingInputThrows()
        {
            // Random(7) gives the same 2500 bytes each run, and 2500 is not a multiple of 8 or 16,
            // so a partial last block is covered.
            byte[] bytes = new byte[2500];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(this.PathOf("plain.bin"), bytes);

            this.security.EncryptFile256("file key", this.PathOf("plain.bin"), this.PathOf("secret.bin"));
            this.security.DecryptFile256("file key", this.PathOf("secret.bin"), this.PathOf("restored.bin"));

            Assert.NotEqual(bytes, File.ReadAllBytes(this.PathOf("secret.bin")));
            Assert.Equal(bytes, File.ReadAllBytes(this.PathOf("restored.bin")));
            // Assert.Throws needs exactly System.Exception, not a subclass, with this exact
            // message.
            Exception exception = Assert.Throws<Exception>(
                () => this.security.EncryptFile256("file key", this.PathOf("missing.bin"), this.PathOf("out.bin")));
            Assert.Equal("System exception occured in Security. File does not exists.", exception.Message);
        }
    }
}

// Stand-in for PCLCrypto: WinRTCrypto's asymmetric/MAC providers, CryptographicEngine and
// CryptographicBuffer, handing on to System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;

namespace PCLCrypto
{
    /// <summary>
    /// Only RsaOaepSha256 is defined, whereas PCLCrypto's AsymmetricAlgorithm lists many more
    /// algorithms.
    /// </summary>
    public enum AsymmetricAlgorithm { RsaOaepSha256 }

    public enum CryptographicPublicKeyBlobType { Pkcs1RsaPublicKey }

    public enum CryptographicPrivateKeyBlobType { Pkcs1RsaPrivateKey }

    /// <summary>
    /// Only HmacSha1 is defined, unlike PCLCrypto's fuller MacAlgorithm list.
    /// </summary>
    public enum MacAlgorithm { HmacSha1 }

    /// <summary>A key: an RSA key (public or pair) or HMAC key material.</summary>
    public interface ICryptographicKey
    {
        int KeySize { get; }
    }

    public interface IMacAlgorithmProvider
    {
        ICryptographicKey CreateKey(byte[] keyMaterial);
    }

    internal sealed class RsaKey : ICryptographicKey
    {
        public RSA Rsa = RSA.Create();
        public int KeySize => Rsa.KeySize;
    }

    internal sealed class MacKey : ICryptographicKey
    {
        public byte[] Material;
        public int KeySize => Material.Length * 8;
    }

    public sealed class AsymmetricKeyAlgorithmProvider
    {
        /// <summary>Imports a DER PKCS#1 RSAPublicKey.</summary>
        public ICryptographicKey ImportPublicKey(byte[] keyBlob, CryptographicPublicKeyBlobType blobType)
        {
            var key = new RsaKey();
            // blobType is never read: the blob is always parsed as PKCS#1, here and in
            // ImportKeyPair, whereas PCLCrypto picks the format by blob type.
            key.Rsa.ImportRSAPublicKey(keyBlob, out _);
            return key;
        }

        /// <summary>Imports a DER PKCS#1 RSAPrivateKey.</summary>
        public ICryptographicKey ImportKeyPair(byte[] keyBlob, CryptographicPrivateKeyBlobType blobType)
        {
            var key = new RsaKey();
            key.Rsa.ImportRSAPrivateKey(keyBlob, out _);
            return key;
        }
    }

    public sealed class AsymmetricKeyAlgorithmProviderFactory
    {
        public AsymmetricKeyAlgorithmProvider OpenAlgorithm(AsymmetricAlgorithm algorithm) => new AsymmetricKeyAlgorithmProvider();
    }

    public sealed class MacAlgorithmProviderFactory
    {
        public IMacAlgorithmProvider OpenAlgorithm(MacAlgorithm algorithm) => new HmacSha1Provider();

        private sealed class HmacSha1Provider : IMacAlgorithmProvider
        {
            public ICryptographicKey CreateKey(byte[] keyMaterial) => new MacKey { Material = keyMaterial };
        }
    }

    public sealed class CryptographicEngine
    {
        /// <summary>RSA-OAEP-SHA256 encryption; iv is not used by RSA.</summary>
        public byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null) =>
            Rsa(key).Encrypt(data, RSAEncryptionPadding.OaepSHA256);

        public byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null) =>
            Rsa(key).Decrypt(data, RSAEncryptionPadding.OaepSHA256);

        /// <summary>HMAC-SHA1 of the data with a MAC key.</summary>
        public byte[] Sign(ICryptographicKey key, byte[] data) =>
            key is MacKey mac ? HMACSHA1.HashData(mac.Material, data) : throw new NotSupportedException("Sign needs a MAC key.");

        private static RSA Rsa(ICryptographicKey key) =>
            key is RsaKey rsa ? rsa.Rsa : throw new NotSupportedException("Needs an RSA key.");
    }

    public sealed class CryptographicBuffer
    {
        public byte[] ConvertStringToBinary(string value, Encoding encoding) => encoding.GetBytes(value);

        public string EncodeToBase64String(byte[] buffer) => Convert.ToBase64String(buffer);
    }

    public static class WinRTCrypto
    {
        public static AsymmetricKeyAlgorithmProviderFactory AsymmetricKeyAlgorithmProvider { get; } = new AsymmetricKeyAlgorithmProviderFactory();
        public static MacAlgorithmProviderFactory MacAlgorithmProvider { get; } = new MacAlgorithmProviderFactory();
        public static CryptographicEngine CryptographicEngine { get; } = new CryptographicEngine();
        public static CryptographicBuffer CryptographicBuffer { get; } = new CryptographicBuffer();
    }
}

// Stand-in for the PCLCrypto package (no registry serves it): the HMAC calls that Cyvodor makes,
// handed on to .NET's own HMACSHA512.
using System.Security.Cryptography;

namespace PCLCrypto
{
    public enum MacAlgorithm { HmacSha512 }

    public static class WinRTCrypto
    {
        public static MacAlgorithmProvider MacAlgorithmProvider { get; } = new MacAlgorithmProvider();
    }

    public class MacAlgorithmProvider
    {
        public MacAlgorithmProvider OpenAlgorithm(MacAlgorithm algorithm) => this;

        public CryptographicHash CreateHash(byte[] keyMaterial) => new CryptographicHash(keyMaterial);
    }

    public class CryptographicHash
    {
        readonly HMACSHA512 hmac;
        readonly System.IO.MemoryStream data = new System.IO.MemoryStream();

        public CryptographicHash(byte[] key) { hmac = new HMACSHA512(key); }

        public void Append(byte[] bytes) => data.Write(bytes, 0, bytes.Length);

        public byte[] GetValueAndReset()
        {
            var value = hmac.ComputeHash(data.ToArray());
            data.SetLength(0);
            return value;
        }
    }
}

/*
 * Checks that a Base64 signature is a valid SHA-256 RSA signature with PKCS#1 v1.5 padding over a
 * string's UTF-8 bytes, using the embedded PEM public key.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace SubMask.Utils
{
    public static class RsaVerifier
    {
        private const string PublicKey = @"
-----BEGIN PUBLIC KEY-----
MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAzC0ezgpxdCAnS6+cljyp
3mUBeH4GomQTs49YisL2i60WgKwnyVwH3O8SuS1nAFwoNHIJ0Z2PW3qyWedxUCMy
KESMlakLCfw9Jh6YVf5TpTYGG95CsO8EBj0YmsqSqxHf3U4uEqvDSs7+MtCpP+Wx
6gaO63Qx/wzA5IOgT3zYFc5q7Ixl9Rc8jNzdG3kHYrnys9V9+TfVklEZ8Lh+K3lY
rZ3cTOPAwrekYpXIlTT1Yze6JPwTTD8ms4n9wntasSw5bPkgSCSlvB+3gCiWHN9N
DeMpUOsB/zPmyV6tIlkkCnCfDySugoGHVcoSKsDr6D3Xhv7IyHqsSvwVXUAwSjml
uQIDAQAB
-----END PUBLIC KEY-----";

        public static bool Verify(string data, string sign)
        {
            try
            {
                // The signature covers these exact bytes, so any change to the text, even
                // whitespace, makes verification fail.
                var bytes = Encoding.UTF8.GetBytes(data);
                var signature = Convert.FromBase64String(sign);

                using var rsa = RSA.Create();

                // 加载 PEM 公钥
                rsa.ImportFromPem(PublicKey);

                // 使用 SHA256WithRSA(PKCS1) 验签
                return rsa.VerifyData(
                    bytes,
                    signature,
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);
            }
            catch
            {
                // Malformed Base64, a null argument or a key import error all return false, just
                // as a wrong signature does.
                return false;
            }
        }
    }
}

/*
 * Serializable data carriers in which a ServerContext string passes from one message to the next.
 * StsRandomClientResponse copies that context from whatever StsContextable it is built from.
 * StsRandom stores its random and salt bytes as Base64 strings and decodes them again only for
 * display.
 */
using System;
using System.Linq;

namespace MelmeLin.Common.Tokens.Authentication
{
   [Serializable]
   public abstract class StsContextable {
      public string ServerContext { get; set; }
   }

   [Serializable]
   public class StsGetRandomResult : StsContextable {
      public string EncryptRandomStr { get; set; }
      public byte[] PublicAuthenticator { get; set; }
      public string AuthenticatorProvider { get; set; }
   }

   [Serializable]
   public class StsRandom {
      public const int RandomSize = 32;
      public StsRandom(){}

      /// <summary>
      /// Null arrays stay null; others are stored as Base64, where every 3 bytes become 4
      /// characters. For example, 32 bytes give a 44-character string.
      /// </summary>
      public StsRandom(byte[] random, byte[] salt) {
         Random = random != null
                      ? Convert.ToBase64String(random)
                      : null;
         Salt = salt != null
                   ? Convert.ToBase64String(salt)
                   : null;
      }

      public string Random { get; set; }
      public string Salt { get; set; }

      public override string ToString() {
         // Decodes Random back to bytes and prints each byte as two-digit hex, joined by dashes.
         // For example, bytes 1 and 255 give 0x01-0xFF.
         string randomBinRepr = Random == null
            ? "NULL"
            : string.Join(
            "-",
            Convert
               .FromBase64String(Random)
               .Select(b => string.Format("0x{0:X2}", b)));

         return string.Format(
            "StsRandom: [Random=\"{0}\"] [BinRandom={3}] [Salt=\"{1}\"] RandomSize={2}",
            Random,
            Salt,
            RandomSize,
            randomBinRepr);
      }
   }

   [Serializable]
    public class StsRandomClientResponse : StsContextable {
        /// <summary>
        /// contextable must not be null, because its ServerContext is read directly.
        /// </summary>
        public StsRandomClientResponse(StsContextable contextable) {
          ServerContext = contextable.ServerContext;
        }
        public StsRandom Random { get; set; }
        public string ClientSign { get; set; }

      public override string ToString() {
         return string.Format(
            "StsRandomClientResponse: [Random: {0}] [ClientSign: {1}] [Context: {2}]",
            Random,
            ClientSign,
            ServerContext
            );
      }
   }

   [Serializable]
   public class StsContext {
      public string SourceRandomStr { get; set; }
   }
}

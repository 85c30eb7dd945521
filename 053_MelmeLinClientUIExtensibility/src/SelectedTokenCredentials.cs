/*
 * Holds a token as the credential chosen for connecting, reports its type as Token and always
 * allows saving. Pack writes the token's id, model id and label as child elements of one Data
 * element, and the static Unpack reads them back in that same fixed order into a new instance, so
 * the two methods must change together.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using MelmeLin.Client.UI.Extensibility.Localization;
using MelmeLin.Transport.STS;
using MelmeLin.Transport.STS.ProxyConfig;
using SYRERIX.Common;


namespace MelmeLin.Client.UI.Extensibility
{
   // Выбранный при подключении к ЦУС метод авторизации - токен
   // -------------------------------------------------------------------------
   public class SelectedTokenCredentials : SelectedCredentials
   {
      // -------------------------------------------------------------------------
      public SelectedTokenCredentials()
      {

      }

      // -------------------------------------------------------------------------
      public SelectedTokenCredentials(TokenInfo token)
      {
         Token = token;
      }

      // -------------------------------------------------------------------------
      public override EClientCredentialType CredentialType
      {
         get { return EClientCredentialType.Token; }
      }

      // -------------------------------------------------------------------------
      public override bool CanSave
      {
         get { return true; }
      }

      // -------------------------------------------------------------------------
      public override string GetCredentialsInfo()
      {
         // Requires Token to be assigned, because the parameterless constructor leaves it null.
         return String.Format("TokenId: {0}, ModelId: {1}", Token.TokenId, Token.ModelId);
      }

      // -------------------------------------------------------------------------
      public override string Pack()
      {
         StringBuilder sb = new StringBuilder();
         // The writer fills sb directly, and no XML declaration is written because
         // WriteStartDocument is never called.
         using (StringWriter sw = new StringWriter(sb))
         using (XmlWriter w = new XmlTextWriter(sw))
         {
            // Produces, for example,
            // <Data><TokenId>a</TokenId><ModelId>b</ModelId><Label>c</Label></Data>.
            w.WriteStartElement("Data");

            w.WriteElementString("TokenId", Token.TokenId);
            w.WriteElementString("ModelId", Token.ModelId);
            w.WriteElementString("Label", Token.Label);

            w.WriteEndElement();
         }

         // sb is read only after both usings have disposed the writers, which flushes any pending
         // output.
         return sb.ToString();
      }

      // -------------------------------------------------------------------------
      public static SelectedCredentials Unpack(string strData)
      {
         // Null or empty input is rejected before any parsing starts.
         Helpers.CheckNullOrEmpty(strData, "data");
         string tokenId;
         string modelId;
         string label;
         try
         {
            using (StringReader sr = new StringReader(strData))
            using (XmlReader r = new XmlTextReader(sr) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })
            {
               // The root element's name is not checked, but the child names and their order are.
               r.ReadStartElement();
               tokenId = r.ReadElementString("TokenId");
               modelId = r.ReadElementString("ModelId");
               label = r.ReadElementString("Label");
               r.ReadEndElement();
            }
         }
         catch (Exception e)
         {
            // Any parse failure, such as a missing or reordered element, becomes one localized
            // exception that keeps the original as its inner exception.
            throw new Exception(Messages.SelectedTokenCredentials_Unpack_Unable_to_parse_xml_data, e);
         }

         return new SelectedTokenCredentials(new TokenInfo { TokenId = tokenId, ModelId = modelId, Label = label});
      }

      public TokenInfo Token;
   }
}

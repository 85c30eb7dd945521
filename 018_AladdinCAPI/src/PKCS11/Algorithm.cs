/*
 * Base for algorithms bound to a PKCS#11 token: it holds the token, that token's provider, an
 * algorithm identifier and raw parameter bytes, which subclasses such as KeyPairGenerator pass to
 * key generation.
 */
namespace Aladdin.CAPI.PKCS11
{
  public partial class Algorithm
  {
    // защищенные конструкторы
    protected Algorithm(Token token, uint algID, byte[] parameters) 
    { 
      this.provider   = token.Provider; this.token   = token;
      this.algID      = algID;          this.parameters = parameters;
    }

    // карта и идентификатор алгоритма
    public Token Token { get { return token; } } 

    // идентификатор алгоритма
    public uint AlgID { get { return algID; } } 

    // параметры алгоритма
    public byte[] Parameters { get { return parameters; } }

    // защищенные переменные
    protected BaseProvider provider;        protected Token token; 
    /// <summary>
    /// The parameter array is stored and returned by reference, so a caller that changes it changes
    /// later generations.
    /// </summary>
    protected uint algID; protected byte[] parameters;
  }
}

/*
 * Describes one container of a provider store: its store, unique name, scope and display name are
 * fixed at construction, while the authentication requirement can be changed afterwards. The type
 * also acts as an equality comparer over its own instances and compares only the unique name. Two
 * descriptions with the same unique name but a different store, scope, display name or
 * authentication setting therefore count as equal and share a hash code.
 */
using System.Collections.Generic;
using Aladdin.CAPI;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
  /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Class[@name='ContainerInfo']/*" />
  public class ContainerInfo : IEqualityComparer<ContainerInfo>
  {
    #region Public

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Field[@name='Store']/*"/>
    public readonly ProviderStore Store;

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Field[@name='UniqueName']/*"/>
    public readonly string    UniqueName;

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Field[@name='Scope']/*"/>
    public readonly IScope          Scope;
    
    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Field[@name='Name']/*"/>
    public readonly string       Name;

    /// <summary>
    /// Backing field for AuthenticationRequired, and the only state here that can change after
    /// construction.
    /// </summary>
    private TAuthType authRequired;

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Property[@name='AuthenticationRequired']/*"/>
    public TAuthType AuthenticationRequired
    {
      [Debug.Property(Behavior = PropertyBehavior.NoFieldChange)]
      get { return authRequired; }
      [Debug.Property(Behavior = PropertyBehavior.NoFieldChange)]
      set { authRequired = value; }
    }
    #endregion
    #region Constructors

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Constructor[@name='(ProviderStore,String,IScope,String)']/*"/>
    [Debug.Method]
    public ContainerInfo(ProviderStore store, string uniqueName, IScope scope, string name)
    {
      Store      = store;
      UniqueName = uniqueName;
      Scope      = scope;
      Name       = name;

      // Without an explicit value, a container starts out requiring user authentication.
      AuthenticationRequired = TAuthType.User;
    }

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Constructor[@name='(ProviderStore,String,IScope,String,TAuthType)']/*"/>
    [Debug.Method]
    public ContainerInfo(
      ProviderStore  store, 
      string    uniqueName, 
      IScope          scope, 
      string           name, 
      TAuthType authRequired)
    {
      Store      = store;
      UniqueName = uniqueName;
      Scope      = scope;
      Name       = name;

      // Whatever the caller passes is stored unchecked.
      AuthenticationRequired = authRequired;
    }
    #endregion
    #region IEqualityComparer<ContainerInfo> Members

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Method[@name='Equals(ContainerInfo,ContainerInfo)']/*"/>
    [Debug.Method]
    [Debug.Inspect("x", "y")]
    public bool Equals(ContainerInfo x, ContainerInfo y)
    {
      // Uses string ==, which is ordinal and case-sensitive, so "A" and "a" differ. Two null
      // unique names compare equal. A null x or y throws NullReferenceException.
      return x.UniqueName == y.UniqueName;
    }

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Method[@name='GetHashCode(ContainerInfo)']/*" />
    [Debug.Method]
    [Debug.Inspect("obj")]
    public int GetHashCode(ContainerInfo obj)
    {
      // Hashes the same field that Equals compares, so equal containers always share a hash code.
      // A null obj or a null UniqueName throws.
      return obj.UniqueName.GetHashCode();
    }
    #endregion
  }
}

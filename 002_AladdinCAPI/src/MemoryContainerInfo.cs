/*
 * Describes a container held in memory, with its contents in the given MemoryStream. Its unique
 * name is the supplied name after the \\.\RAM\ prefix, so "keys" becomes \\.\RAM\keys. Each
 * instance also gets a new MemoryScope of its own.
 */
using System;
using System.IO;
using System.Security.Principal;
using Aladdin.CAPI;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
  /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Class[@name='MemoryContainerInfo']/*" />
  public class MemoryContainerInfo : ContainerInfo
  {
    #region Public

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Field[@name='Stream']/*"/>
    public readonly MemoryStream Stream;
    #endregion
    #region Constructors

    /// <include file="doc.xml" path="doc/Assembly[@name='Aladdin.CAPI']/Constructor[@name='(MemoryStore,String,MemoryStream)']/*"/>
    [Debug.Method]
    public MemoryContainerInfo(MemoryStore store, string name, MemoryStream stream):
      base(store, @"\\.\RAM\" + name, new MemoryScope(), name)
    {
      Stream = stream;
    }
    #endregion
  }
}
